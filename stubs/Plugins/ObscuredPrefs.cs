// Stands in for the anti-cheat toolkit's ObscuredPrefs: values kept obscured in PlayerPrefs.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Each value is kept under a prefixed key, its bytes mixed with the key's and written as
    /// base64, so that it does not read as plain text in the prefs file.
    /// </summary>
    public static class ObscuredPrefs
    {
        const string Prefix = "obscured:";

        public static bool HasKey(string key) => PlayerPrefs.HasKey(Prefix + key);

        public static string GetString(string key, string defaultValue = "")
        {
            if (!HasKey(key))
                return defaultValue;
            return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(PlayerPrefs.GetString(Prefix + key)), key));
        }

        public static void SetString(string key, string value) =>
            PlayerPrefs.SetString(Prefix + key, Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(value), key)));

        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(GetString(key), out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        static byte[] Mix(byte[] data, string key)
        {
            byte[] mask = Encoding.UTF8.GetBytes(key);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= (byte)(mask[i % mask.Length] + i);
            return data;
        }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // The namespace that ActRotatorExample imports; nothing in it is used.
    internal static class Imported
    {
    }
}
