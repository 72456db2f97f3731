/*
 * Builds a buddy record for a workgroup agent from a name, id, extension and SIP URL. The record
 * is linked to an agent-sourced contact keyed by the extension, and a settable agent state with a
 * formatted text form is added on top of the inherited buddy data.
 */
using System;

// managed interfaces

using EvroTro.CAS.Definitions;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// AgentBuddyData is the BuddyData of a workgroup agent and
    /// also keeps the agent state.
    /// </summary>
    public class AgentBuddyData : BuddyData
    {
        public AgentBuddyData(string strName,
                             int nId,
                             string strExt,
                             string strSipUrl)
        {
            SetName(strName);
            m_sPhoneNumber = strExt;
            m_nBuddyID = nId;
            m_sSipUrl = strSipUrl;

            System.Text.StringBuilder bdr = new System.Text.StringBuilder();
            bdr.Append(m_sPhoneNumber);
            m_oContactLink = new ContactLink(bdr.ToString(), ContactSource.Agent, "Agent");

            // An agent with no extension is flagged private; the contact link above is still built
            // from that value.
            if (String.IsNullOrEmpty(strExt))
            {
                m_bPrivate = true;
            }

            // Runs last so that the extension and SIP contact points are derived from the number
            // and URL assigned above.
            GenerateSipAndExtContactPoints();
        }

        private WGAgentState m_eAgentState = WGAgentState.Unknown;
        public WGAgentState WGAgentState
        {
            get { return m_eAgentState; }
            set { m_eAgentState = value; }
        }

        public string WGAgentStateString
        {
            get { return EnumFormatter.Format(WGAgentState); }
        }
    }
}
