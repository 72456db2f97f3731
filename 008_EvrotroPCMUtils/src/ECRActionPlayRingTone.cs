/*
 * Models the call-routing action that plays a ring tone, identified by an integer ID, and converts
 * it to and from a JSON array string. Display names for ring-tone IDs live in one static table
 * that every instance shares. The constructors that take a name dictionary rebuild it with four
 * built-in entries (IDs 1 to 4) plus the caller's entries. GetRingToneStr and SetHyperlinkElement
 * then read names from that table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EvroTro;
using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;

using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils {
    public class ECRActionPlayRingTone : IEnhancedCallRoutingAction, IJsonSerializer {
      private int m_databaseID = -1;
      private int m_ringTone = -1;

      /// <summary>
      /// Static, so constructing any instance with a dictionary replaces the names seen by all
      /// instances and by GetRingToneStr.
      /// </summary>
      static Dictionary<int, String> m_lstRuleNames = new Dictionary<int, string>();

      public ECRActionPlayRingTone(Dictionary<int, String> lstRuleNames) {
        m_lstRuleNames.Clear();
        m_lstRuleNames.Add(1, LocalizableStrings.PlayStandardRing);
        m_lstRuleNames.Add(2, LocalizableStrings.PlayRing2);
        m_lstRuleNames.Add(3, LocalizableStrings.PlayRing3);
        m_lstRuleNames.Add(4, LocalizableStrings.PlayRing4);
        // Dictionary.Add throws ArgumentException on a repeated key, so the caller's dictionary
        // must not contain IDs 1 to 4.
        foreach (int ringToneID in lstRuleNames.Keys) {
          m_lstRuleNames.Add(ringToneID, lstRuleNames[ringToneID]);
        }
      }

      public ECRActionPlayRingTone(int ringTone, Dictionary<int, String> lstRuleNames) {
        m_ringTone = ringTone;
        m_lstRuleNames.Clear();
        m_lstRuleNames.Add(1, LocalizableStrings.PlayStandardRing);
        m_lstRuleNames.Add(2, LocalizableStrings.PlayRing2);
        m_lstRuleNames.Add(3, LocalizableStrings.PlayRing3);
        m_lstRuleNames.Add(4, LocalizableStrings.PlayRing4);
        foreach (int ringToneID in lstRuleNames.Keys) {
          m_lstRuleNames.Add(ringToneID, lstRuleNames[ringToneID]);
        }
      }

      /// <summary>
      /// Leaves the shared name table untouched, so clones keep using whatever table was built
      /// last.
      /// </summary>
      public ECRActionPlayRingTone(int databaseID, int ringTone) {
        m_databaseID = databaseID;
        m_ringTone = ringTone;
      }

      public int RingTone {
        get { return m_ringTone; }
        set { m_ringTone = value; }
      }

      public string ShortName {
        get { return(LocalizableStrings.ECRPlayRingTone); }
      }

      public string Name {
        get { return(LocalizableStrings.ECRPlayRingTone); }
      }

      public ECRActionID ID {
        get { return(ECRActionID.PlayRingTone); }
      }

      public static string GetRingToneStr(int ringTone) {
        return(m_lstRuleNames.ContainsKey(ringTone) ? m_lstRuleNames[ringTone] : "");
      }

      /// <summary>
      /// Written as seven entries, with null number slots and the ring tone in slot 4; the parsed
      /// array instead carries the database ID at index 0 and the ring tone at index 6.
      /// </summary>
      public String JsonStr {
        get { 
          JsonArray array = new JsonArray();
          array.Add("");
          array.Add(((int) ID).ToString());
          array.Add(null);
          array.Add(null);
          array.Add(RingTone.ToString());
          array.Add("0");
          array.Add("0");
          return(array.ToString()); 
        }
        set {
            JsonArray argsArray = JsonUtilities.ParseJsonArray(value);

            m_databaseID = argsArray.GetInt32(0);
            m_ringTone = argsArray.GetInt32(6);
        }
      }

      public ECRRestrict.ValidationCode IsValid {
          get {
              // -1 marks a ring tone that was never set.
              if (m_ringTone == -1) {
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
              // A ring tone that is set but missing from the name table shows as an empty string.
              element.InnerText = GetRingToneStr(m_ringTone);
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

      public Object Clone() {
        return(new ECRActionPlayRingTone(this.m_databaseID, this.m_ringTone));
      }
  }
}
