using System.Globalization;

public static class MathUtil {
    /// <summary>
    /// The number with thousands separators: 5000 gives "5,000".
    /// </summary>
    public static string ConvertNumberToMoney(int number) {
        return number.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Text that is not a whole number comes back as it is.
    /// </summary>
    public static string ConvertNumberToMoney(string number) {
        int value;
        return int.TryParse(number, out value) ? ConvertNumberToMoney(value) : number;
    }
}
