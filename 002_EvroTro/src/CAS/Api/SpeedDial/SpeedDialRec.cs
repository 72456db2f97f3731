/*
 * Holds one speed-dial label and number. A record is built directly, from a response object
 * through JString, or as a list from a JsonDictionary.
 */
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;

namespace EvroTro.CAS.Api.SpeedDial
{
	public class SpeedDialRec
	{
		public SpeedDialRec(string sLabel, string sNumber)
		{
			m_sLabel	= sLabel;
			m_sNumber	= sNumber;
		}
		/// <summary>
		/// With a null object both fields stay null; with a non-null object, missing fields become
		/// empty strings.
		/// </summary>
		public SpeedDialRec(JsonObject jo)
		{
			if (jo != null)
			{
				m_sLabel	= JsonUtilities.JString(jo, "label");
				m_sNumber	= JsonUtilities.JString(jo, "number");
			}
		}
		public static SpeedDialRec	Parse(JsonObject jo)
		{
			return new SpeedDialRec(jo) ;
		}
		/// <summary>
		/// A null dictionary gives an empty list, not null.
		/// </summary>
		public static List<SpeedDialRec> Parse(JsonDictionary jDict)
		{
			List<SpeedDialRec> aResult = new List<SpeedDialRec>();
			if (jDict != null)
			{
				foreach (JsonDictionaryItem jdi in jDict)
				{
					aResult.Add(new SpeedDialRec(jdi.GetString("label"), jdi.GetString("number")));
				}
			}
			return aResult ;
		}

		#region Fields
		string m_sLabel;
		string m_sNumber;
		#endregion

		#region Properties
		public virtual string Name {  get { return m_sLabel; } set { m_sLabel = value ; } }
        public virtual string PhoneNumber { get { return m_sNumber; } set { m_sNumber = value ; } }
		#endregion
	}
}
