/*
 * Holds one labeled phone entry with a ring count and a press-one flag, and classifies its number
 * as an internal extension, external or OSE each time the number is assigned. Both constructors
 * replace the name with a localized label for mobile and home entries, and UpdateName will not
 * rename those two kinds, so the label stays. Classifying a number as an extension or as OSE also
 * clears the press-one flag, so the flag can stay on only for external or unparsed numbers.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;

using EvroTro.CAS.Connection;
using EvroTro.CAS.Api;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
 public class LabeledNumberRecEx : LabeledNumberRec
 {
  bool m_bPressOne = false;
  int m_nRings = 3;
  UserPhonesItem  m_type = UserPhonesItem.MOBILENUM;
  
  public enum PhoneNumberType 
  {
      Unknown = -1, 
      DN,
      External,
      OSE
  }

  PhoneNumberType m_numbertype = PhoneNumberType.Unknown;

  /// <summary>
  /// Copies the stored number type instead of classifying the number again, so the copy keeps
  /// whatever classification the source had.
  /// </summary>
  public LabeledNumberRecEx(LabeledNumberRecEx rec)
      : base(rec.Name, rec.PhoneNumber)
  {
      m_nRings = rec.TotalRings;
      m_bPressOne = rec.IsPressOneEnabled;
      m_type = rec.LabelType;
      m_numbertype = rec.NumberType;

      if (m_type == UserPhonesItem.MOBILENUM)
          Name = Properties.LocalizableStrings.CPLabelMobile;
      if (m_type == UserPhonesItem.HOMENUM)
          Name = Properties.LocalizableStrings.CPLabelHome;
  }

  public LabeledNumberRecEx(UserPhonesItem type, string strName, string strNumber, int nRings, bool bPressOne)
   : base(strName, strNumber)
    {
        m_nRings = nRings;
        m_bPressOne = bPressOne;
        m_type = type;

        if (m_type == UserPhonesItem.MOBILENUM)
            Name = Properties.LocalizableStrings.CPLabelMobile;
        if (m_type == UserPhonesItem.HOMENUM)
            Name = Properties.LocalizableStrings.CPLabelHome;

        // Runs after m_bPressOne is assigned, so the classification can switch press-one off for
        // extension and OSE numbers.
        SetNumberType();    
    }

    void SetNumberType()
    {
        m_numbertype = PhoneNumberType.Unknown;

        if (!String.IsNullOrEmpty(PhoneNumber))
        {
            EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject number = EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(PhoneNumber, false);
            if (number != null)
            {
                if (number.IsExtension)
                {
                    m_numbertype = PhoneNumberType.DN;
                    m_bPressOne = false;
                }
                else
                {
                    m_numbertype = PhoneNumberType.External;
                }
            }

            // The OSE check runs after parsing and overrides its result, so a number that parses
            // as external but is OSE ends up as OSE.
            if (UserConfig.Instance.IsOSE(PhoneNumber))
            {
                m_numbertype = PhoneNumberType.OSE;
                m_bPressOne = false;
            }
        }
    }

    public void UpdateName(string newName)
    {
        if (m_type == UserPhonesItem.HOMENUM)
            return;

        if (m_type == UserPhonesItem.MOBILENUM)
            return;

        Name = newName;
    }

    public int TotalRings
    {
        get { return m_nRings; }
        set { m_nRings = value; }
    }

    public bool IsPressOneEnabled
    {
        get { return m_bPressOne; }
        set { m_bPressOne = value; }
    }

    public UserPhonesItem LabelType
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public PhoneNumberType NumberType
    {
        get { return m_numbertype; }
    }

    public override string PhoneNumber
    {
        get { return base.PhoneNumber; }
        set
        {
            base.PhoneNumber = value;

            // Classifies the number again on every assignment, which can also clear
            // IsPressOneEnabled.
            SetNumberType();
        }
    }
 }
}
