/*
 * Translates English UI keys into the system language from a plain table, one "key=value" a line,
 * in Resources/Translations/<Language>. An unknown key, or a language with no table, comes back
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Translator
{
    private const string FolderName = "Translations";

    static Dictionary<string, string> table;
    static SystemLanguage tableLanguage;

    public static string Translate(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        string result;
        return Table.TryGetValue(text, out result) ? result : text;
    }

    static Dictionary<string, string> Table
    {
        get
        {
            if (table == null || tableLanguage != Application.systemLanguage)
            {
                tableLanguage = Application.systemLanguage;
                table = Load(tableLanguage);
            }
            return table;
        }
    }

    static Dictionary<string, string> Load(SystemLanguage language)
    {
        var result = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>(FolderName + "/" + language);
        if (asset == null)
            return result;

        foreach (var line in asset.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                result[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
        return result;
    }
}
