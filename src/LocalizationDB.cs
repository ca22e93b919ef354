using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts by key in the current language, from LocalizationDB.json shipped with the
/// game. A key it does not hold comes back as it was, so plain text passes through.
/// </summary>
public static class LocalizationDB
{
    private const string DataFile = "LocalizationDB.json";
    private const string LanguageKey = "Language";

    [Serializable]
    private class Texts
    {
        public List<LanguageTexts> languages = new List<LanguageTexts>();
    }

    [Serializable]
    private class LanguageTexts
    {
        public string language;
        public List<Text> texts = new List<Text>();
    }

    [Serializable]
    private class Text
    {
        public string key;
        public string text;
    }

    private static Dictionary<SystemLanguage, Dictionary<string, string>> _texts;
    private static SystemLanguage _currentLanguage;

    public static SystemLanguage currentLanguage
    {
        get
        {
            Load();
            return _currentLanguage;
        }
    }

    /// <summary>
    /// save keeps the choice for the next runs (the settings' language switch). The texts on
    /// screen follow at once.
    /// </summary>
    public static void SetLanguage(SystemLanguage language, bool save)
    {
        Load();
        _currentLanguage = language;
        if (save)
        {
            PlayerPrefs.SetInt(LanguageKey, (int) language);
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Localization.LocalizeText>())
        {
            text.Localize();
        }
    }

    public static string Localize(string key)
    {
        Load();
        Dictionary<string, string> texts;
        string text;
        if (key != null && _texts.TryGetValue(_currentLanguage, out texts) && texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// Reads the texts and the language: the one chosen last, else the device's when the texts
    /// have it, else English.
    /// </summary>
    internal static void Initialize()
    {
        var data = new Texts();
        using (var reader = new StreamReader(typeof(LocalizationDB).Assembly.GetManifestResourceStream(DataFile)))
        {
            JsonUtility.FromJsonOverwrite(reader.ReadToEnd(), data);
        }
        _texts = new Dictionary<SystemLanguage, Dictionary<string, string>>();
        foreach (var language in data.languages)
        {
            var texts = new Dictionary<string, string>();
            foreach (var text in language.texts)
            {
                texts[text.key] = text.text;
            }
            _texts[(SystemLanguage) Enum.Parse(typeof(SystemLanguage), language.language)] = texts;
        }
        _currentLanguage = _texts.ContainsKey(Application.systemLanguage) ? Application.systemLanguage : SystemLanguage.English;
        _currentLanguage = (SystemLanguage) PlayerPrefs.GetInt(LanguageKey, (int) _currentLanguage);
    }

    private static void Load()
    {
        if (_texts == null)
        {
            Initialize();
        }
    }
}
