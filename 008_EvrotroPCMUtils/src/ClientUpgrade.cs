using System;
using EvroTro.CAS.Api;

using Jayrock.Json;

namespace EvroTro.PCM.Utils
{
	/** \brief An Attendant software upgrade; from Upgrade API result. @ingroup PCMUtils */
	public class ClientUpgrade
	{
        /// The different states of client upgrade status
        public enum Requirement
        {
            UnknownClientType	    = -2,   
			BadClientVersion		= -1,   
			None					=  0,   
			UpgradeAvailable		=  1,   
			UpgradeRecommended		=  2,   
			UpgradeRequired			=  3,   
			UpgradeRequiredAdmin	=  4,   
			UpgradeBlockedAdmin    =  5   
        }

		/** The current upgrade requirement status for this client. */
		private Requirement m_eReq;

		/** The new location of the clent software, if any. */
		private string      m_sUpgradeURL = string.Empty;

		/** Default construction. */
        public ClientUpgrade()
        {

        }

		/** Construct and populate from the API's JSON result. */
		public ClientUpgrade( JsonObject jo )
		{
			if( jo != null ) {
                m_eReq			= (Requirement)
					               JsonUtilities.JInt( jo, "upgrade-requirement" );
				m_sUpgradeURL	= JsonUtilities.JString( jo, "upgrade-location" );
			}
		}

		/** Status - Requirement */
		public Requirement UpgradeRequirement
		{
			get { return m_eReq; }
		}

		/** Status - Recommended or Required */
		public bool UpdateAvailable
		{
			get
			{
				switch( m_eReq ) {
					case Requirement.UpgradeAvailable :
					case Requirement.UpgradeRecommended :
					case Requirement.UpgradeRequired :
						return m_sUpgradeURL != null && !string.Empty.Equals( m_sUpgradeURL );
				}
				return false;
			}
		}

        /** Status - Full update is permitted by the server. */
        public Boolean UpdatePermitted
        {
            get 
            {
                switch (m_eReq)
                {
                    case Requirement.None :
                    case Requirement.UpgradeAvailable:
                    case Requirement.UpgradeRecommended:
                    case Requirement.UpgradeRequired:
                        return true;
                }
                return false;
            }
        }

		/** Status - new update location, if any.*/
		public string UpgradeURL
		{
			get { return m_sUpgradeURL; }
		}
	}
}
