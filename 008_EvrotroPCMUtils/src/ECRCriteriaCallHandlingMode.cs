/*
 * Models the call-routing criterion that matches the current call handling mode, stored as a bit
 * set so that one criterion can name several modes. JsonStr writes the criteria ID and the mode
 * bits as a decimal string. Reading it back takes the database ID and a mode string from the
 * stored array. SetHyperlinkElement splits the bits into display text, inline for one mode and as
 * a bulleted list for more.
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
    public class ECRCriteriaCallHandlingMode : IEnhancedCallRoutingCriteria, IJsonSerializer {
      /// <summary>
      /// Bit values start at 0x02; a value of 0 means no mode is selected, and IsValid reports
      /// Error for it.
      /// </summary>
      [Flags]
      public enum Mode {
        Standard = 0x02,
        InAMeeting = 0x04,
        OutOfOffice = 0x08,
        ExtendedAbsence = 0x10,
        Custom = 0x20
      }
      private Mode m_mode;
      private int m_databaseID = -1;

      public ECRCriteriaCallHandlingMode() {}

      public ECRCriteriaCallHandlingMode(Mode mode) {
        this.m_mode = mode;
      }

      public ECRCriteriaCallHandlingMode(int databaseID, Mode mode) {
        m_databaseID = databaseID;
        this.m_mode = mode;
      }

      public Mode CallHandlingMode {
        get { return(m_mode); }
        set { m_mode = value; }
      }
      
      public string Name {
          get { return(LocalizableStrings.ECRCallHandlingMode); }
      }

      /// <summary>
      /// Handles single modes only; a combination returns an empty string, which is why
      /// SetHyperlinkElement splits the bits before naming them.
      /// </summary>
      String GetCHMStr(Mode chm) {
        switch(chm) {
          case Mode.Standard: return(LocalizableStrings.ECRStandard);
          case Mode.InAMeeting: return(LocalizableStrings.ECRInAMeeting);
          case Mode.OutOfOffice: return(LocalizableStrings.ECROutOfOffice);
          case Mode.ExtendedAbsence: return(LocalizableStrings.ECRExtendedAbsence);
          case Mode.Custom: return(LocalizableStrings.ECRCustom);
          default : return("");
        }
      }

      public ECRCriteriaID ID {
          get { return(ECRCriteriaID.CallHandlingMode); }
      }

      public String JsonStr {
          get {
            JsonArray array = new JsonArray();

            array.Add(((int) ID).ToString());

            // A mode of 0 is written as an empty string rather than "0".
            if (this.CallHandlingMode == 0) {
              array.Add("");
            }
            else {
              array.Add( ((int) this.CallHandlingMode).ToString() );
            }

            return (array.ToString());
          }
          set {
            JsonArray argsArray = JsonUtilities.ParseJsonArray(value);

            m_databaseID = argsArray.GetInt32(0);

            // The mode is read from index 3 as a decimal bit set; for example "12" gives
            // InAMeeting | OutOfOffice (0x04 | 0x08). An empty value leaves the current mode
            // unchanged, and non-numeric text makes int.Parse throw FormatException.
            String bits = argsArray.GetString(3);
            if (!String.IsNullOrEmpty(bits)) {
              m_mode = (Mode) int.Parse(bits);
            }
          }
      }

      public ECRRestrict.ValidationCode IsValid {
        get {
            if (m_mode == 0) {
                return (ECRRestrict.ValidationCode.Error);
            }
            return (ECRRestrict.ValidationCode.Success);
        }
      }

      public string GetErrorCodeStr(ECRRestrict.ValidationCode code) {
          return ("");
      }

      public void SetHyperlinkElement(ref HtmlElement element) {
          if (IsValid == ECRRestrict.ValidationCode.Success) {
              List<Mode> chmList = new List<Mode>();
              
              // Bits are collected in a fixed order from Standard to Custom; for 0x06 the list is
              // Standard then InAMeeting.
              if ((m_mode & Mode.Standard) != 0) {
                  chmList.Add(Mode.Standard);
              }
              if ((m_mode & Mode.InAMeeting) != 0) {
                  chmList.Add(Mode.InAMeeting);
              }
              if ((m_mode & Mode.OutOfOffice) != 0) {
                  chmList.Add(Mode.OutOfOffice);
              }
              if ((m_mode & Mode.ExtendedAbsence) != 0) {
                  chmList.Add(Mode.ExtendedAbsence);
              }
              if ((m_mode & Mode.Custom) != 0) {
                  chmList.Add(Mode.Custom);
              }

              HtmlDocument doc = element.Document;
              // The text is set before any child is appended, so the list items follow the "Name
              // Is" text.
              element.InnerText = this.Name + " " + LocalizableStrings.Is;

              // A nonzero mode with none of the known bits, such as 0x01, passes IsValid but
              // leaves the list empty, so only the "Name Is" text is shown.
              if (chmList.Count == 1) {
                  element.InnerText += " " + GetCHMStr(chmList[0]);
              } else {
                  foreach (Mode mode in chmList) {
                    HtmlElement ddParent = doc.CreateElement("<DD>");
                    HtmlElement liChild = doc.CreateElement("<LI type=\"disc\">");
                    liChild.InnerText = GetCHMStr(mode);
                    ddParent.AppendChild(liChild);
                    element.AppendChild(ddParent);
                  }
              }
          } else {
              element.InnerText = this.Name;
          }
      }

      public Boolean IsHyperlink {
        get { return(true); }
      }

      public int DatabaseID {
        get { return(m_databaseID); }
      }

      public Object Clone() {
        return(new ECRCriteriaCallHandlingMode(this.m_databaseID, this.m_mode));
      }
  }
}
