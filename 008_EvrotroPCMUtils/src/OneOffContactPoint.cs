/*
 * Holds a single contact point built only from a type and an address, with no owning contact item.
 * The constructor derives a label from the type, and sets search feature flags only when the
 * address parses as a phone number. Name is always empty and FieldPriority is always
 * uiLabelPreference_SIZE. PhoneContactPoint picks the type itself by checking whether the string
 * is an extension.
 */
using System;
using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    public class OneOffContactPoint : IContactPoint, ICloneable
    {
        /// <summary>
        /// The type test runs first, so the parser is called only for external or internal phone
        /// types; PDLNumber and non-phone types always give false.
        /// </summary>
        private static bool IsPhoneNumber(ContactPointType eType, string sAddr) 
        {
            return ((eType == ContactPointType.ExternalPhoneNumber ||
                    eType == ContactPointType.InternalPhoneNumber) &&
                    EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.ParsePhoneNumber(sAddr, false) != null);
        }

        public OneOffContactPoint(ContactPointType eType, string sAddr)
        {
            m_strAddress = sAddr;
            m_eType = eType;
            // Email and Sip share the OTHER label, external numbers get WORKEXT, and internal and
            // PDL numbers get MOBILE; any other type leaves m_strLabel null.
            switch (m_eType)
            {
                case ContactPointType.Email:
                case ContactPointType.Sip:
                    m_strLabel = EnumFormatter.Format(FieldPriorityEnum.uiLabelPreference_OTHER);
                    break;

                case ContactPointType.ExternalPhoneNumber:
                    m_strLabel = EnumFormatter.Format(FieldPriorityEnum.uiLabelPreference_WORKEXT);
                    break;

                case ContactPointType.InternalPhoneNumber:
                case ContactPointType.PDLNumber:
                    m_strLabel = EnumFormatter.Format(FieldPriorityEnum.uiLabelPreference_MOBILE);
                    break;
            }

            // When the address does not parse, or the type is PDLNumber, m_eFeatures keeps its
            // default of no flags.
            if (IsPhoneNumber(eType, sAddr))
            {
                switch (m_eType)
                {
                    case ContactPointType.ExternalPhoneNumber:
                        m_eFeatures = FlagsFindFeatures.eFindFeature_AnyNumber |
                            FlagsFindFeatures.eFindFeature_DirectoryVisible |
                            FlagsFindFeatures.eFindFeature_OneOff;                            
                        break;

                    case ContactPointType.InternalPhoneNumber:
                        // Internal numbers carry the same three flags as external ones, plus the
                        // local and 4-digit extension flags.
                        m_eFeatures = FlagsFindFeatures.eFindFeature_AnyNumber |
                            FlagsFindFeatures.eFindFeature_DirectoryVisible |
                            FlagsFindFeatures.eFindFeature_OneOff  |
                            FlagsFindFeatures.eFindFeature_LocalExtensions |
                            FlagsFindFeatures.eFindFeature_4DigitExtensions; 
                        break;
                }
            }
        }

        #region IContactPoint Members

        public ContactPointType ContactPointType
        {
            get { return this.m_eType; }
        }

        public string Address
        {
            get { return this.m_strAddress; }
        }

        public string Name
        {
            get { return ""; }
        }

        public string Label
        {
            get { return this.m_strLabel; }
        }

        public FieldPriorityEnum FieldPriority
        {
            // The priority is fixed and does not follow the label chosen in the constructor.
            get { return FieldPriorityEnum.uiLabelPreference_SIZE; }
        }

        public FlagsFindFeatures Features
        {
            get { return m_eFeatures; }
        }


        #endregion
        #region ICloneable Members

        public object Clone()
        {
            // Rebuilds the point from its type and address, so the constructor derives the label
            // and features again instead of copying them.
            return new OneOffContactPoint(m_eType, m_strAddress);
        }

        #endregion

        private string m_strAddress;
        private ContactPointType m_eType;
        private string m_strLabel;
        private FlagsFindFeatures m_eFeatures;
    }

    public class PhoneContactPoint : OneOffContactPoint
    {
        private static ContactPointType ContactTypeForString(string s)
        {
            if (EvroTro.PCM.Interop.PhoneNumbers.PhoneNumberObject.IsExtensionPhoneNumber(s))
                return ContactPointType.InternalPhoneNumber;
            else
                return ContactPointType.ExternalPhoneNumber;
        }
        /// <summary>
        /// ContactTypeForString runs before the base constructor, so the label and features follow
        /// from the chosen internal or external type.
        /// </summary>
        public PhoneContactPoint(string s) : base(ContactTypeForString(s), s)
        {
        }
    }
}
