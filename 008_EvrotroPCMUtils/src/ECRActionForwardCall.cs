/*
 * Models the call-routing action that forwards a call to a chosen number, to voice mail or to one
 * of two find-me modes, and converts it to and from a JSON array string. Its state is the action
 * plus an ECRNumberType. Setting the action to voice mail or either find-me mode forces the number
 * type to DN. The Number getter canonicalizes external numbers before JsonStr writes them. Reading
 * JsonStr back derives the action from the find-me flags, then the configured voice-mail
 * extension, then the presence of a number, in that order.
 */
using System;
using System.Text;
using System.Windows.Forms;

using EvroTro;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;

using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils {
    public class ECRActionForwardCall : IEnhancedCallRoutingAction, IJsonSerializer {
        /// <summary>
        /// Each member is its own bit, but the code compares actions with ==, so only single values
        /// are recognized; a combined value such as ToVoiceMail | ToAutoFindMe gets an empty name
        /// from GetActionStr and does not trigger the DN rule.
        /// </summary>
        [Flags]
        public enum Action {
            ToSpecifiedNumber = 0x01,
            ToVoiceMail = 0x02,
            ToAutoFindMe = 0x04,
            ToAnnouncedFindMe = 0x08
        }

        /// <summary>
        /// Stays 0 until set, and IsValid reports Error while it is 0.
        /// </summary>
        private Action m_action;
        /// <summary>
        /// Stays -1 unless a stored record is loaded through JsonStr or an ID is passed to the
        /// constructor.
        /// </summary>
        private int m_databaseID = -1;
        private ECRNumberType m_numberType = new ECRNumberType();

        public ECRActionForwardCall() {}
      
        public ECRActionForwardCall(Action action) {
            this.ForwardCallAction = action;
        }

        public ECRActionForwardCall(int databaseID, Action action, ECRNumberType numberType) {
            m_databaseID = databaseID;
            // The number type is stored before the action so that the ForwardCallAction setter's
            // DN rule lands on the supplied object; in the reverse order it would change the
            // default object that is then replaced.
            m_numberType = numberType;
            this.ForwardCallAction = action;
        }

        public Action ForwardCallAction {
            get { return (m_action); }
            set { 
                m_action = value;
                // Only these three exact values pin the number type to DN; ToSpecifiedNumber
                // leaves whatever type was already there.
                if (m_action == Action.ToVoiceMail || m_action == Action.ToAutoFindMe || m_action == Action.ToAnnouncedFindMe) {
                    m_numberType.NumberType = ECRNumberType.Type.DN;
                }
            }
        }

        public ECRNumberType.Type NumberType {
            get { return (m_numberType.NumberType); }
            set { m_numberType.NumberType = value; }
        }

        public string Number {
            get {
                // The UI passes the a non-canonical string for extension databasing.
                string number = m_numberType.Number;
                // Only External numbers are rewritten; a number that ParsePhoneNumber cannot parse
                // is returned as stored, and other types are always returned raw.
                if (m_numberType.NumberType == ECRNumberType.Type.External) {
                    PhoneNumberObject phoneNumberObj = PhoneNumberObject.ParsePhoneNumber(number, false);
                    // Only cnaonalize the external number that's known to the system. 
                    if (phoneNumberObj != null) {
                        number = phoneNumberObj.TACPlusCanonical;
                    }
                }
                return number;
            }
            set { m_numberType.Number = value; }
        }

        public string DisplayableNumber {
            get { return (m_numberType.NumberDisplayable); }
        }

        public string ShortName {
            get { return(LocalizableStrings.ECRForwardCall); }
        }

        public string Name {
            // Joins the ForwardCall text, the To text and the action text with spaces; an
            // unrecognized action leaves a trailing space followed by an empty action name.
            get { return(LocalizableStrings.ECRForwardCall + " " + LocalizableStrings.To + " " + GetActionStr(m_action)); }
        }

        public static String GetActionStr(Action action) {
          switch(action) {
            case Action.ToSpecifiedNumber: return(LocalizableStrings.ECRSpecificNumber);
            case Action.ToVoiceMail: return(LocalizableStrings.ECRVoiceMail);
            case Action.ToAutoFindMe: return(LocalizableStrings.ECRAutoFindMe);
            case Action.ToAnnouncedFindMe: return(LocalizableStrings.ECRAnnouncedFindMe);
            default: return("");
          }
        }

        public ECRActionID ID {
            get { return(ECRActionID.ForwardCall); }
        }

        /// <summary>
        /// The written array has seven entries: number type (or "" when Unknown), action ID, the
        /// number in slot 2 or slot 3, an empty string, then "1" or "0" for auto find-me and for
        /// announced find-me.
        /// </summary>
        public String JsonStr {
            get {
                JsonArray array = new JsonArray();

                // To preserve file <-> UI consistency, we'll always preserve the original type from the
                // initial activity
                if (m_numberType.NumberType == ECRNumberType.Type.Unknown) {
                    array.Add("");
                }
                else {
                    array.Add(((int) m_numberType.NumberType).ToString());
                }

                array.Add( ((int) ID).ToString());

                // **********
                // The initial intent of this code is to capture whether the extension is an OSE.
                // Even though this is also used for external numbers, it's really effective today.
                //
                bool isExtension = false;
                bool isOSE = false; 
                // Uses the Number getter, so an external number is parsed in its canonicalized
                // form.
                PhoneNumberObject phoneNumberObj = PhoneNumberObject.ParsePhoneNumber(Number, false);
                if (phoneNumberObj != null) {
                    isExtension = !String.IsNullOrEmpty(phoneNumberObj.Extension);
                    // Reached only when parsing succeeded; an unparsable number counts as neither
                    // extension nor OSE and so goes to slot 3.
                    isOSE = UserConfig.Instance.IsOSE(phoneNumberObj.Extension);
                }
                if (isExtension && !isOSE) {
                    // UI displays this.
                    array.Add(Number);
                    array.Add(null);
                }
                else {
                    // UI displays this.
                    array.Add(null);
                    array.Add(Number);
                }
                // **********
            
                array.Add("");
                array.Add(m_action == Action.ToAutoFindMe ? "1" : "0");
                array.Add(m_action == Action.ToAnnouncedFindMe ? "1" : "0");

                return (array.ToString());
            }
            // The parsed array is laid out two positions after the getter's slots: database ID at
            // index 0, number type at 2, the two number slots at 4 and 5, and the find-me flags at
            // 7 and 8.
            set {
                JsonArray argsArray = JsonUtilities.ParseJsonArray(value);

                m_databaseID = argsArray.GetInt32(0);
                m_numberType.NumberType = (ECRNumberType.Type) argsArray.GetInt32(2);

                string internalNumber = argsArray.GetString(4);
                // The first number slot wins; the second is used only when the first is null or
                // empty.
                if (!String.IsNullOrEmpty(internalNumber)) {
                    m_numberType.Number = internalNumber;
                }
                else {
                    m_numberType.Number = argsArray.GetString(5);
                }

                // The auto find-me flag is checked before announced find-me, so if both are 1 the
                // action becomes ToAutoFindMe.
                if (argsArray.GetInt32(7) == 1) {
                    this.m_action = Action.ToAutoFindMe;
                }
                else if (argsArray.GetInt32(8) == 1) {
                    this.m_action = Action.ToAnnouncedFindMe;
                }
                else if (!String.IsNullOrEmpty(UserConfig.Instance.ECRForwardToVMExt) && this.m_numberType.Number == UserConfig.Instance.ECRForwardToVMExt) {
                    // Voice mail is recognized only by an exact string match against the
                    // configured extension, and only when that setting is non-empty.
                    this.m_action = Action.ToVoiceMail;
                }

                // This part of the string would be Jayrock.Json.Conversion.DBNull, which evaluates to "".
                // Hence, this is a valid situation.
                if (m_action == 0 && !String.IsNullOrEmpty(this.m_numberType.Number)) {
                    // m_action is not cleared before parsing, so this fallback applies only when
                    // no action is set by this point; with no number at all the action stays 0 and
                    // IsValid returns Error.
                    this.m_action = Action.ToSpecifiedNumber;
                }
            }
        }

        public ECRRestrict.ValidationCode IsValid {
            get {
                // Only ToSpecifiedNumber checks its number; the voice-mail and find-me actions are
                // valid whatever number they hold.
                if (this.m_action == 0) {
                    return (ECRRestrict.ValidationCode.Error);
                }
                else if (this.m_action == Action.ToSpecifiedNumber) {
                    ECRRestrict.ValidationCode code = this.m_numberType.IsValid;
                    if (code != ECRRestrict.ValidationCode.Success) {
                        return (ECRRestrict.ValidationCode.Error);
                    }                    
                }
                return (ECRRestrict.ValidationCode.Success);           
            }
        }

        public string GetErrorCodeStr(ECRRestrict.ValidationCode code) {
            return("");
        }

        /// <summary>
        /// The displayable number is appended only for a valid ToSpecifiedNumber action whose
        /// displayable number is non-empty; otherwise the text is Name alone.
        /// </summary>
        public void SetHyperlinkElement(ref HtmlElement element) {
            String displayName = this.Name;
            
            if (IsValid == ECRRestrict.ValidationCode.Success) {
                if (m_action == Action.ToSpecifiedNumber) {
                    String str = m_numberType.NumberDisplayable;
                    if (!String.IsNullOrEmpty(str)) {
                        displayName = this.Name + " " + EvroTro.PCM.Utils.Properties.LocalizableStrings.To + " " + str;
                    }
                }
            }
            element.InnerText = displayName;
        }

        public Boolean IsHyperlink {
            get { return(m_action == Action.ToSpecifiedNumber); }
        }

        public int DatabaseID {
            get { return(m_databaseID); }
        }

        public Object Clone() {
            // The number type is cloned, and the constructor runs the action setter again, so the
            // DN rule is reapplied to the copy.
            return(new ECRActionForwardCall(this.m_databaseID, this.m_action, this.m_numberType.Clone() as ECRNumberType));
        }
    }
}
