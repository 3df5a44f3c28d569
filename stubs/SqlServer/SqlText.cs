// Stand-in for SQL Server: splitting T-SQL batches into statements and the few rewrites SQLite needs.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	static class SqlText
	{
		/// <summary>A SET of a session option begins a statement of its own, even without a ';' before it.</summary>
		private static readonly Regex SessionSet = new Regex(@"\GSET\s+(FMTONLY|NO_BROWSETABLE|NOCOUNT)\b", RegexOptions.IgnoreCase);

		/// <summary>Splits at separator outside quotes, brackets, parentheses and comments.</summary>
		public static List<string> SplitTopLevel(string text, char separator)
		{
			List<string> parts = new List<string>();
			StringBuilder current = new StringBuilder();
			int depth = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				char closing = c == '\'' ? '\'' : c == '"' ? '"' : c == '[' ? ']' : '\0';
				if (closing != '\0')
				{
					int end = text.IndexOf(closing, i + 1);
					while (end >= 0 && closing != ']' && end + 1 < text.Length && text[end + 1] == closing)
						end = text.IndexOf(closing, end + 2);
					end = end < 0 ? text.Length - 1 : end;
					current.Append(text, i, end - i + 1);
					i = end;
					continue;
				}
				if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
				{
					int end = text.IndexOf('\n', i);
					i = end < 0 ? text.Length : end;
					current.Append('\n');
					continue;
				}
				if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? text.Length : end + 1;
					current.Append(' ');
					continue;
				}
				if (c == '(') depth++;
				if (c == ')') depth--;
				bool setStarts = separator == ';' && depth == 0 && (i == 0 || char.IsWhiteSpace(text[i - 1])) && SessionSet.IsMatch(text, i);
				if ((c == separator && depth == 0) || setStarts)
				{
					if (current.ToString().Trim().Length > 0)
						parts.Add(current.ToString().Trim());
					current.Length = 0;
					if (!setStarts)
						continue;
				}
				current.Append(c);
			}
			if (current.ToString().Trim().Length > 0)
				parts.Add(current.ToString().Trim());
			return parts;
		}

		public static List<string> Statements(string batch)
		{
			return SplitTopLevel(batch, ';');
		}

		/// <summary>T-SQL's (max) length becomes -1, which SQLite takes in a type name.</summary>
		public static string ToSqlite(string statement)
		{
			return Regex.Replace(statement, @"\(\s*max\s*\)", "(-1)", RegexOptions.IgnoreCase);
		}

		/// <summary>The table of a select from one table, as browse mode describes it; null otherwise.</summary>
		public static string SingleTable(string statement)
		{
			Match match = Regex.Match(statement, @"\bFROM\s+((?:\[[^\]]+\]|\w+)(?:\s*\.\s*(?:\[[^\]]+\]|\w+))*)\s*(?:WHERE\b|ORDER\b|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (!match.Success || Regex.IsMatch(statement, @"\bJOIN\b", RegexOptions.IgnoreCase))
				return null;
			return Unquote(match.Groups[1].Value);
		}

		/// <summary>The last part of a (possibly schema qualified) name, without its brackets.</summary>
		public static string Unquote(string name)
		{
			string[] parts = name.Split('.');
			string last = parts[parts.Length - 1].Trim();
			return last.StartsWith("[") ? last.Substring(1, last.Length - 2).Replace("]]", "]") : last;
		}
	}
}
