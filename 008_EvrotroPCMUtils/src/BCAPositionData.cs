/*
 * Holds one position entry with its item ID, display name, extension, position number, allowed
 * actions and current call, and presents it as a contact point whose address is the extension.
 * Only Actions and Call can change after construction. Clone builds a new instance from the
 * current six values through the constructor, so later changes to the clone's Actions or Call do
 * not reach the original.
 */
using System;

namespace EvroTro.PCM.Utils
{
	public class BCAPositionData : IContactPoint, System.ICloneable 
	{
        public BCAPositionData(int nItemID, string sName, string sExtension, 
					            int nPosition, EvroTro.CAS.Definitions.BCAActions eActions, CallData call)
		{
            m_nItemID = nItemID;
            m_strName = sName;
            m_strExtension = sExtension;
            m_nPosition = nPosition;
            m_eActions = eActions;
            m_call = call;
        }

        public int ItemID
        {
            get { return m_nItemID; }
        }

        public string Extension
        {
            get { return m_strExtension; }
        }

        /// <summary>
        /// Joins extension and position with a colon, so extension "201" at position 3 gives
        /// "201:3"; string.Concat treats a null extension as empty, which gives ":3".
        /// </summary>
        public string ExtAndPosition
        {
			get 
			{
				return string.Concat( m_strExtension, ":", m_nPosition );
			}
        }

        public int Position
        {
            get { return m_nPosition; }
        }		

        public CallData Call
        {
            get { return m_call; }
            set { m_call = value; }
        }

        public EvroTro.CAS.Definitions.BCAActions Actions
        {
            get { return m_eActions; }
            set { m_eActions = value; }
        }

        /// <summary>
        /// Reads the start tick from the attached call, and reports 0 while no call is attached.
        /// </summary>
        public int TickStart 
        { 
            get
            {
                if( null != m_call )
                {
                    return m_call.TickStart;
                }

                return 0;
            }
        }

        #region IContactPoint Members

        /// <summary>
        /// As a contact point this entry reports a fixed internal phone number type, a fixed
        /// localized label, constant field priority and no find features; only Address and Name
        /// vary per instance.
        /// </summary>
        public ContactPointType ContactPointType
        {
            get { return EvroTro.PCM.Utils.ContactPointType.InternalPhoneNumber; }
        }

        public string Address
        {
            get 
			{				
				return m_strExtension;
			}
        }

        public string Name
        {
            get { return m_strName; }
        }

        public string Label
        {
            get { return EvroTro.PCM.Utils.Properties.LocalizableStrings.LabelBCA; }
        }

        public EvroTro.CAS.Definitions.FieldPriorityEnum FieldPriority
        {
            get { return EvroTro.CAS.Definitions.FieldPriorityEnum.FieldPriorityByConstant; }
        }

        public EvroTro.CAS.Definitions.FlagsFindFeatures Features
        {
            get { return EvroTro.CAS.Definitions.FlagsFindFeatures.None; }
        }

        #endregion

        public object Clone()
        {
            BCAPositionData bcaCloned = new BCAPositionData(this.m_nItemID, this.Name, this.m_strExtension, this.m_nPosition, 
                                                                this.m_eActions, this.Call);

            return bcaCloned;
        }
        
        private string m_strName;
        private string m_strExtension;
        private int m_nItemID;
		private int m_nPosition;
                
        private CallData m_call;
        private EvroTro.CAS.Definitions.BCAActions m_eActions;
	}
}
