/*
 * Loads one language's key=value texts from a Resources text asset on Awake and translates keys by
 * dictionary lookup. The language is GameHandler.instance.Language if that instance exists by
 * then, else English. Once loading finishes, OnUpdateTranslation subscribers are told to refresh
 * their texts.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instace;

    public delegate void UpdateTranslation();
    public static event UpdateTranslation OnUpdateTranslation;

    private Dictionary<string, string> texts = new Dictionary<string, string>();

    private void Awake()
    {
        instace = this;

        string language = null;
        if (GameHandler.instance != null)
        {
            language = GameHandler.instance.Language;
        }
        if (string.IsNullOrEmpty(language))
        {
            language = "English";
        }
        LoadTexts(language);
        if (OnUpdateTranslation != null)
        {
            OnUpdateTranslation();
        }
    }

    // Resources/Localization/<Language>: one "key=value" a line, the value as written up to the line end;
    // blank lines and lines starting with '#' are skipped
    private void LoadTexts(string language)
    {
        texts.Clear();
        TextAsset file = Resources.Load("Localization/" + language) as TextAsset;
        // A missing language file falls back to English, so the dictionary can end up empty only
        // when English is missing too.
        if (file == null && language != "English")
        {
            file = Resources.Load("Localization/English") as TextAsset;
        }
        if (file == null)
        {
            Debug.Log("Localization file not found: " + language);
            return;
        }

        foreach (string rawLine in file.text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            int separator = line.IndexOf('=');
            // A separator at position 0 or -1 skips lines that have no '=' or start with it. Keys
            // are trimmed but values are not: "Play = Start" stores " Start", and a later
            // duplicate key overwrites an earlier one.
            if (line.TrimStart().StartsWith("#") || separator <= 0)
            {
                continue;
            }
            texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
        }
    }

    public string TranslateDynamicText(string key)
    {
        string text;
        if (key != null && texts.TryGetValue(key, out text))
        {
            return text;
        }
        // A null or unknown key comes back unchanged, so a missing translation shows its key.
        return key;
    }

    public string TranslateDynamicText(string key, string suffix)
    {
        // The suffix is added after translation. A null key gives the suffix alone, since null +
        // string is that string.
        return TranslateDynamicText(key) + suffix;
    }
}
