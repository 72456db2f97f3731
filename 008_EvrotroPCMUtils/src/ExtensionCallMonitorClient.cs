/*
 * Pairs one call-change handler with the set of extensions it watches, reduced to their AsBasic
 * forms. The constructor fills the list once, and callers query it through MonitorsExtension and
 * the count and list properties.
 */
using System;
using System.Collections.Generic;
using EvroTro.PCM.Interop.PhoneNumbers;

namespace EvroTro.PCM.Utils
{
	public class ExtensionCallMonitorClient : Object
	{
		public ExtensionCallMonitorClient( IEnumerable<string> listXMons, CallChangedEventHandler callChangeEvtHandler )
		{
			m_callChangedEvtHandler = callChangeEvtHandler;
            PopulateList(listXMons);
		}

        /// <summary>
        /// Passing each extension through AsBasic and keying a SortedDictionary drops empty results
        /// and duplicates and leaves the list in sorted order.
        /// </summary>
        private void PopulateList( IEnumerable<string> list )
        {
            m_listXMons.Clear();

            SortedDictionary<string, string> dict = new SortedDictionary<string, string>();
            foreach ( string sExt in list )
            {
                string basic = PhoneNumberObject.AsBasic( sExt );
                if ( !string.IsNullOrEmpty( basic ) )
                {
                    dict[ basic ] = basic;
                }
            }
            m_listXMons.AddRange( dict.Keys );
        }

        public int ListXMonCount
		{
			get
			{
                return m_listXMons.Count;
			}
		}

        public List< string > ListXMons
		{
			get
			{
                return m_listXMons;
			}
		}

		/// <summary>
		/// The list holds only AsBasic forms, so a raw extension matches only if it is already in
		/// that form.
		/// </summary>
		public bool MonitorsExtension( string sExt )
		{
            return m_listXMons.Contains( sExt );
		}

		public CallChangedEventHandler EventHandler
		{
			get
			{
				return m_callChangedEvtHandler;
 			}
		}

		private CallChangedEventHandler	m_callChangedEvtHandler;
        private List<string>            m_listXMons = new List< string >( );
	}
}
