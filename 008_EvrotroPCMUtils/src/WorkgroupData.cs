/*
 * An immutable description of one workgroup: extension, name, mailbox flag and member agent IDs.
 * The exception is ID, which starts at -1 and is set after construction. Agents returns the stored
 * array reference, so its elements are shared with callers.
 */
using System;

namespace EvroTro.PCM.Utils
{
	public class WorkgroupData
	{
		public WorkgroupData(string sExt,
							 string sName,
							 bool bHasMailbox,
							 int[] asAgents)
		{
			this.m_strExt = sExt;
			this.m_strName = sName;
			this.m_bHasMailbox = bHasMailbox;
			this.m_aStrsAgents = asAgents;
		}

		public string Extension
		{
			get { return m_strExt; }
		}

		public string Name
		{
			get { return m_strName; }
		}

		public bool HasMailbox
		{
			get { return m_bHasMailbox; }
		}

		public int[] Agents
		{
			get { return m_aStrsAgents; }
		}

		public int ID
		{
			get { return this.m_nId; }
			set { this.m_nId = value; }	
		}

		public bool Private
		{
			get { return String.IsNullOrEmpty(this.m_strExt); }
		}


		private int m_nId = -1;
		private string m_strExt;
		private string m_strName;
		private bool m_bHasMailbox;
		private int[] m_aStrsAgents;
	}
}
