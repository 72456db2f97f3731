using System;
using System.Text;
using System.Security.Cryptography;
using Jayrock.Json;

namespace EvroTro.PCM.UCBUtils
{
	public class UCBUtils
	{
		public static string GetMD5Hash (string input)
		{
			MD5CryptoServiceProvider x = new MD5CryptoServiceProvider ();
			byte[] bs = System.Text.Encoding.Default.GetBytes (input);
			bs = x.ComputeHash (bs);
			System.Text.StringBuilder s = new System.Text.StringBuilder ();
			foreach (byte b in bs) {
				s.Append (b.ToString ("x2"));
			}
			
			return s.ToString ();
		}

		/// <summary>
		/// Removes whitespace from the ends of the string. Safe to call when string is null.
		/// </summary>
		/// <param name="s"></param>
		public static void Trim(ref string s)
		{
			if (!String.IsNullOrEmpty (s)) {
				s = s.Trim ();
			}
		}

		/// <summary>
		/// Returns true or default bool value expected for jo[sField].
		/// </summary>
		public static bool JBool(JsonObject jo, string sField, bool bDefault)
		{
			if ((Object) jo != null) {
				Object value = jo [sField];
				if (value is bool) {
					return (bool) value;
				}
			}
			return bDefault;
		}

		/// <summary>
		/// Returns the nubmer or default int value expected for jo[sField].
		/// </summary>
		public static int JInt(JsonObject jo, string sField, int nDefault)
		{
			if ((Object) jo != null) {
				Object value = jo [sField];
				if (value is JsonNumber) {
					return (int) ((JsonNumber)value).ToInt64 ();
				}
			}
			return nDefault;
		}

		public static void Log(string s)
		{
		}
	}
}
