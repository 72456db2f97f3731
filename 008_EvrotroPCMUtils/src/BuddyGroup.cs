using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
	///-------------------------------------------------------------------------
	/// <summary>
	/// Represents a group of XMons for a given buddy group ID.
	/// </summary>
	///-------------------------------------------------------------------------
	public class BuddyGroup
	{
		///---------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the BuddyGroup class.
		/// </summary>
		///
		/// <param name="nGroupID">The group ID.</param>
		/// <param name="strName">The display name of the group</param>
		/// <param name="aMemberIDs">The list of Buddy IDs representing the
		/// members of this buddy group.</param>
		///---------------------------------------------------------------------
		public BuddyGroup( int nGroupID, string strName, IEnumerable<int> aMemberIDs )
		{
			m_nGroupID = nGroupID;
			m_strName = strName;
			if ( aMemberIDs != null )
				m_listMemberIDs.AddRange( aMemberIDs );
		}


		///---------------------------------------------------------------------
		/// <summary>
		/// Adds the given member ID to this group.
		/// </summary>
		///
		/// <param name="nID">The member ID to add.</param>
		///
		/// <returns>True = member not already in group and has been added,
		/// false = member already belonged to group and was not added.</returns>
		///---------------------------------------------------------------------
		public bool AddMemberID( int nID )
		{
			if ( m_listMemberIDs.Contains( nID ) )
				return false;
			m_listMemberIDs.Add( nID );
			return true;
		}


		///---------------------------------------------------------------------
		/// <summary>
		/// Removes all occurrences of the given member ID from this group.
		/// </summary>
		///
		/// <param name="nID">The member ID to remove.</param>
		///
		/// <returns>True = at least one instance of the member ID has been
		/// removed, false = could not find member ID in this group.</returns>
		///---------------------------------------------------------------------
		public bool RemoveMemberID( int nID )
		{
			int nCountOriginal = m_listMemberIDs.Count;

			for ( int i = m_listMemberIDs.Count - 1; i >= 0; i-- )
			{
				if ( m_listMemberIDs[i] == nID )
				{
					m_listMemberIDs.RemoveAt( i );
				}
			}

			return ( nCountOriginal > m_listMemberIDs.Count );
		}


		///---------------------------------------------------------------------
		/// <summary>
		/// Indicates whether this group contains the given member ID.
		/// </summary>
		///
		/// <param name="nID">The member ID to check.</param>
		///
		/// <returns>True = group contains member ID, false = group does not
		/// contain member ID.</returns>
		///---------------------------------------------------------------------
		public bool ContainsMemberID( int nID )
		{
			return m_listMemberIDs.Contains( nID );
		}


		///---------------------------------------------------------------------
		/// <summary>
		/// The count of members in this group.
		/// </summary>
		///---------------------------------------------------------------------
		public int MemberCount
		{
			get { return m_listMemberIDs.Count; }
		}


		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the friendly name of this group.
		/// </summary>
		///---------------------------------------------------------------------
		public string Name
		{
			get { return m_strName; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Gets the ID of this group.
		/// </summary>
		///---------------------------------------------------------------------
		public int GroupID
		{
			get { return m_nGroupID; }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// Returns the friendly name of this group.
		/// </summary>
		///---------------------------------------------------------------------
		public override string ToString()
		{
			return m_strName;
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// An array of the member IDs for each XMon in this group.
		/// </summary>
		///---------------------------------------------------------------------
		public int[] MemberIDs
		{
			get { return m_listMemberIDs.ToArray(); }
		}

		///---------------------------------------------------------------------
		/// <summary>
		/// The group ID. 
		/// </summary>
		///---------------------------------------------------------------------
		private int						m_nGroupID;

		///---------------------------------------------------------------------
		/// <summary>
		/// The name of this group.
		/// </summary>
		///---------------------------------------------------------------------
		private string					m_strName;

		///---------------------------------------------------------------------
		/// <summary>
		/// A list of the group's member IDs..
		/// </summary>
		///---------------------------------------------------------------------
		private List<int>				m_listMemberIDs		= new List<int>( );
	}
}
