// Stand-in for NGUI's Localization (NGUI not available here): texts from the CSV TextAsset "Localization".
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    // Key -> one text per language column (the header row is kept under its own key, "KEY").
    private static Dictionary<string, string[]> mDictionary;
    private static string mLanguage;
    private static int mLanguageIndex = -1;

    public static string language
    {
        get
        {
            if (mDictionary == null) Load(null);
            return mLanguage;
        }
        set
        {
            // Read again each time: the engine host may be reset with other data between runs.
            Load(value);
        }
    }

    // The text for key in the current language, or the key itself when there is none.
    public static string Get(string key)
    {
        if (mDictionary == null) Load(null);
        string[] vals;
        if (key != null && mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals) && mLanguageIndex < vals.Length)
        {
            return vals[mLanguageIndex];
        }
        return key;
    }

    public static string Localize(string key)
    {
        return Get(key);
    }

    // Loads the table and selects lang (the first language column when lang is null).
    private static void Load(string lang)
    {
        mDictionary = new Dictionary<string, string[]>();
        mLanguage = lang;
        mLanguageIndex = -1;

        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) return;

        List<string[]> rows = ReadCsv(asset.text);
        if (rows.Count == 0) return;
        foreach (string[] row in rows)
        {
            if (row.Length == 0 || row[0].Length == 0) continue;
            string[] vals = new string[row.Length - 1];
            System.Array.Copy(row, 1, vals, 0, vals.Length);
            mDictionary[row[0]] = vals;
        }

        string[] names = new string[rows[0].Length - 1];
        System.Array.Copy(rows[0], 1, names, 0, names.Length);
        if (mLanguage == null && names.Length > 0) mLanguage = names[0];
        mLanguageIndex = System.Array.IndexOf(names, mLanguage);
    }

    // CSV: fields in "..." may hold commas, quotes ("") and line breaks; as NGUI, a written \n is a line break.
    private static List<string[]> ReadCsv(string text)
    {
        List<string[]> rows = new List<string[]>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool inQuotes = false;
        bool fieldQuoted = false;
        if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);

        for (int i = 0; i <= text.Length; ++i)
        {
            char c = (i < text.Length) ? text[i] : '\n';
            if (inQuotes && i < text.Length)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
                else inQuotes = false;
            }
            else if (c == '"')
            {
                inQuotes = true;
                fieldQuoted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString().Replace("\\n", "\n"));
                field.Length = 0;
                fieldQuoted = false;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
                if (row.Count > 0 || field.Length > 0 || fieldQuoted)
                {
                    row.Add(field.ToString().Replace("\\n", "\n"));
                    rows.Add(row.ToArray());
                }
                row.Clear();
                field.Length = 0;
                fieldQuoted = false;
            }
            else
            {
                field.Append(c);
            }
        }
        return rows;
    }
}
