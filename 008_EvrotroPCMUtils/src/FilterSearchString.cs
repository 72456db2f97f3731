/*
 * Static helpers for search text. They strip hyphens, apostrophes and parentheses. Tokenize then
 * splits on single spaces, and RemoveNonDigitChars also drops spaces.
 */
using System;
using EvroTro.PCM.Interop.PhoneNumbers;

namespace EvroTro.PCM.Utils
{
	public class FilterSearchString
	{
		public static string[] Tokenize(string s)
		{
			s = RemoveUnsearchableChars(s);
			// Consecutive spaces produce empty tokens: "a  b" gives "a", "", "b".
			return s.Split(' ');
		}

		public static string RemoveUnsearchableChars(string s)
		{
			s = s.Replace("-", "");
			s = s.Replace("\'", "");
			s = s.Replace("(", "");
			s = s.Replace(")", "");
			return s;
		}

		public static string RemoveNonDigitChars(string s)
		{
			s = RemoveUnsearchableChars(s);
			// Letters and other characters are kept. "(555) 123-4567" becomes "5551234567".
			s = s.Replace(" ", "");
			return s;
		}
	}
}
