/*
 * Carries the result of one contact search: a search token, a request id, row data as a JSON
 * string and contacts keyed by id, all fixed by the constructor and exposed read-only.
 */
using System;
using System.Collections.Generic;
using EvroTro.PCM.Utils;

namespace EvroTro.PCM.Contacts
{
    /// <summary>
    ///  Encapsulates The result set from an internal search.
    /// </summary>
    public class ContactSearchResult
    {
        private int m_nSearchToken;
        private int m_nRequestId;

        private Dictionary<string, ContactItem> m_oContactById = new Dictionary<string, ContactItem>();
        private string m_strRowJsonData = String.Empty;

        public ContactSearchResult(int nSearchToken, string strRowJsonData,
                                    Dictionary<string, ContactItem> oContactById, int nReqId)
        {
            // Keeps the caller's dictionary itself, not a copy, so the initializer's empty one is
            // discarded and later changes on either side show through ContactsById.
            m_oContactById = oContactById;
            m_nSearchToken = nSearchToken;
            m_strRowJsonData = strRowJsonData;
            m_nRequestId = nReqId;
        }

        public int SearchToken
        {
            get { return m_nSearchToken; }
        }

        public int RequestId
        {
            get { return m_nRequestId; }
        }

        public Dictionary<string, ContactItem> ContactsById
        {
            get { return m_oContactById; }
        }

        public string GetRowData()
        {
            return m_strRowJsonData;
        }
    }
}
