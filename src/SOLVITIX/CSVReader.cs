using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SOLVITIX
{
	/// <summary>
	/// Reads a CSV table into a list of Book structs, one row a struct, columns in field order.
	/// </summary>
	public class CSVReader
	{
		public const string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";	// a comma outside quotes
		public const string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";
		public static readonly char[] TRIM_CHARS = { '\"' };

		//------------------------------------------------------------------
		// 테이블 읽기: lines before starting_id are headers, empty lines are skipped.
		//------------------------------------------------------------------
		public static List<T> MakeList<T>(string src, int starting_id) where T : struct
		{
			List<T> list = new List<T>();
			FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
			string[] lines = Regex.Split(src, LINE_SPLIT_RE);

			for (int i = starting_id; i < lines.Length; i++)
			{
				if (lines[i].Length == 0)
					continue;

				string[] values = Regex.Split(lines[i], SPLIT_RE);
				object objBook = new T();	// boxed, so SetValue changes this copy
				for (int j = 0; j < fields.Length && j < values.Length; j++)
				{
					string szValue = values[j].TrimStart(TRIM_CHARS).TrimEnd(TRIM_CHARS);
					fields[j].SetValue(objBook, System.Convert.ChangeType(szValue, fields[j].FieldType, CultureInfo.InvariantCulture));
				}
				list.Add((T)objBook);
			}

			return list;
		}
	}
}
