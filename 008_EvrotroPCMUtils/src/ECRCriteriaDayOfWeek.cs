/*
 * Represents a call-routing criterion that matches days of the week, stored as a bit mask of Day
 * flags. The JsonStr getter writes a row of the criteria ID and a "mask offsetMinutes" string, or
 * an empty string when no day is set. The setter reads the database ID from element 0 and the mask
 * from the first space-separated token of element 3. IsValid rejects an empty mask.
 * SetHyperlinkElement uses IsValid to decide whether to list the chosen days in an HTML element or
 * show only the criterion name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jayrock.Json;
using System.Windows.Forms;
using EvroTro.CAS.Api;

namespace EvroTro.PCM.Utils
{
	public class ECRCriteriaDayOfWeek : IEnhancedCallRoutingCriteria, ICloneable, IJsonSerializer
	{
		/// <summary>
		/// Stays -1 until a constructor or the JsonStr setter supplies a database ID.
		/// </summary>
		private int m_databaseID = -1;
		private Day m_dayOfWeekMask;
		#region Constructors
		public ECRCriteriaDayOfWeek()
		{
		}

		public ECRCriteriaDayOfWeek(Day dayOfWeekMask)
		{
			m_dayOfWeekMask = dayOfWeekMask;
		}

		public ECRCriteriaDayOfWeek(int databaseID, Day dayOfWeekMask)
		{
			m_databaseID = databaseID;
			m_dayOfWeekMask = dayOfWeekMask;
		}
		#endregion Constructors

		/// <summary>
		/// Each day is its own bit, so days combine with OR: Monday | Friday is 1 + 16 = 17.
		/// </summary>
		[FlagsAttribute]
		public enum Day
		{
			Monday = 1,
			Tuesday = 2,
			Wednesday = 4,
			Thursday = 8,
			Friday = 16,
			Saturday = 32,
			Sunday = 64
		}

		#region Properties
		public Day DayOfWeekMask
		{
			get { return m_dayOfWeekMask; }
			set { m_dayOfWeekMask = value; }
		}
		#endregion Properties

		#region IEnhancedCallRoutingCriteria Members

		public string Name
		{
			get
			{
				return Properties.LocalizableStrings.ECRDayOfWeek;
			}
		}

		/// <summary>
		/// Only a single-flag value maps to a localized day name. A combined or zero mask falls to
		/// the default and yields an empty string, so callers pass one day at a time.
		/// </summary>
		string GetDayOfWeekStr(Day day)
		{
			switch (day)
			{
				case Day.Monday:
					return Properties.LocalizableStrings.ECRMonday;
				case Day.Tuesday:
					return Properties.LocalizableStrings.ECRTuesday;
				case Day.Wednesday:
					return Properties.LocalizableStrings.ECRWednesday;
				case Day.Thursday:
					return Properties.LocalizableStrings.ECRThursday;
				case Day.Friday:
					return Properties.LocalizableStrings.ECRFriday;
				case Day.Saturday:
					return Properties.LocalizableStrings.ECRSaturday;
				case Day.Sunday:
					return Properties.LocalizableStrings.ECRSunday;
				default:
					return "";
			}
		}
		public ECRCriteriaID ID
		{
			get { return ECRCriteriaID.DayOfWeek; }
		}

		#endregion

		#region IJsonSerializer Members
		public string JsonStr
		{
			get
			{
				JsonArray jsonArray = new JsonArray();
				//CriteriaID
				jsonArray.Add(((int)this.ID).ToString());
				//DayOfWeek
				if (DayOfWeekMask == 0)
				{
					jsonArray.Add("");
				}
				else
				{
					// The local UTC offset at the time of serialization follows the mask in
					// minutes. For example, Monday | Friday at UTC+2 gives "17 120".
					TimeSpan UTCOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
					jsonArray.Add(string.Format("{0} {1}", (int)DayOfWeekMask, UTCOffset.TotalMinutes));
				}
				return jsonArray.ToString();
			}
			set
			{
				// The row read here has a different layout from the one the getter writes: the
				// database ID is at index 0 and the day string is at index 3.
				JsonArray jsonArray = JsonUtilities.ParseJsonArray(value);
				//rule ID
				this.m_databaseID = jsonArray.GetInt32(0);
				//DayOfWeek
				StringTokenizer tok = new StringTokenizer(jsonArray.GetString(3), " ");
				StringTokenizer.TokenEnumerator tokIt = tok.GetEnumerator();
				// Only the first token, the mask, is used. The UTC offset that follows it is not
				// read.
				tokIt.MoveNext();

				int nDayOfWeek = 0;
				// If the token does not parse, TryParse leaves 0, so the mask becomes empty and
				// IsValid reports Error.
				int.TryParse(tokIt.Current, out nDayOfWeek);
				this.m_dayOfWeekMask = (Day)(nDayOfWeek);
			}
		}
		#endregion
		#region IValidation Members

		public ECRRestrict.ValidationCode IsValid
		{
			get
			{
				// A zero mask means no day was chosen.
				if (m_dayOfWeekMask == 0)
				{
					return ECRRestrict.ValidationCode.Error;
				}
				return ECRRestrict.ValidationCode.Success;
			}
		}

		public string GetErrorCodeStr(ECRRestrict.ValidationCode code)
		{
			return "";
		}

		#endregion

		#region IHyperlink Members

		public void SetHyperlinkElement(ref HtmlElement element)
		{
			if (IsValid == ECRRestrict.ValidationCode.Success)
			{
				List<Day> dayList = new List<Day>();
				// The days are collected in fixed Monday-to-Sunday order, whatever order the bits
				// were set in.
				if ((DayOfWeekMask & Day.Monday) != 0) dayList.Add(Day.Monday);
				if ((DayOfWeekMask & Day.Tuesday) != 0) dayList.Add(Day.Tuesday);
				if ((DayOfWeekMask & Day.Wednesday) != 0) dayList.Add(Day.Wednesday);
				if ((DayOfWeekMask & Day.Thursday) != 0) dayList.Add(Day.Thursday);
				if ((DayOfWeekMask & Day.Friday) != 0) dayList.Add(Day.Friday);
				if ((DayOfWeekMask & Day.Saturday) != 0) dayList.Add(Day.Saturday);
				if ((DayOfWeekMask & Day.Sunday) != 0) dayList.Add(Day.Sunday);

				HtmlDocument doc = element.Document;

				element.InnerText = Name + " " + Properties.LocalizableStrings.Is;
				// A single day is appended inline after the name and the "is" text. Two or more
				// days are each added as a DD element holding a disc-bulleted LI.
				if (dayList.Count == 1)
				{
					element.InnerText += " " + GetDayOfWeekStr(dayList[0]);
				}
				else
				{
					foreach (Day day in dayList)
					{
						HtmlElement newElement = doc.CreateElement("<DD>");
						HtmlElement listElement = doc.CreateElement("<LI type=\"disc\">");
						listElement.InnerText = GetDayOfWeekStr(day);
						newElement.AppendChild(listElement);
						element.AppendChild(newElement);
					}
				}
			}
			else
			{
				// An invalid criterion shows only its name, with no day list.
				element.InnerText = Name;
			}
		}

		public bool IsHyperlink
		{
			get { return true; }
		}

		#endregion

		public int DatabaseID
		{
			get
			{
				return m_databaseID;
			}
		}

		/// <summary>
		/// Day is a value type, so the copy shares no state with this instance.
		/// </summary>
		public object Clone()
		{
			return new ECRCriteriaDayOfWeek(m_databaseID, m_dayOfWeekMask);
		}
	}
}
