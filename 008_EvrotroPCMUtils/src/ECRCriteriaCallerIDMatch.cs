/*
 * Models the call-routing criterion that matches the caller ID against a list of phone numbers.
 * NumberList returns the list object itself, so callers add and remove entries on it directly.
 * Validation, display and cloning all walk that same list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EvroTro;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;

using EvroTro.PCM.Interop.PhoneNumbers;
using EvroTro.PCM.Utils.Properties;


namespace EvroTro.PCM.Utils {
    public class ECRCriteriaCallerIDMatch : IEnhancedCallRoutingCriteria, IECRNumberSerializer {
        private int m_databaseID = -1;
        /// <summary>
        /// Shared by reference with every caller of NumberList.
        /// </summary>
        private List<ECRNumberType> m_numberList = new List<ECRNumberType>();

        public ECRCriteriaCallerIDMatch() {}

        public ECRCriteriaCallerIDMatch(int databaseID) {
          m_databaseID = databaseID;
        }

        public string Name {
            get { return(LocalizableStrings.ECRCallerIDMatch); }
        }

        public List<ECRNumberType> NumberList {
            get { return(m_numberList); }
        }

        public ECRCriteriaID ID {
            get { return(ECRCriteriaID.CallerIDMatch); }
        }

        /// <summary>
        /// Returns true if any stored number matches according to
        /// PhoneNumberObject.AreSamePhoneNumber; the loop visits every entry, and an empty list
        /// gives false.
        /// </summary>
        public Boolean Contains(ECRNumberType number) {
            Boolean bFound = false;
            foreach (ECRNumberType num in m_numberList) {
                // Note that this returns true even when one of the numbers 
                // is an extension because extension is a substring of external.
                if (PhoneNumberObject.AreSamePhoneNumber(num.Number, number.Number)) {
                  // due to the nature of the Andor logic the control expects, cannot break here.
                  bFound = true;
                }
            }
            return (bFound);
        }

        /// <summary>
        /// True when at least one stored number has exactly the given type; an empty list gives
        /// false.
        /// </summary>
        public Boolean ContainsType(ECRNumberType.Type type) {
            Boolean found = false;
            foreach (ECRNumberType num in m_numberList) {
                if (num.NumberType == type) {
                  // due to the nature of the Andor logic the control expects, cannot break here.
                  found = true;
                }
            }
            return (found);
        }

        public ECRRestrict.ValidationCode IsValid {
            get {
                // An empty list is an Error, and so is the first number that fails its own
                // validation.
                if (m_numberList.Count == 0) {
                    return (ECRRestrict.ValidationCode.Error);
                }
                else {
                    foreach (ECRNumberType number in m_numberList) {
                        ECRRestrict.ValidationCode retCode = number.IsValid;

                        if (retCode != ECRRestrict.ValidationCode.Success) {
                            return(ECRRestrict.ValidationCode.Error);
                        }
                    }
                }
                return (ECRRestrict.ValidationCode.Success);
            }
        }

        public string GetErrorCodeStr(ECRRestrict.ValidationCode code) {
            return ("");
        }

        public void SetHyperlinkElement(ref HtmlElement element) {
            if (IsValid == ECRRestrict.ValidationCode.Success) {
                HtmlDocument doc = element.Document;
                element.InnerText = this.Name + " " + EvroTro.PCM.Utils.Properties.LocalizableStrings.Is;

                // A single number is shown inline after the "Name Is" text; two or more each
                // become a bulleted list item appended after that text.
                if (this.NumberList.Count == 1) {
                    String str = "";
                    str = this.NumberList[0].HtmlTextDisplayable;
                    element.InnerText += " " + str;
                } else {
                    foreach (ECRNumberType number in this.NumberList) {
                        HtmlElement ddParent = doc.CreateElement("<DD>");
                        HtmlElement liChild = doc.CreateElement("<LI type=\"disc\">");
                        liChild.InnerText = number.HtmlTextDisplayable;
                        ddParent.AppendChild(liChild);
                        element.AppendChild(ddParent);
                    }
                }
            }
            else {
                element.InnerText = this.Name;
            }
        }
        
        public Boolean IsHyperlink {
            get { return(true); }
        }

        public int DatabaseID {
            get { return(m_databaseID); }
        }

        /// <summary>
        /// Each number is cloned, so editing the copy's entries leaves this criterion unchanged.
        /// </summary>
        public Object Clone() {
            ECRCriteriaCallerIDMatch criteriaObj = new ECRCriteriaCallerIDMatch(this.m_databaseID);
            foreach (ECRNumberType number in this.NumberList) {
                criteriaObj.NumberList.Add(number.Clone() as ECRNumberType);
            }
            return (criteriaObj);
        }
    }
}
