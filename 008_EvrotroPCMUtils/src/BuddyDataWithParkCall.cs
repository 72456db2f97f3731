/*
 * Extends buddy data with a request id and a list of parked-call summaries. Every contact argument
 * is passed straight to the BuddyData constructor.
 */
using System.Collections.Generic;


using EvroTro.CAS.Definitions;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Has no access modifier, so it is internal and only code in this assembly can create or use
    /// it.
    /// </summary>
    class BuddyDataWithParkCall : BuddyData
    {
        public BuddyDataWithParkCall(int nBuddyID,
                         string sFirstName,
                         string sLastName,
                         string sNumber,
                         string sSipUrl,
                         ContactLink oLink,
                         string sFieldNamePhone,
                         string strRemoved1,
                         BuddyFeatures eFeatures,
                         bool bOrphaned,
                         bool bPrivate) :
            base(nBuddyID, sFirstName, sLastName, sNumber, sSipUrl, oLink, sFieldNamePhone, strRemoved1, eFeatures, bOrphaned, bPrivate)
        {
        }


        private int m_nRequestId;
        public int requestID
        {
            get { return m_nRequestId; }
            set { m_nRequestId = value; }
        }

        /// <summary>
        /// The getter returns a fresh array and the setter copies the given array into a new list,
        /// so callers never hold the stored list. Setting null throws ArgumentNullException from
        /// the List constructor.
        /// </summary>
        private List<CallSummary> m_oParkedCall = new List<CallSummary>();
        public CallSummary[] ParkedCalls
        {
            get
            {
                return m_oParkedCall.ToArray();
            }
            set
            {
                m_oParkedCall = new List<CallSummary>(value);
            }
        }
    }
}
