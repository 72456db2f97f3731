/*
 * Models the call-routing criterion that matches when the callee is on a connected call. Its state
 * is a status bit set, defaulting to ConnectedCall, and a database ID. JsonStr writes the criteria
 * ID and the status bits and reads them back. The criterion shows no hyperlink text.
 */
using System;
using System.Text;
using System.Windows.Forms;

using EvroTro;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;

using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils {
    public class ECRCriteriaCalleeOnPhone : IEnhancedCallRoutingCriteria, IJsonSerializer {
        [Flags]
        public enum Status {
            ConnectedCall = 0x01
        }
        
        private int m_databaseID = -1;
        /// <summary>
        /// Defaults to ConnectedCall, so a newly built criterion is valid without further setup.
        /// </summary>
        private Status m_status = Status.ConnectedCall;

        public ECRCriteriaCalleeOnPhone() {}
    
        public ECRCriteriaCalleeOnPhone(int databaseID, Status status) {
          m_databaseID = databaseID;
          m_status = status;
        }

        /// <summary>
        /// Read-only; the status changes only through the constructor or the JsonStr setter.
        /// </summary>
        public Status CalleeStatus {
          get { return(m_status); }
        }

        public String Name {
            get { return(LocalizableStrings.ECRCalleeOnPhone); }
        }

        public ECRCriteriaID ID {
            get { return(ECRCriteriaID.CalleeOnPhone); }
        }

        public String JsonStr {
            get {
                JsonArray array = new JsonArray();

                array.Add(((int) ID).ToString());

                if (m_status == 0) {
                    array.Add("");
                }
                else {
                    array.Add(((int) CalleeStatus).ToString());
                }

                return (array.ToString());
            }
            set {
                JsonArray argsArray = JsonUtilities.ParseJsonArray(value);

                m_databaseID = argsArray.GetInt32(0);
                
                // The status is read from index 3 as a decimal string; an empty value keeps the
                // current status, and non-numeric text makes int.Parse throw FormatException.
                String bits = argsArray.GetString(3);
                if (!String.IsNullOrEmpty(bits)) {
                    m_status = (Status) int.Parse(bits);
                }
            }
        }

        public ECRRestrict.ValidationCode IsValid {
            get {
                if (m_status == 0) {
                    return (ECRRestrict.ValidationCode.Error);
                }
                return (ECRRestrict.ValidationCode.Success);
            }
        }

        public string GetErrorCodeStr(ECRRestrict.ValidationCode code) {
            return ("");
            }

        /// <summary>
        /// Left empty; IsHyperlink is false for this criterion.
        /// </summary>
        public void SetHyperlinkElement(ref HtmlElement element) {
          
        }

        public Boolean IsHyperlink {
            get { return(false); }
        }

        public int DatabaseID {
            get { return(m_databaseID); }
        }

        public Object Clone() {
            return (new ECRCriteriaCalleeOnPhone(this.m_databaseID, this.m_status));
        }
    }
}
