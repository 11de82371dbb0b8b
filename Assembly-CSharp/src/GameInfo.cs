/*
 * Loads a CSV localization table from Resources on first use and answers lookups in the selected
 * language column. Every public member calls Load, which runs only once because a non-null table
 * marks it done. ParseCsv splits the text into rows: the header row gives the language names, and
 * every other row becomes a key with its texts. Changing the language only moves the column that
 * Get reads.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The localization table: Resources "Localization", a CSV whose header is KEY and then one column
/// per language, one row per key. Get returns the text in the current language, or the key itself.
/// </summary>
public static class GameInfo
{
	private static string[] languages;
	private static Dictionary<string, string[]> table;
	private static string current;

	/// <summary>Every key with its text in the current language.</summary>
	public static Dictionary<string, string> strbyid
	{
		get
		{
			Load();
			Dictionary<string, string> texts = new Dictionary<string, string>();
			foreach (string key in table.Keys)
			{
				texts[key] = Get(key);
			}
			return texts;
		}
	}

	public static string[] Languages
	{
		get { Load(); return languages; }
	}

	public static string CurrentLanguage
	{
		get { Load(); return current; }
		// Names not in the header are ignored, so current always stays one of the loaded languages
		// or empty.
		set { Load(); if (System.Array.IndexOf(languages, value) >= 0) current = value; }
	}

	public static string Language
	{
		get { return CurrentLanguage; }
		set { CurrentLanguage = value; }
	}

	public static string AccountName
	{
		get { return CurrentLanguage; }
	}

	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key == null || !table.TryGetValue(key, out row))
		{
			return key;
		}
		int index = System.Array.IndexOf(languages, current);
		// Falls back from the current column to the first language column, then to the key. With
		// header KEY,en,ko, row HELLO,Hello, and current ko, the ko cell is empty, so Hello is
		// returned.
		return index >= 0 && index < row.Length && row[index].Length > 0 ? row[index] : (row.Length > 0 && row[0].Length > 0 ? row[0] : key);
	}

	private static void Load()
	{
		if (table != null)
		{
			return;
		}
		table = new Dictionary<string, string[]>();
		languages = new string[0];
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		List<List<string>> rows = ParseCsv(asset == null ? string.Empty : asset.text);
		if (rows.Count > 0)
		{
			languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		}
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			// Rows with an empty key are skipped, a repeated key keeps the later row, and short
			// rows are padded with empty texts.
			if (row.Count < 1 || row[0].Length == 0)
			{
				continue;
			}
			string[] values = new string[languages.Length];
			for (int j = 0; j < values.Length; j++)
			{
				values[j] = j + 1 < row.Count ? row[j + 1] : string.Empty;
			}
			table[row[0]] = values;
		}
		current = languages.Length > 0 ? languages[0] : string.Empty;
	}

	private static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') cell.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				// A CR followed by LF counts as one line break. Quoted text keeps its newlines and
				// commas, and a doubled quote inside quotes yields one quote.
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(cell.ToString());
				cell.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else if (c != '\uFEFF') cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0)
		{
			row.Add(cell.ToString());
			rows.Add(row);
		}
		// Drops blank lines, which parse as a single empty cell.
		rows.RemoveAll(r => r.Count == 1 && r[0].Length == 0);
		return rows;
	}
}
