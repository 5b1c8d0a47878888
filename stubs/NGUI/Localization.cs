// Stand-in for NGUI's Localization: reads Resources/Localization.csv once ("KEY,<language>,...", then key,value,...).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static string[] languages;
    private static Dictionary<string, string[]> entries;
    private static string current;

    // Defaults to the first language column of the file.
    public static string language
    {
        get
        {
            Load();
            return current ?? (languages.Length > 0 ? languages[0] : null);
        }
        set { current = value; }
    }

    // The value in the current language (the first language's when that cell is empty), or the key when it has no row.
    public static string Get(string key)
    {
        Load();
        string[] values;
        if (key == null || !entries.TryGetValue(key, out values)) return key;
        int index = System.Array.IndexOf(languages, language);
        if (index < 0) index = 0;
        string value = index < values.Length ? values[index] : null;
        if (string.IsNullOrEmpty(value) && values.Length > 0) value = values[0];
        return value;
    }

    private static void Load()
    {
        if (entries != null) return;
        entries = new Dictionary<string, string[]>();
        languages = new string[0];
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) return;
        List<List<string>> rows = ReadCsv(asset.text.TrimStart('\uFEFF'));
        if (rows.Count == 0) return;
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row[0].Length == 0) continue;
            entries[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
        }
    }

    // Fields may be quoted ("a, b" with "" for a quote, line breaks allowed); a written \n becomes a line break.
    private static List<List<string>> ReadCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else field.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString().Replace("\\n", "\n")); field.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString().Replace("\\n", "\n"));
                field.Clear();
                if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        row.Add(field.ToString().Replace("\\n", "\n"));
        if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
        return rows;
    }
}
