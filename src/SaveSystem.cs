using UnityEngine;
using System;

/// <summary>
/// Game data kept in PlayerPrefs, which reads its file on first use and writes it on Save.
/// </summary>
public static class SaveSystem
{
    public static Action OnWillSave = () => { };

    public static void Load()
    {
        // PlayerPrefs has already read what the last Save wrote.
    }

    public static int Get(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void Set(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Raises OnWillSave first, so listeners can Set their values, then writes.
    /// </summary>
    public static void Save()
    {
        OnWillSave();
        PlayerPrefs.Save();
    }
}
