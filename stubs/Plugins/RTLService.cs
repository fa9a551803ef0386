// Stand-in for the RTLService plug-in: puts right-to-left text into display order for a left-to-right renderer.
using System.Collections.Generic;
using System.Text;

namespace RTLService
{
	public static class RTL
	{
		// Context: digits stay as written (Latin or Arabic-Indic).
		public enum NumberFormat { Context }

		// Wraps each line at maxLength characters (0: no wrap) and gives every line in display order.
		// rightToLeft: the line reads right to left as a whole; false keeps its left-to-right order and turns only the RTL runs.
		public static string ConvertWordWrap(string text, int maxLength, NumberFormat format, bool rightToLeft = true)
		{
			if (string.IsNullOrEmpty(text))
				return text;
			List<string> lines = new List<string>();
			foreach (string line in text.Replace("\r", "").Split('\n'))
				lines.AddRange(Wrap(line, maxLength));
			for (int i = 0; i < lines.Count; i++)
			{
				char[] c = lines[i].ToCharArray();
				if (rightToLeft)
				{
					Reverse(c, 0, c.Length);
					ReverseRuns(c, false);
				}
				else
				{
					ReverseRuns(c, true);
				}
				lines[i] = new string(c);
			}
			return string.Join("\n", lines);
		}

		private static List<string> Wrap(string line, int maxLength)
		{
			List<string> lines = new List<string>();
			StringBuilder cur = new StringBuilder();
			foreach (string word in maxLength > 0 ? line.Split(' ') : new[] { line })
			{
				if (cur.Length > 0 && cur.Length + 1 + word.Length > maxLength)
				{
					lines.Add(cur.ToString());
					cur.Length = 0;
				}
				if (cur.Length > 0)
					cur.Append(' ');
				cur.Append(word);
			}
			lines.Add(cur.ToString());
			return lines;
		}

		private static bool IsRtl(char c)
		{
			return !char.IsDigit(c) && (c >= '\u0590' && c <= '\u08FF' || c >= '\uFB1D' && c <= '\uFDFF' || c >= '\uFE70' && c <= '\uFEFF');
		}

		private static bool IsStrong(char c, bool rtl)
		{
			return rtl ? IsRtl(c) : char.IsLetterOrDigit(c) && !IsRtl(c);
		}

		// Reverses every run of strong characters of one direction (with the neutrals between them).
		private static void ReverseRuns(char[] c, bool rtl)
		{
			int i = 0;
			while (i < c.Length)
			{
				if (!IsStrong(c[i], rtl))
				{
					i++;
					continue;
				}
				int end = i + 1;
				for (int j = i + 1; j < c.Length && !IsStrong(c[j], !rtl); j++)
				{
					if (IsStrong(c[j], rtl))
						end = j + 1;
				}
				Reverse(c, i, end);
				i = end;
			}
		}

		// Reverses c[from..to) and mirrors brackets, as a reversed reading direction does.
		private static void Reverse(char[] c, int from, int to)
		{
			System.Array.Reverse(c, from, to - from);
			for (int i = from; i < to; i++)
			{
				int k = "()[]{}<>".IndexOf(c[i]);
				if (k >= 0)
					c[i] = ")(][}{><"[k];
			}
		}
	}
}
