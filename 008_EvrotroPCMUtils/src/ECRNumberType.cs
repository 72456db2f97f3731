/*
 * Models one phone-number condition of a call-routing rule: a number kind (Type), the raw entered
 * text, a criteria ID, a country code and a database ID. The raw text is kept as entered. Number
 * normalizes it per Type through PhoneNumberObject, and NumberDisplayable and HtmlTextDisplayable
 * build UI text on top of Number. The JsonStr getter writes a four-element row (criteria ID,
 * number type ID, DN field, other field) that matches the number table titles in
 * EnhancedCallRoutingRule. The setter reads a longer row where the database ID, criteria ID, type
 * and the two number fields sit at indexes 0, 2, 3, 4 and 5. IsValid checks the raw text against
 * the type, and GetErrorCodeStr turns its codes into messages.
 */
using System;
using System.Text;
using EvroTro.CAS.Api.Config;
using Jayrock.Json;
using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.CAS.Api;

namespace EvroTro.PCM.Utils
{
	public class ECRNumberType : IEnhancedCallRoutingItem, ICloneable, IJsonSerializer
	{
		private int m_databaseID = -1;
		private ECRCriteriaID m_criteriaID;
		/// <summary>
		/// IsValid reports Error while the type is still Unknown.
		/// </summary>
		private Type m_type = Type.Unknown;
		/// <summary>
		/// Holds the text as entered. Only the Number getter normalizes it.
		/// </summary>
		private string m_strNumber = "";

		//number default
		private int m_countryCode = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.CountryCode;
		#region Constructors

		public ECRNumberType()
		{
		}
		public ECRNumberType(ECRCriteriaID criteriaID)
		{
			m_criteriaID = criteriaID;
		}
		public ECRNumberType(ECRCriteriaID criteriaID, Type type, string strNumber)
		{
			m_criteriaID = criteriaID;
			m_type = type;
			m_strNumber = strNumber;
		}

		public ECRNumberType(int databaseID, ECRCriteriaID criteriaID, Type type, string strNumber, int countryCode)
		{
			m_databaseID = databaseID;
			m_criteriaID = criteriaID;
			m_type = type;
			m_strNumber = strNumber;
			m_countryCode = countryCode;
		}
		#endregion constructors

		#region IValidation Members
		public string Name
		{
			get
			{
				// Types with no case below, including Unknown, get an empty name.
				string strName = "";
				switch (this.m_type)
				{
					case Type.DN:
						strName = Properties.LocalizableStrings.ECRInternalExtension;
						break;
					case Type.External:
						strName = Properties.LocalizableStrings.ECRExternalNumber;
						break;
					case Type.OSE:
						strName = Properties.LocalizableStrings.ECROffSystemExtension;
						break;
					case Type.WildcardInternal:
						strName = Properties.LocalizableStrings.ECRPrefixInternal;
						break;
					case Type.WildcardExternal:
						strName = Properties.LocalizableStrings.ECRPrefixExternal;
						break;
					case Type.Private:
						strName = Properties.LocalizableStrings.ECRPrivate;
						break;
					case Type.OutofAreaUnknown:
						strName = Properties.LocalizableStrings.ECROutOfAreaUnknown;
						break;
					case Type.DNIS:
						strName = Properties.LocalizableStrings.ECRDNIS;
						break;
					case Type.EveryInternal:
						strName = Properties.LocalizableStrings.ECREveryInternalNumber;
						break;
					case Type.EveryExternal:
						strName = Properties.LocalizableStrings.ECREveryExternalNumber;
						break;
				}
				return strName;
			}
		}

		public string NameDisplayable
		{
			get
			{
				string strNameDisplayable = Name;
				// DN, External and Unknown share the generic "specific number" label. Every other
				// type keeps its Name.
				switch (m_type)
				{
					case Type.DN:
					case Type.External:
					case Type.Unknown:
						strNameDisplayable = Properties.LocalizableStrings.ECRSpecificNumber;
						break;
				}
				return strNameDisplayable;
			}
		}

		public ECRCriteriaID CriteriaID
		{
			get
			{
				return m_criteriaID;
			}
			set
			{
				m_criteriaID = value;
			}
		}

		public int CountryCode
		{
			get
			{
				return m_countryCode;
			}
			set
			{
				m_countryCode = value;
			}
		}

