using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts by key in the chosen language, from translations.tsv: a row a key, a column a language, named in the
/// first row. A key the table does not hold is shown as it is.
/// </summary>
public static class eTranslate {

	private static Dictionary<string, string[]> table;

	public static void ChangeLanguage (string language) {
		PlayerPrefs.SetString ("language", language);
	}

	public static string Translate (string key) {

		if (table == null) {
			table = new Dictionary<string, string[]> ();
			foreach (string line in File.ReadAllLines (Path.Combine (System.AppContext.BaseDirectory, "translations.tsv"))) {
				string[] cells = line.Split ('\t');
				table[cells[0]] = cells;
			}
		}

		int column = System.Array.IndexOf (table["key"], PlayerPrefs.GetString ("language", "English"));
		string[] row;
		if (column > 0 && table.TryGetValue (key, out row) && column < row.Length && row[column] != string.Empty) {
			return row[column];
		}
		return key;

	}

}
