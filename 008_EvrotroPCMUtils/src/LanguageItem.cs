using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Locale ID to Language Name mapping.
    /// Localizable strings are in Properties/LocalizableStrings.resx.
    /// </summary>
    public static class LocalizedLanguageNames
    {
        private static readonly char LANGUAGE_RECORD_DELIMITER = '~';
        private static readonly char LANGUAGE_FIELD_DELIMITER = ':';
        private static readonly Dictionary<int, string> sm_cnrLanguageName =
            new Dictionary<int, string>();

        static LocalizedLanguageNames()
        {
            foreach (string sLanguage in
                LocalizableStrings.LanguageNames.Split(LANGUAGE_RECORD_DELIMITER))
            {
                string[] vsPair = sLanguage.Split(LANGUAGE_FIELD_DELIMITER);
                if (vsPair.Length==2)
                {
                    try
                    {
                        int nLCID = Convert.ToInt32(vsPair[0]);
                        sm_cnrLanguageName[nLCID] = vsPair[1];
                    }
                    catch (Exception)
                    {
                        // Skip languages with bad LCIDs.
                    }
                }
            }
        }

        public static string LanguageName(int nLCID)
        {
            if (sm_cnrLanguageName.ContainsKey(nLCID))
            {
                return sm_cnrLanguageName[nLCID];
            }

            return string.Empty;
        }
    }

    /// \brief Language item helper class to link lang name, ID, and LCID (culture ID).
    public class LanguageItem
    {
        /// \brief Store the locale name of the language.
        /// \see #LangName
        private string	    m_strLangName = "";

        /// \brief EvroTro language ID - another element in extracting prompts for specific languages in CuInt.
        /// \see #LangID
        private int			m_nLangID;

        /// \brief System locale information for this language.
        /// Use this to get localized display strings.
        private int m_nLCID;

        /// \brief Default constructor.
        public LanguageItem() {}

        /// \brief Constructor.
        /// Initialize the language item with the language's name, ID, and culture locale information ID (LCID).
        /// \param[in] strLangName Name of the language.
        /// \param[in] nLangID ID of the language.
        /// \param[in] nLCID Culture locale information ID.
        public LanguageItem( string strLangName, int nLangID, int nLCID ) 
        {
            m_strLangName = LocalizedLanguageNames.LanguageName(nLCID);
            if (string.IsNullOrEmpty(m_strLangName))
            {
                m_strLangName = strLangName;
            }

            m_nLangID = nLangID;
            m_nLCID = nLCID;
        }

        /// \brief Get the language name.
        /// \return The name of this language item.
        public string LangName
        {
            get { return m_strLangName; }
        }

        /// \brief Get the language ID.
        /// \return The ID of this language item.
        public int LangID        
        {
            get { return m_nLangID; }
        }

        /// \brief Get the culture ID for this language.
        public int LCID { get { return m_nLCID; } }

        public CultureInfo CultureInfo
        {
            get
            {
                if (m_nLCID != 0)
                {
                    return new CultureInfo(m_nLCID);
                }

                return null;
            }
        }

        /// \brief Get the display name (which is the language name).
        /// \return A string of this language's name.
        public override string ToString()
        {
            return m_strLangName;
        }

        /// \brief Get the comparison result of two language items comparing the language ID values.
        /// - Returns -1 if x is less than y.
        /// - Returns 0 if x and y are equivalent.
        /// - Returns 1 if x is greater than y.
        /// \param[in] x Language item to compare.
        /// \param[in] y Language item to compare.
        /// \return Zero if x and y are equivalent.
        /// Less than zero if x is less than y.
        /// Greater than zero if x is greater than y.
        public static int CompareByLanguageID( LanguageItem x, LanguageItem y )
        {
            int nResult;
            if( x==null )
            {
                if( y==null )
                {
                    nResult = 0;
                }
                else
                {
                    nResult = -1;
                }
            }
            else if( y==null )
            {
                nResult = +1;
            }
            else
            {
                nResult = x.m_nLangID - y.m_nLangID;
                if( nResult < 0 )
                {
                    nResult = -1;
                }
                else if( nResult > 0 )
                {
                    nResult = +1;
                }
            }
            return nResult;
        }
    }
}