		public Type NumberType
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}
		/// <summary>
		/// Normalized number without country code, extension, or external dialing prefix
		/// </summary>
		public string Number
		{
			get
			{
				string retVal = m_strNumber;
				// A null or empty value is returned unchanged. Anything else is trimmed before the
				// per-type handling.
				if (!String.IsNullOrEmpty(retVal))
				{
					retVal = retVal.Trim();
					switch (this.m_type)
					{
						case Type.DN:
							{
								//extensions pass this, get value. Else ""
								string extension = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.AsExtension(retVal);

								// If AsExtension yields nothing, the trimmed text is kept.
								if (!String.IsNullOrEmpty(extension))
								{
									retVal = extension;
								}
							}
							break;
						case Type.External:
							{
								//parse the number into parts. if legit, reassemble and display
								//null means the parts could not be interpreted as valid components for a phone number
								EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject number = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(retVal, true);
								// When the parse fails, the trimmed text is returned as is.
								if (number != null)
								{
									//strip formatting for UI display of number
									retVal = number.Basic;
								}
							}
							break;
						case Type.OSE:
							// if this is OSE then we should not assume that any numbers
							// are extensions.  We should just strip formatting and assume
							// that the numbers are phone numbers (which might contain extensions)
							retVal = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.StripAllPunctuation(retVal);
							break;

						case Type.WildcardExternal:
							{
								//for external wildcards, prepend a '+' so that the API will interpret it as external
								if (retVal.StartsWith("+") == false)
									retVal= retVal.Insert(0, string.Format("+{0}", this.m_countryCode));
							}
							break;
						// Private, OutofAreaUnknown, DNIS, WildcardInternal and the Every types
						// return only the trimmed text.
						default:
							break;
					}
				}
				return retVal;

			}
			set
			{
				this.m_strNumber = value;
			}
		}

        /// <summary>
        /// A number in the format that it could be displayed back to teh user in the criteria user zone.
        /// Contains extension and country code when present.  The Get could be more descriptive but currently isn't.
        /// </summary>
        public string NumberDisplayable
        {
            get
            {
                // This starts from the normalized Number. For the four types below it reparses the
                // raw text with the false flag, and keeps the normalized value if that parse
                // returns null.
                string displayable = this.Number;

                switch (this.m_type)
                {
                    case Type.External:
                    case Type.DN:
				    case Type.OSE:
				    case Type.Unknown:
						PhoneNumberObject phoneNumber = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(this.m_strNumber, false);
						if( phoneNumber != null)
						    displayable = phoneNumber.Displayable;
                        break;
                }

                return displayable;
            }
		    set
		    {
			    // Stores the text raw through the Number setter, so display formatting stays in
			    // m_strNumber until Number reads it.
			    Number = value;
            }
        }

        /// <summary>
        /// Depending on the type of number, will return string + the appropriate type.
        /// </summary>
        public String HtmlTextDisplayable
        {
            get
            {
                String retVal = "";

                // Types that carry no number show their label. DNIS and all other types show the
                // number.
                switch (this.NumberType)
				{
                    case Type.Private:
                    case Type.OutofAreaUnknown:
					case Type.EveryInternal:
					case Type.EveryExternal:
						retVal = this.NameDisplayable;
						break;
					case Type.DNIS:
					default:
                        retVal = this.NumberDisplayable;
					break;
                }
                return retVal;
            }
        }

		#endregion

		#region IJsonSerializer Members

		public string JsonStr
		{
			get
			{
				JsonArray jsonArray = new JsonArray();
                //CriteriaID
				jsonArray.Add(((int)this.CriteriaID).ToString());
				switch ((this.NumberType))
				{
					// EveryInternal and EveryExternal are written as type IDs 0 and 1 (the values
					// of DN and External) with both number fields null. The setter turns these
					// rows back into the Every types.
					case Type.EveryInternal:
						//NumboerTypeID
						jsonArray.Add(0.ToString());
						jsonArray.Add(null);
						jsonArray.Add(null);
						break;
					case Type.EveryExternal:
						//NumboerTypeID
						jsonArray.Add(1.ToString());
						jsonArray.Add(null);
						jsonArray.Add(null);
						break;
					// Unknown writes a null type ID. The number goes to the DN field when it
					// parses with an extension, and to the other field otherwise.
					case Type.Unknown:
						jsonArray.Add(null);
						bool bDN = false;
						PhoneNumberObject numberObject2 = PhoneNumberObject.ParsePhoneNumber(this.Number, false);
						if (numberObject2 != null)
						{
							bDN =  !String.IsNullOrEmpty(numberObject2.Extension);
						}
						if (bDN)
						{
							jsonArray.Add(Number); //Add Number into DN field
							jsonArray.Add(null);
						}
						else
						{
							jsonArray.Add(null);
							jsonArray.Add(Number); //Add Number into Extern field
						}
						break;
					default:
						//NumboerTypeID
						jsonArray.Add(((int)this.NumberType).ToString());
						bool bOther = false;
						PhoneNumberObject numberObject = PhoneNumberObject.ParsePhoneNumber(this.Number, false);
						if (numberObject != null)
						{
							// The number lands in the DN field only when it parses with a
							// non-empty extension and the type is neither DNIS nor OSE. Otherwise
							// it goes in the other-number field.
							bOther =  
								!String.IsNullOrEmpty(numberObject.Extension)
								&& this.NumberType != Type.DNIS
								&& this.NumberType != Type.OSE;
						}
						if (bOther)
						{
							jsonArray.Add(Number); //Add Number into DN field
							jsonArray.Add(null);
						}
						else
						{
							jsonArray.Add(null);
							jsonArray.Add(Number); //Add Number into Other-Number field
						}
						break;
				}
				return jsonArray.ToString();
			}
			set
			{
				JsonArray jsonArray = JsonUtilities.ParseJsonArray(value);
				//rule ID
				this.m_databaseID = jsonArray.GetInt32(0);
				//criteria ID
				this.m_criteriaID = (ECRCriteriaID)jsonArray.GetInt32(2);
				//number type ID
				if(jsonArray[3] == null)
				{
					this.m_type = Type.Unknown;
				}
				else
				{
				this.m_type = (ECRNumberType.Type)jsonArray.GetInt32(3);
				}
				//number
				this.m_strNumber = jsonArray.GetString(4);
				// The DN field is preferred. When it is empty, the other-number field is used.
				if(string.IsNullOrEmpty(this.m_strNumber))
				{
					this.m_strNumber = jsonArray.GetString(5);
				}
				// A DN or External row with no number is the getter's encoding of EveryInternal or
				// EveryExternal, so the type is restored here.
				if( this.m_type == Type.DN && string.IsNullOrEmpty(this.m_strNumber))
				{
					this.m_type = Type.EveryInternal;
				}
				if( this.m_type == Type.External && string.IsNullOrEmpty(this.m_strNumber))
				{
					this.m_type = Type.EveryExternal;
				}
			}
		}

