/*
 * Parses CSV text into a list of row dictionaries keyed by the header row. Each cell is turned
 * into an int, a float or a string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace OBTAVEL.Localization
{
	public static class CSVReader
	{
		/// <summary>
		/// Splits only at commas followed by an even number of double quotes, so commas inside
		/// quoted cells stay part of the cell.
		/// </summary>
		private const string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
		private const string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";

		public static List<Dictionary<string, object>> Read(string data)
		{
			char[] trim_chars = { '\"' };
			var entries = new List<Dictionary<string, object>>();
			string[] lines = Regex.Split(data, LINE_SPLIT_RE);

			if (lines.Length <= 1) return entries;

			string[] headers = Regex.Split(lines[0], SPLIT_RE);
			for (int i = 1; i < lines.Length; i++) {

				string[] values = Regex.Split(lines[i], SPLIT_RE);
				// Rows whose first cell is empty are skipped, which also drops blank lines.
				if (values.Length == 0 || values[0] == "") continue;

				var entry = new Dictionary<string, object>();
				// Cells past the last header are dropped. Headers past the last cell are simply
				// absent from the row.
				for (int j = 0; j < headers.Length && j < values.Length; j++) {
					string value = values[j];
					value = value.TrimStart(trim_chars).TrimEnd(trim_chars).Replace("\\", "");
					object finalvalue = value;
					int n;
					float f;
					// Int is tried before float, so "3" becomes int 3 and "3.5" becomes float 3.5.
					// Anything else stays a string.
					if (int.TryParse(value, out n)) {
						finalvalue = n;
					}
					else if (float.TryParse(value, out f)) {
						finalvalue = f;
					}
					entry[headers[j]] = finalvalue;
				}
				entries.Add(entry);
			}
			return entries;
		}
	}
}
