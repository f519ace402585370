using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps each value in PlayerPrefs beside a check made from the value and the keys. A value whose
/// check fails, as after an edit outside the game, reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs {
    public static string[] keys;

    private const string CheckSuffix = "_check";

    public static string GetString(string key, string defaultValue = "") {
        string value = PlayerPrefs.GetString(key);
        bool valid = PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key + CheckSuffix) == Check(key, value);
        return valid ? value : defaultValue;
    }

    public static void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.SetString(key + CheckSuffix, Check(key, value));
    }

    public static int GetInt(string key, int defaultValue) {
        int value;
        return int.TryParse(GetString(key), out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value) {
        SetString(key, value.ToString());
    }

    private static string Check(string key, string value) {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(key + "|" + value + "|" + string.Join("|", keys)));
        return Convert.ToHexString(hash);
    }
}