		#endregion

		public ECRRestrict.ValidationCode IsValid
		{
			get
			{
				// Unknown is rejected before any number check runs.
				if (m_type == Type.Unknown)
				{
					return ECRRestrict.ValidationCode.Error;
				}
				switch (this.m_type)
				{
					case Type.DN:
					case Type.External:
					case Type.OSE:
					case Type.WildcardInternal:
					case Type.WildcardExternal:
					case Type.DNIS:
						{
							// These types require number text. Private, OutofAreaUnknown,
							// EveryInternal and EveryExternal pass without one.
							if (String.IsNullOrEmpty(this.m_strNumber))
								return ECRRestrict.ValidationCode.Error;
						}
						break;
				}

				if (this.m_type == Type.WildcardInternal ||
					this.m_type == Type.WildcardExternal)
				{
					// A wildcard may hold only digits and the characters ( ) - +. Anything else,
					// including a space, gives NumericValuesOnly. For example, "+1 (555)" fails on
					// its space.
					char[] arrayChars = this.m_strNumber.ToCharArray();

					foreach (char charNumber in arrayChars)
					{
						if (charNumber == '(')
							continue;
						if (charNumber == ')')
							continue;
						if (charNumber == '-')
							continue;
						if (charNumber == '+')
							continue;
						if (!Char.IsDigit(charNumber))
						{
							return ECRRestrict.ValidationCode.NumericValuesOnly;
						}
					}
				}

				// DN text must pass IsExtensionPhoneNumber, and External text must parse with the
				// true flag that Number also uses. Other types that get this far succeed.
				if ((this.m_type == Type.DN)
					&& (!PhoneNumberObject.IsExtensionPhoneNumber(this.m_strNumber)))
				{
					return ECRRestrict.ValidationCode.Error;
				}
				else if ((this.m_type == Type.External)
						&& (PhoneNumberObject.ParsePhoneNumber(this.m_strNumber, true) == null))
				{
					return ECRRestrict.ValidationCode.Error;
				}
				return ECRRestrict.ValidationCode.Success;
			}
		}

		public string GetErrorCodeStr(ECRRestrict.ValidationCode code)
		{
			// Success gives an empty string and NumericValuesOnly gives its own message. Every
			// other code gets the invalid-number message. Both messages are formatted with the raw
			// text.
			if (code == ECRRestrict.ValidationCode.Success)
			{
				return "";
			}
			else if (code == ECRRestrict.ValidationCode.NumericValuesOnly)
			{
			  return String.Format(Properties.LocalizableStrings.NumericValuesOnly, this.m_strNumber);
			}
			else
			{
			  return String.Format(Properties.LocalizableStrings.InvalidPhoneNumber, this.m_strNumber);
			}
		}

		#region ICloneable Members

		public int DatabaseID
		{
			get
			{
				return m_databaseID;
			}
		}

		public object Clone()
		{
			// Every field is a value type or a string, so the copy shares no mutable state.
			return new ECRNumberType(m_databaseID, m_criteriaID, m_type, m_strNumber, m_countryCode);
		}

		#endregion

		/// <summary>
		/// The enum values are written as integers by JsonStr and cast back by its setter, so
		/// reordering members changes the stored IDs. DN = 0 and External = 1 also double as the
		/// IDs written for EveryInternal and EveryExternal.
		/// </summary>
		public enum Type
		{
			DN,
			External,
			OSE,
			WildcardInternal,
			WildcardExternal,
			Private,
			OutofAreaUnknown,
			DNIS,
			EveryInternal,
			EveryExternal,
			Unknown
		}
	}
}
