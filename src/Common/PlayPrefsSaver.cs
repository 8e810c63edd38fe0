using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// IDataSaver over PlayerPrefs. Every value is stored as text under its own key: strings as they
/// are (so PlayerPrefs.GetString reads them back unchanged), numbers in invariant form, bools as
/// "1"/"0". A number is read back as whatever numeric type is asked for, so a value written as
/// double can be read as int (the fraction is dropped).
/// </summary>
public class PlayPrefsSaver : IDataSaver
{
    private readonly Dictionary<string, string> _cache = new Dictionary<string, string>();

    public void SaveToCache<T>(string key, T value, bool writeThrough)
    {
        var text = Encode(value);
        if (writeThrough)
        {
            _cache.Remove(key);
            PlayerPrefs.SetString(key, text);
        }
        else
        {
            _cache[key] = text;
        }
    }

    public T GetValue<T>(string key, T defaultValue, bool readCache)
    {
        string text;
        if (!readCache || !_cache.TryGetValue(key, out text))
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            text = PlayerPrefs.GetString(key);
        }
        return Decode<T>(text);
    }

    /// <summary>
    /// Writes the cached values to PlayerPrefs and saves PlayerPrefs to disk.
    /// </summary>
    public void SaveAllToDisk()
    {
        foreach (var pair in _cache)
        {
            PlayerPrefs.SetString(pair.Key, pair.Value);
        }
        _cache.Clear();
        PlayerPrefs.Save();
    }

    private static string Encode<T>(T value)
    {
        if (value is bool)
        {
            return (bool)(object)value ? "1" : "0";
        }
        var formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
    }

    private static T Decode<T>(string text)
    {
        var type = typeof(T);
        if (type == typeof(string))
        {
            return (T)(object)text;
        }
        if (type == typeof(bool))
        {
            return (T)(object)(text == "1");
        }
        long whole;
        if ((type == typeof(int) || type == typeof(long))
            && !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
        {
            whole = (long)double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            return (T)Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
        }
        return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
