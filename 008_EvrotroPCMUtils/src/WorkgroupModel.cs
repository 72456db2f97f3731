/*
 * Holds an in-memory model of workgroups, queues and agents, each kept in a dictionary keyed by
 * its integer ID and guarded by m_oSync. The bulk loaders parse a JSON array into a new dictionary
 * outside the lock and swap it in under the lock, so a reader sees either the old set or the new
 * one, never a mix. Single-item updaters then patch or replace entries under the lock. The list
 * properties return new lists, but the objects in them are the same instances that later updates
 * may change. The model also stores the current user's raw agent status and the overall action
 * flags.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json;
using EvroTro.CAS.Api;
using EvroTro.CAS.Definitions;
using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
	public class WorkgroupModel
	{
		/// <summary>
		/// The snapshot is copied while locked, so adding to or removing from the returned list
		/// never touches the model.
		/// </summary>
		public List<WorkgroupData> Workgroups
		{
			get
			{
				lock( m_oSync )
				{
					return new List<WorkgroupData>( m_dictWorkGroups.Values );
				}
			}
		}

		/// <summary>
		/// Skips workgroups with a null or empty extension. The filtering happens under the lock,
		/// so the result matches one consistent dictionary.
		/// </summary>
		public List<WorkgroupData> WorkgroupsNoPrivate
		{
			get
			{
				List<WorkgroupData> lstNoPrivate = new List<WorkgroupData>();

				lock( m_oSync )
				{
					foreach( WorkgroupData wgConfig in m_dictWorkGroups.Values )
					{
						if( wgConfig.Private )
							continue;

						lstNoPrivate.Add( wgConfig );
					}
				}

				return lstNoPrivate;
			}
		}

		public List<WGCCQueue> Queues
		{
			get
			{
				lock( m_oSync )
				{
					return new List<WGCCQueue>( m_dictQueues.Values );
				}
			}
		}
		/// <summary>
		/// Same filtering as WorkgroupsNoPrivate, applied to queues by their Private property.
		/// </summary>
		public List<WGCCQueue> QueuesNoPrivate
		{
			get
			{
				List<WGCCQueue> lstNoPrivate = new List<WGCCQueue>();

				lock( m_oSync )
				{
					foreach( WGCCQueue queueConfig in m_dictQueues.Values )
					{
						if( queueConfig.Private )
							continue;

						lstNoPrivate.Add( queueConfig );
					}
				} 
				
				return lstNoPrivate;
			}
		}

		/// <summary>
		/// Scans the agents for the first one whose extension equals the user's DN, using an
		/// ordinal string comparison. It returns -1 when none matches, including before any agents
		/// are loaded.
		/// </summary>
		public int SelfAgentID
		{
			get
			{
				lock( m_oSync )
				{
					foreach( int nID in m_dictAgent.Keys )
					{
						if( m_dictAgent[nID].Extension == UserConfig.Instance.UserDN)
						{
							return nID;
						}
					}
                    return -1;
				}
			}
		}

		public List<AgentBuddyData> Agents
		{
			get
			{
				lock( m_oSync )
				{
					return new List<AgentBuddyData>( m_dictAgent.Values );
				}
			}
		}

		/// <summary>
		/// Returns null for an unknown ID. A found queue is the live instance, so changes made
		/// through it bypass the lock.
		/// </summary>
		internal WGCCQueue GetQueue( int nQueueID )
		{
			lock( m_oSync )
			{
				WGCCQueue wgccQueue = null;
				m_dictQueues.TryGetValue( nQueueID, out wgccQueue );
				return wgccQueue;
			}
		}

		internal AgentBuddyData GetAgent( int nAgentID )
		{
			lock( m_oSync )
			{
				AgentBuddyData wgccAgent = null;
				m_dictAgent.TryGetValue( nAgentID, out wgccAgent );
				return wgccAgent;
			}
		}

		/// <summary>
		/// Linear scan using string.Equals, which is ordinal and case-sensitive. A null sExt
		/// matches nothing and gives false.
		/// </summary>
		internal bool IsAQueueExt( string sExt )
		{
			lock( m_oSync )
			{
				foreach( WGCCQueue queueTmp in m_dictQueues.Values )
				{
					if( queueTmp.Extension.Equals( sExt ) )
						return true;
				}	
			}

			return false;
		}

		/// <summary>
		/// True only when every bit in eCheck is set in the stored flags. For example, with stored
		/// A|B, checking A gives true and checking A|C gives false. An eCheck of zero always gives
		/// true.
		/// </summary>
		internal bool IsActionValid( FlagsCASWGCCActions eCheck )
		{
			lock( m_oSync )
			{
				return ( ( this.m_eActions & eCheck ) == eCheck );
			}
		}
		
		/// <summary>
		/// The order of the checks matters. A status with both the wrap-up bit and all the
		/// LoggedInAll bits maps to WrapUp. LoggedInAll requires all of its bits, so a partial
		/// login maps to LoggedOut. This is a pure conversion, so it needs no lock.
		/// </summary>
		private WGAgentState ConvertAgentStatus( WGCCAgentStatus eCASStatus )
		{
			if( ( eCASStatus & WGCCAgentStatus.InWrapUp ) == WGCCAgentStatus.InWrapUp )
				return WGAgentState.WrapUp;
			else if( ( eCASStatus & WGCCAgentStatus.LoggedInAll ) == WGCCAgentStatus.LoggedInAll )
				return WGAgentState.LoggedIn;
			else
				return WGAgentState.LoggedOut;
		}

		/// <summary>
		/// Derived from the user's raw status on each read, not from any agent entry.
		/// </summary>
		internal WGAgentState WGAgentState
		{
			get
			{
				lock( m_oSync )
				{
					return this.ConvertAgentStatus( this.m_eLoginStatus );
				}
			}
		}

		internal FlagsCASWGCCActions Actions
		{
			get
			{
				lock( m_oSync )
				{
					return m_eActions;
				}
			}
			set
			{
				lock( m_oSync )
				{
					m_eActions = value;
				}
			}
		}

		/// <summary>
		/// The raw status of the current user. UpdateWGCCAgents and UpdateSingleAgentConfig write
		/// it when an agent's extension equals the user's DN.
		/// </summary>
		internal WGCCAgentStatus AgentStatus
		{
			get
			{
				lock( m_oSync )
				{
					return m_eLoginStatus;
				}
			}

			set
			{
				lock( m_oSync )
				{
					m_eLoginStatus = value;
				}
			}
		}

		/// <summary>
		/// Rebuilds the whole workgroup set, so groups missing from the array disappear. Each
		/// group's member IDs are deduplicated in first-seen order, so [5,7,5] becomes [5,7]. A
		/// duplicate group-id makes Dictionary.Add throw before the swap, which leaves the old set
		/// in place.
		/// </summary>
		internal void UpdateWGCCGroups( JsonArray joWArray )
		{
			Dictionary<int, WorkgroupData> dictWGs = new Dictionary<int, WorkgroupData>();

			JsonDictionary jdWGs = new JsonDictionary( joWArray );
			foreach( JsonDictionaryItem jdiWG in jdWGs )
			{
				List<int> aMembers = new List<int>();
				JsonDictionary jdWMembers = new JsonDictionary( jdiWG.GetArray( "agent-membership" ) );
				foreach( JsonDictionaryItem jdiWMember in jdWMembers )
				{
					int nID = jdiWMember.GetInt( "agent-id" );
					if( aMembers.IndexOf( nID ) < 0 )
					{
						aMembers.Add( nID );
					}
				}

				WorkgroupData wg = new WorkgroupData( jdiWG.GetString( "group-ext" ),
														   jdiWG.GetString( "name" ),
														   jdiWG.GetBool( "has-mailbox" ),
														   aMembers.ToArray() );
				// The constructor has no ID parameter, so the ID must be assigned before the entry
				// is keyed by wg.ID.
				wg.ID = jdiWG.GetInt( "group-id" );
				dictWGs.Add( wg.ID, wg );
			}

			lock( m_oSync )
			{
                m_dictWorkGroups = dictWGs;
			}
		}

		/// <summary>
		/// Inserts or replaces one group keyed by group-id, parsing inside the lock. It returns
		/// true for any non-null object, whether or not the group already existed.
		/// </summary>
		internal bool UpdateSingleWorkGroup( JsonObject jo )
		{
			if( null != jo )
			{
				lock( m_oSync )
				{
					int nID = JsonUtilities.JInt( jo, "group-id" );
					List<int> aMembers = new List<int>();
					JsonDictionary jdWMembers =
								new JsonDictionary( (JsonArray)jo[ "agent-membership" ] );
					foreach( JsonDictionaryItem jdiWMember in jdWMembers )
					{
						int nMemberID = jdiWMember.GetInt( "agent-id" );
						if( aMembers.IndexOf( nMemberID ) < 0 )
						{
							aMembers.Add( nMemberID );
						}
					}

					int nActions = JsonUtilities.JInt( jo, "actions" );

					// Since this is Single Workgroup, it may not have the member info
					// in which case go ahead and use the old member info
					WorkgroupData wgOld = null;
					// A new group that arrives with no members keeps an empty array. An existing
					// group keeps its old members only when the update lists none.
					if( m_dictWorkGroups.TryGetValue( nID, out wgOld ) && aMembers.Count == 0 )
					{
						aMembers = new List<int>( wgOld.Agents );
					}

					// The entry is removed first so that the Add below does not throw for an
					// existing key.
					m_dictWorkGroups.Remove( nID );

					WorkgroupData wg = null;
					wg = new WorkgroupData( JsonUtilities.JString( jo, "group-ext" ),
									   JsonUtilities.JString( jo, "name" ),
									   JsonUtilities.JBool( jo, "has-mailbox" ),
									   aMembers.ToArray() );
					wg.ID = JsonUtilities.JInt( jo, "group-id" );
					m_dictWorkGroups.Add( nID, wg );

					ShoreTrace.TraceLn( ShoreTrace.Flags.BuddyUpdates, 
						"WorkGroup Update for " + nID.ToString() + "-" + wg.Name + "-" + wg.Extension );
					return true;

				}
			}

			return false; // Nothing we care about
		}

		/// <summary>
		/// Timestamps are converted relative to the event timestamp lTSEvent, and the chm and
		/// actions integers are cast straight to enums. The queue set is replaced as a whole, and a
		/// duplicate queue-id throws before the swap.
		/// </summary>
		internal void UpdateWGCCQueues( JsonArray ja, long lTSEvent )
		{
			Dictionary<int, WGCCQueue> dictQ = new Dictionary<int, WGCCQueue>();
			JsonDictionary jdQueues = new JsonDictionary( ja );
			foreach( JsonDictionaryItem jdiQ in jdQueues )
			{
				WGCCQueue q = new WGCCQueue( jdiQ.GetInt( "queue-id" ),
											 jdiQ.GetString( "queue-ext" ),
											 jdiQ.GetString( "name" ),
											 jdiQ.GetInt( "warning-threshold-calls-in-queue" ),
											 jdiQ.GetInt( "warning-threshold-wait-time" ),
											 jdiQ.GetInt( "queued-call-count" ),
											 PCMUtilities.RelativeCASTimestampToDateTime(jdiQ.GetLong( "timestamp-longest-queued" ), lTSEvent ),
											 PCMUtilities.RelativeCASTimestampToDateTime(jdiQ.GetLong( "timestamp-oldest-call" ), lTSEvent ),
											 ( WorkgroupCHM ) jdiQ.GetInt( "chm" ),
											 ( FlagsCASWGCCActions ) jdiQ.GetInt( "actions" )
											);
				dictQ.Add( q.ID, q );
			}

			lock( m_oSync )
			{
				this.m_dictQueues = dictQ;
			}
		}

		/// <summary>
		/// Replaces the whole agent set. The display name joins first-name and last-name with a
		/// space, so "Ann" and "Lee" become "Ann Lee". call-start is converted to a DateTime
		/// relative to lTSEvent and then to ticks.
		/// </summary>
		internal void UpdateWGCCAgents( JsonArray ja, long lTSEvent )
		{
			Dictionary<int, AgentBuddyData> dictA = new Dictionary<int, AgentBuddyData>();
			JsonDictionary jdAgts = new JsonDictionary( ja );
			foreach( JsonDictionaryItem jdiA in jdAgts )
			{
				int nID = jdiA.GetInt( "agent-id" );
				string sExt = jdiA.GetString( "agent-ext" );

				AgentBuddyData agbd = new AgentBuddyData(
																	jdiA.GetString( "first-name" ) + " " + jdiA.GetString( "last-name" ),
																	nID, sExt, jdiA.GetString( "im-address" ) );
				
				agbd.CallHandlingMode = ( CallHandlingMode ) jdiA.GetInt( "chm" );
				agbd.CallHandlingDescriptor = jdiA.GetString( "chd" );
				agbd.CallHandlingNote = jdiA.GetString( "chn" );
				agbd.TickStart = PCMUtilities.DateTimeToTick(PCMUtilities.RelativeCASTimestampToDateTime(jdiA.GetLong( "call-start" ), lTSEvent ));
				agbd.TotalCalls = jdiA.GetInt( "num-calls" );
				agbd.ConnectedName = jdiA.GetString( "call-connected-name" );
				agbd.ConnectedNumber = jdiA.GetString( "call-connected-number" );
				agbd.CallState = ( CallState ) jdiA.GetInt( "call-state" );
				agbd.Features = ( BuddyData.BuddyFeatures ) jdiA.GetInt( "feature-avail" );
				agbd.ExtensionPresenceState = ( CASPresence ) jdiA.GetInt( "tel-presence" );

				// Each agent stores only the three-state value. The raw status is kept separately,
				// and only for the current user.
				agbd.WGAgentState = ConvertAgentStatus( ( WGCCAgentStatus ) jdiA.GetInt( "status" ) );

				dictA.Add( nID, agbd );
				// The user's status goes through the AgentStatus property, which takes the lock
				// itself. It is stored as soon as the item is parsed, before the agent dictionary
				// swap below.
				if( UserConfig.Instance.UserDN == sExt )
				{
					this.AgentStatus = ( WGCCAgentStatus ) jdiA.GetInt( "status" );
				}
			}

			lock( m_oSync )
			{
				this.m_dictAgent = dictA;
			}
		}

		/// <summary>
		/// Handles only agents already in the model and returns false for a null object or an
		/// unknown ID. It builds a new object in which name, extension and IM address always come
		/// from jo. Every other field comes from jo when the key is present and from the old object
		/// otherwise.
		/// </summary>
		internal bool UpdateSingleAgentConfig( JsonObject jo, long lTSEvent )
		{
			if( null != jo )
			{
				lock( m_oSync )
				{
					int nID = JsonUtilities.JInt( jo, "agent-id" );
					AgentBuddyData oAgent = null;
					if( this.m_dictAgent.TryGetValue( nID, out oAgent ) )
					{
						ShoreTrace.TraceLn( ShoreTrace.Flags.BuddyUpdates, 
							"Agent Update for " + nID.ToString() + "-" + oAgent.Name );
						string sExt = JsonUtilities.JString(jo, "agent-ext");

						AgentBuddyData agbd
							= new AgentBuddyData(
									JsonUtilities.JString(jo, "first-name") + " " 
									+ JsonUtilities.JString(jo, "last-name"),
									nID, sExt,
									JsonUtilities.JString(jo, "im-address"));

						if( jo.Contains( "chm" ) )
						{
							agbd.CallHandlingMode = ( CallHandlingMode ) JsonUtilities.JInt( jo, "chm" );
						}
						else
						{
							agbd.CallHandlingMode = oAgent.CallHandlingMode;
						}

						if( jo.Contains( "chd" ) )
						{
							agbd.CallHandlingDescriptor = JsonUtilities.JString( jo, "chd" );
						}
						else
						{
							agbd.CallHandlingDescriptor = oAgent.CallHandlingDescriptor;
						}

						if( jo.Contains( "chn" ) )
						{
							agbd.CallHandlingNote = JsonUtilities.JString( jo, "chn" );
						}
						else
						{
							agbd.CallHandlingNote = oAgent.CallHandlingNote;
						}

						if( jo.Contains( "call-start" ) )
						{
							// Here the raw call-start value is converted with Convert.ToInt64
							// rather than JsonUtilities.
							agbd.TickStart = (PCMUtilities.DateTimeToTick(PCMUtilities.RelativeCASTimestampToDateTime(Convert.ToInt64(jo["call-start"]), lTSEvent)));
						}
						else
						{
							agbd.TickStart = oAgent.TickStart;
						}
						if( jo.Contains( "num-calls" ) )
						{
							agbd.TotalCalls = JsonUtilities.JInt( jo, "num-calls" );
						}
						else
						{
							agbd.TotalCalls = oAgent.TotalCalls;
						}

						if( jo.Contains( "call-connected-name" ) )
						{
							agbd.ConnectedName = JsonUtilities.JString( jo, "call-connected-name" );
						}
						else
						{
							agbd.ConnectedName = oAgent.ConnectedName;
						}
						if( jo.Contains( "call-connected-number" ) )
						{
							agbd.ConnectedNumber = JsonUtilities.JString( jo, "call-connected-number" );
						}
						else
						{
							agbd.ConnectedNumber = oAgent.ConnectedNumber;
						}

						if( jo.Contains( "call-state" ) )
						{
							agbd.CallState = ( CallState ) JsonUtilities.JInt( jo, "call-state" );
						}
						else
						{
							agbd.CallState = oAgent.CallState;
						}

						if( jo.Contains( "feature-avail" ) )
						{
							agbd.Features = ( BuddyData.BuddyFeatures ) JsonUtilities.JInt( jo, "feature-avail" );
						}
						else
						{
							agbd.Features = oAgent.Features;
						}

						if( jo.Contains( "tel-presence" ) )
						{
							agbd.ExtensionPresenceState = ( CASPresence ) JsonUtilities.JInt( jo, "tel-presence" );
						}
						else
						{
							agbd.ExtensionPresenceState = oAgent.ExtensionPresenceState;
						}

						if( jo.Contains( "status" ) )
						{
							agbd.WGAgentState = this.ConvertAgentStatus( ( WGCCAgentStatus ) JsonUtilities.JInt( jo, "status" ) );
						}
						else
						{
							agbd.WGAgentState = oAgent.WGAgentState;
						}

						// Replaces the entry with the new object. References obtained earlier
						// through GetAgent or Agents still point to the old object and won't see
						// this update.
						this.m_dictAgent[ nID ] = agbd;

						// The user's raw status changes only when this agent is the user and the
						// update carries a status key.
						if( UserConfig.Instance.UserDN == sExt && jo.Contains( "status" ) )
						{
							int nStatus = JsonUtilities.JInt( jo, "status" );
							
							WGCCAgentStatus newStatus = ( WGCCAgentStatus ) nStatus;
							AgentStatus = ( WGCCAgentStatus ) nStatus;
							AgentStatus = newStatus;
						}

						return true;
					}

				}
			}

			return false; // Nothing we care about
		}

		/// <summary>
		/// Unlike the config update, this one mutates the existing object in place, so every holder
		/// of that object sees the change. Only the keys present are applied. Status, name and
		/// extension are never touched here.
		/// </summary>
		internal bool UpdateSingleAgentPresence( JsonObject jo, long lTSEvent )
		{
			if( null != jo )
			{
				lock( m_oSync )
				{
					AgentBuddyData updatingAgent = null;
					int nAgentID = JsonUtilities.JInt( jo, "agent-id" );
					if( this.m_dictAgent.TryGetValue( nAgentID, out updatingAgent ) )
					{
						ShoreTrace.TraceLn( ShoreTrace.Flags.BuddyUpdates, 
							"Agent Presence Update for " + nAgentID.ToString() + "-" + updatingAgent.Name );

						if( jo.Contains( "tel-presence" ) )
						{
							updatingAgent.ExtensionPresenceState = ( CASPresence ) JsonUtilities.JInt( jo, "tel-presence" );
						}
						if( jo.Contains( "chm" ) )
						{
							updatingAgent.CallHandlingMode = ( CallHandlingMode ) JsonUtilities.JInt( jo, "chm" );
						}
						if( jo.Contains( "chn" ) )
						{
							updatingAgent.CallHandlingNote = JsonUtilities.JString( jo, "chn" );
						}
						if( jo.Contains( "chd" ) )
						{
							updatingAgent.CallHandlingDescriptor = JsonUtilities.JString( jo, "chd" );
						}
						if( jo.Contains( "num-calls" ) )
						{
							updatingAgent.TotalCalls = JsonUtilities.JInt( jo, "num-calls" );
						}
						if( jo.Contains( "call-connected-name" ) )
						{
							updatingAgent.ConnectedName = JsonUtilities.JString( jo, "call-connected-name" );
						}
						if( jo.Contains( "call-connected-number" ) )
						{
							updatingAgent.ConnectedNumber = JsonUtilities.JString( jo, "call-connected-number" );
						}
						if( jo.Contains( "call-state" ) )
						{
							updatingAgent.CallState = ( EvroTro.CAS.Definitions.CallState ) JsonUtilities.JInt( jo, "call-state" );
						}
						if( jo.Contains( "call-start" ) )
						{
							updatingAgent.TickStart = PCMUtilities.DateTimeToTick(PCMUtilities.RelativeCASTimestampToDateTime(JsonUtilities.JLong(jo, "call-start"), lTSEvent ));
						}
						if( jo.Contains( "feature-avail" ) )
						{
							updatingAgent.Features = ( BuddyData.BuddyFeatures ) JsonUtilities.JInt( jo, "feature-avail" );
						}

						return true;
					}
				}
			}

			return false; // Nothing we care about
		}

		/// <summary>
		/// Overwrites all three statistics unconditionally, including setting times to null. It
		/// returns true whenever the queue exists, even if no value changed.
		/// </summary>
		internal bool UpdateQueueStats( int nQueueID, int nQueuedCallCount, DateTime? dtLongestQueuedCall, DateTime? dtOldestCallStart )
		{
			lock( this.m_oSync )
			{
				WGCCQueue wgccQueue = null;
				if( this.m_dictQueues.TryGetValue( nQueueID, out wgccQueue ) )
				{
					wgccQueue.QueuedCallCount = nQueuedCallCount;
					wgccQueue.LongestQueuedCallStart = dtLongestQueuedCall;
					wgccQueue.OldestCallStart = dtOldestCallStart;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The trace is written whenever the queue exists. True is returned only when the mode
		/// actually changed, so callers can skip redundant notifications.
		/// </summary>
		internal bool UpdateQueueCHM( int nQueueID, WorkgroupCHM eQueueCHM )
		{
			lock( this.m_oSync )
			{
				WGCCQueue wgccQueue = null;
				if( this.m_dictQueues.TryGetValue( nQueueID, out wgccQueue ) )
				{
					ShoreTrace.TraceLn( ShoreTrace.Flags.BuddyUpdates, 
						"Queue CHM update for " + nQueueID.ToString() + "-" + wgccQueue.Name + "=" + eQueueCHM.ToString() );
					if( wgccQueue.CHM != eQueueCHM )
					{
						wgccQueue.CHM = eQueueCHM;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true whenever the queue exists. Setting an empty extension here makes the queue
		/// private from then on.
		/// </summary>
		internal bool UpdateQueueConfig( int nQueueID, string sQueueExt, string sQueueName, int nThresholdCalls, int nThresholdWaitTime )
		{
			lock( this.m_oSync )
			{
				WGCCQueue wgccQueue = null;
				if( this.m_dictQueues.TryGetValue( nQueueID, out wgccQueue ) )
				{
					ShoreTrace.TraceLn( ShoreTrace.Flags.BuddyUpdates, 
						"Queue Config update for " + nQueueID.ToString() + "-" + wgccQueue.Name );
					wgccQueue.Extension = sQueueExt;
					wgccQueue.Name = sQueueName;
					wgccQueue.ThresholdCallsInQueue = nThresholdCalls;
					wgccQueue.ThresholdWaitTime = nThresholdWaitTime;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true only when the three-state value changes. For example, moving between two
		/// raw statuses that both map to LoggedIn returns false. The user's raw status field is not
		/// updated here.
		/// </summary>
		internal bool UpdateAgentStatus( int nAgtID, WGCCAgentStatus eCASStatus )
		{
			lock( this.m_oSync )
			{
				AgentBuddyData wgccAgent = null;
				if( this.m_dictAgent.TryGetValue( nAgtID, out wgccAgent ) )
				{
					WGAgentState newStatus = this.ConvertAgentStatus( eCASStatus );
					if( wgccAgent.WGAgentState != newStatus )
					{
						wgccAgent.WGAgentState = newStatus;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Counts private workgroups too, so it is true as soon as any group is loaded.
		/// </summary>
		internal bool IsWorkgroupMember
		{
			get
			{
				lock( m_oSync )
				{
					return ( this.m_dictWorkGroups.Count > 0 );
				}
			}
		}

		/// <summary>
		/// True as soon as one workgroup with a non-empty extension is found.
		/// </summary>
		internal bool IsWorkgroupMemberNoPrivate
		{
			get
			{
				lock( m_oSync )
				{
					foreach( WorkgroupData wd in this.m_dictWorkGroups.Values )
					{
						if( wd.Private )
							continue;

						return true;
					}
				}

				return false;
			}
		}
		
		/// <summary>
		/// Returns the name of the first match in dictionary enumeration order, or an empty string
		/// when no workgroup has that extension.
		/// </summary>
		internal string GetNameForWorkgroupExt( string sExt )
		{
			lock( m_oSync )
			{
				foreach( WorkgroupData wd in this.m_dictWorkGroups.Values )
				{
					if( wd.Extension.Equals( sExt ) )
					{
						return wd.Name;
					}
				}
			}


			return string.Empty;
		}

		internal bool IsMemberOfWorkgroupByExt( string sExt )
		{
			lock( m_oSync )
			{
				foreach( WorkgroupData wd in this.m_dictWorkGroups.Values )
				{
					if( wd.Extension.Equals( sExt ) )
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Same check as IsMemberOfWorkgroupByExt, except that private workgroups are skipped
		/// before their extension is compared.
		/// </summary>
		internal bool IsMemberOfWorkgroupByExtNoPrivate( string sExt )
		{
			lock( m_oSync )
			{
				foreach( WorkgroupData wd in this.m_dictWorkGroups.Values )
				{
					if( wd.Private )
						continue;

					if( wd.Extension.Equals( sExt ) )
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The bulk loaders replace these dictionary references wholesale. Every read or write of
		/// them goes through m_oSync.
		/// </summary>
		private Dictionary<int, WorkgroupData> m_dictWorkGroups = new Dictionary<int, WorkgroupData>();
		private Dictionary<int, WGCCQueue> m_dictQueues = new Dictionary<int, WGCCQueue>();
		private Dictionary<int, AgentBuddyData> m_dictAgent = new Dictionary<int, AgentBuddyData>();
		private object m_oSync = new object();
		private FlagsCASWGCCActions m_eActions;  // Overall group actions
		private WGCCAgentStatus m_eLoginStatus;	// User login status
	}
}
