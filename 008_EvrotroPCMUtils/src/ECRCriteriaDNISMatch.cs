/*
 * Models the call-routing criterion that matches against a single DNIS number held in an
 * ECRNumberType. Every constructor forces that number's type to DNIS and its criteria ID to
 * DNISMatch. Display and validation use only its Number string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using EvroTro;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;

using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils {
    public class ECRCriteriaDNISMatch : IEnhancedCallRoutingCriteria, IECRNumberSerializer {
        /// <summary>
        /// Created with type DN; the default constructor then switches it to DNIS.
        /// </summary>
        private ECRNumberType m_numberType = new ECRNumberType(ECRCriteriaID.DNISMatch, ECRNumberType.Type.DN, "");

        public ECRCriteriaDNISMatch() {
          m_numberType.NumberType = ECRNumberType.Type.DNIS;
        }

        /// <summary>
        /// The passed object is kept, not copied, and its criteria ID and type are overwritten, so
        /// the caller's instance changes too.
        /// </summary>
        public ECRCriteriaDNISMatch(ECRNumberType numberType) { 
            m_numberType = numberType; 
            m_numberType.CriteriaID = this.ID;
            m_numberType.NumberType = ECRNumberType.Type.DNIS; 
        }

        public string Name {
            get { return(LocalizableStrings.ECRDNISMatch); }
        }

        /// <summary>
        /// Builds a new one-item list on each call; adding to that list does not change the
        /// criterion, but its item is the live number object.
        /// </summary>
        public List<ECRNumberType> NumberList {
            get { 
                List<ECRNumberType> numberList = new List<ECRNumberType>();
                numberList.Add(m_numberType);
                return(numberList); 
            }
        }

        public String DNIS {
            get { return(m_numberType.Number); }
            set { m_numberType.Number = value; }
        }

        public ECRNumberType Number {
            get { return(m_numberType); }
        }

        public ECRCriteriaID ID {
            get { return(ECRCriteriaID.DNISMatch); }
        }

        public ECRRestrict.ValidationCode IsValid {
            get {
                // Only emptiness is checked, not the number object's own IsValid.
                if (String.IsNullOrEmpty(m_numberType.Number)) {
                    return (ECRRestrict.ValidationCode.Error);
                }
                return(ECRRestrict.ValidationCode.Success);
            }
        }

        public string GetErrorCodeStr(ECRRestrict.ValidationCode code) {
            return ("");
        }

        public void SetHyperlinkElement(ref HtmlElement element) {
            if (IsValid == ECRRestrict.ValidationCode.Success) {
                StringBuilder builder = new StringBuilder();
                builder.Append(this.Name);
                builder.Append(" ");
                builder.Append(EvroTro.PCM.Utils.Properties.LocalizableStrings.Is);
                builder.Append(" ");
                builder.Append(m_numberType.Number);
                element.InnerText = builder.ToString();
            } else {
                element.InnerText = this.Name;
            }
        }

        public Boolean IsHyperlink {
            get { return(true); }
        }

        public int DatabaseID {
            // Always -1; this criterion stores no database ID.
            get { return(-1); }
        }

        public Object Clone() {
            return(new ECRCriteriaDNISMatch(m_numberType.Clone() as ECRNumberType));
        }
    }
}
