/*
 * Stores a call's GUID together with one display string that combines the caller's name and
 * number.
 */
using System;

namespace EvroTro.PCM.Utils
{
    public class CallSummary
    {

        public CallSummary(string strGUID, string strName, string strNumber)
        {
            m_strGUID = strGUID;

            // The name is trimmed and joined as "name - number", while a blank name such as "  "
            // leaves just the number. A null name throws on Trim.
            m_strNameAndNumber = strName.Trim();
            if (!String.IsNullOrEmpty(m_strNameAndNumber))
            {
                m_strNameAndNumber = m_strNameAndNumber + " - " + strNumber;
            }
            else
            {
                m_strNameAndNumber = strNumber;
            }
        }

        private string m_strGUID = "";

        public string GUID
        {
            get { return m_strGUID; }
        }

        private string m_strNameAndNumber = "";

        public string ConnectionName
        {
            get { return m_strNameAndNumber; }
        }
    }
}
