/*
 * A call-routing rule with a name, a priority, an enabled flag and a database ID. It holds at most
 * one criterion per ECRCriteriaID and one action per ECRActionID in two dictionaries. JsonStr
 * builds a create-rule request through CASConfig in a fixed order: rule header, criteria table,
 * number table, then action table. The first row of each table is its column titles, and the
 * number rows come from criteria that implement IECRNumberSerializer. IsValid checks the name and
 * priority, then requires every criterion and action to report Success. Clone copies each item
 * through its own Clone. A static list of used rule names is shared by every instance.
 */
using System;
using System.Collections.Generic;
using Jayrock.Json;
using EvroTro.CAS.Api.Config;
using EvroTro.CAS.Api;

namespace EvroTro.PCM.Utils
{
	public class EnhancedCallRoutingRule : IEnhancedCallRoutingItem, ICloneable
	{
		string m_name = "";
		int m_priority = 0;
		/// <summary>
		/// Stays -1 unless a constructor that takes a database ID sets it.
		/// </summary>
		int m_databaseID = -1;
		bool m_bEnabled = true;
		/// <summary>
		/// Keying by ID limits a rule to one action and one criterion of each kind.
		/// </summary>
		Dictionary<ECRActionID, IEnhancedCallRoutingAction> m_actionTable = new Dictionary<ECRActionID, IEnhancedCallRoutingAction>();
		Dictionary<ECRCriteriaID, IEnhancedCallRoutingCriteria> m_criteriaTable = new Dictionary<ECRCriteriaID, IEnhancedCallRoutingCriteria>();
		#region Constructors
		public EnhancedCallRoutingRule()
		{
		}

		public EnhancedCallRoutingRule(string name, int priority, bool bEnabled, List<IEnhancedCallRoutingCriteria> criteriaList, List<IEnhancedCallRoutingAction> actionList)
		{
			this.m_name = name;
			this.m_priority = priority;
			this.m_bEnabled = bEnabled;
			foreach (IEnhancedCallRoutingCriteria criteria in criteriaList)
			{
				// These assignments use the indexer, so a later list entry with the same ID
				// replaces an earlier one. A null list throws here.
				m_criteriaTable[criteria.ID] = criteria;
			}
			foreach (IEnhancedCallRoutingAction action in actionList)
			{
				m_actionTable[action.ID] = action;
			}
		}
		
		public EnhancedCallRoutingRule(int databaseID)
		{
			this.m_databaseID = databaseID;
		}

		public EnhancedCallRoutingRule(int databaseID, string name, int priority, bool bEnabled)
		{
			this.m_databaseID = databaseID;
			this.m_name = name;
			this.m_priority = priority;
			this.m_bEnabled = bEnabled;
		}

		public EnhancedCallRoutingRule(int databaseID, string name, int priority, bool bEnabled, List<IEnhancedCallRoutingCriteria> criteriaList, List<IEnhancedCallRoutingAction> actionList)
		{
			this.m_databaseID = databaseID;
			this.m_name = name;
			this.m_priority = priority;
			this.m_bEnabled = bEnabled;
			foreach (IEnhancedCallRoutingCriteria criteria in criteriaList)
			{
				m_criteriaTable[criteria.ID] = criteria;
			}
			foreach (IEnhancedCallRoutingAction action in actionList)
			{
				m_actionTable[action.ID] = action;
			}
		}
		#endregion Constructors

		#region Properties
		public string Name
		{
			get { return this.m_name; }
			set { this.m_name = value; }
		}

		public int Priority
		{
			get { return this.m_priority; }
			set { this.m_priority = value; }
		}

		public bool Enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		/// <summary>
		/// A new list is built on each call, so changing it does not change the rule. Its order
		/// follows dictionary enumeration.
		/// </summary>
		public List<IEnhancedCallRoutingCriteria> CriteriaList
		{
			get
			{
				Dictionary<ECRCriteriaID, IEnhancedCallRoutingCriteria>.Enumerator criteriaEnum  = m_criteriaTable.GetEnumerator();
				List<IEnhancedCallRoutingCriteria> cList = new List<IEnhancedCallRoutingCriteria>();
				while(criteriaEnum.MoveNext())
				{
					cList.Add(criteriaEnum.Current.Value);
				}
				return cList;
			}	
		}

		public List<IEnhancedCallRoutingAction> ActionList
		{
			get
			{
				Dictionary<ECRActionID, IEnhancedCallRoutingAction>.Enumerator actionEnum  =m_actionTable.GetEnumerator();
				List<IEnhancedCallRoutingAction> actionList = new List<IEnhancedCallRoutingAction>();
				while(actionEnum.MoveNext())
				{
					actionList.Add(actionEnum.Current.Value);
				}
				return actionList;
			}
		}
		#endregion Properties

		#region Criteria override!
		public void ClearCriteriaList()
		{
			m_criteriaTable.Clear();
		}

		public void Add(IEnhancedCallRoutingCriteria criteria)
		{
			// Dictionary.Add throws ArgumentException when a criterion with the same ID is already
			// present. Remove the old one first with RemoveItemByID. This differs from the action
			// overload, which replaces.
			m_criteriaTable.Add(criteria.ID, criteria);
		}

		public bool RemoveItemByID(ECRCriteriaID ID)
		{
			// Returns false when no item with that ID is present.
			return m_criteriaTable.Remove(ID);
		}

		public bool RemoveItemByID(ECRActionID ID)
		{
			return m_actionTable.Remove(ID);
		}

		public IEnhancedCallRoutingCriteria Get(ECRCriteriaID ID)
		{
			IEnhancedCallRoutingCriteria criteria = null;
			if (m_criteriaTable.ContainsKey(ID))
			{
				criteria = m_criteriaTable[ID];
			}
			// Returns null when the ID is absent, instead of throwing.
			return criteria;
		}
		#endregion

		#region Action override!
		public void ClearActionList()
		{
			m_actionTable.Clear();
		}

		public void Add(IEnhancedCallRoutingAction action)
		{
			// The indexer replaces any action that already has this ID.
			m_actionTable[action.ID] = action;
		}
		#endregion

		#region IJsonSerializer Members

		public string JsonStr
		{
			get {
				string ruleStr = "";
				//create rule
				ruleStr = CASConfig.GetCreateECRRule("", UserConfig.Instance.UserDN, this.Name, this.Priority, this.Enabled);
				JsonArray jayCriteriaArray = new JsonArray();
				{
					//title of the criteria
					JsonArray jayCriteriaTitleArray = new JsonArray();
					
					// These titles match the two-element rows that criteria write, for example a
					// day-of-week row of the criteria ID and "17 120".
					jayCriteriaTitleArray.Add("CriteriaID");
					jayCriteriaTitleArray.Add("Parameter");

					jayCriteriaArray.Add(jayCriteriaTitleArray);
				}
				JsonArray jayNumbernArray = new JsonArray();
				{
					//title of the number
					JsonArray jayNumberTitleArray = new JsonArray();

					// These titles match the four elements written by the ECRNumberType.JsonStr
					// getter.
					jayNumberTitleArray.Add("CriteriaID");					
					jayNumberTitleArray.Add("NumberTypeID");
					jayNumberTitleArray.Add("NumberDN");
					jayNumberTitleArray.Add("NumberOther");

					jayNumbernArray.Add(jayNumberTitleArray);
				}
				foreach (IEnhancedCallRoutingCriteria criteria in m_criteriaTable.Values)
				{
		
					//Criteria
					IJsonSerializer criteriaSerializer = criteria as IJsonSerializer;
					if (criteriaSerializer != null)
					{
						// Each JsonStr is reparsed into a JsonArray so that it nests as an array
						// instead of a quoted string.
						jayCriteriaArray.Add(JsonUtilities.ParseJsonArray(criteriaSerializer.JsonStr));
					}

					//Number
					IECRNumberSerializer numberSerializer = criteria as IECRNumberSerializer;
					if (numberSerializer != null)
					{
						foreach (ECRNumberType ecrNumberType in numberSerializer.NumberList)
						{
							jayNumbernArray.Add(JsonUtilities.ParseJsonArray(ecrNumberType.JsonStr));
						}
					}
				}
				//add criteria header to criteria body
				ruleStr = CASConfig.GetCreateECRCriteria(ruleStr, new JsonDictionary(jayCriteriaArray));
				
				//add number header to number body
				ruleStr = CASConfig.GetCreateECRNumbers(ruleStr, new JsonDictionary(jayNumbernArray));

				JsonArray jayActionArray = new JsonArray();
				//title of the action
				{
					JsonArray jayActionTitleArray = new JsonArray();

					// Each action's JsonStr is expected to produce a row in this column order.
					jayActionTitleArray.Add("NumberTypeID");
					jayActionTitleArray.Add("ActionTypeID");
					jayActionTitleArray.Add("ActionDN");
					jayActionTitleArray.Add("ActionExtern");
					jayActionTitleArray.Add("RingToneID");
					jayActionTitleArray.Add("IsAutoFindMe");
					jayActionTitleArray.Add("IsRecCallerName");

					jayActionArray.Add(jayActionTitleArray);
				}
				foreach (IEnhancedCallRoutingAction action in m_actionTable.Values)
				{
					//Action
					IJsonSerializer actionSerializer = action as IJsonSerializer;
					if (actionSerializer != null)
					{
						jayActionArray.Add(JsonUtilities.ParseJsonArray(actionSerializer.JsonStr));
					}
				}
				//add action header to action body
				ruleStr = CASConfig.GetCreateECRActions(ruleStr, new JsonDictionary(jayActionArray));

				return ruleStr;
			}
		}
		#endregion

		/// <summary>
		/// Joins the actions' short names with commas, for example "A,B". It gives an empty string
		/// when there are no actions, and the order is dictionary order.
		/// </summary>
		public string ActionType
		{
			get
			{
				string actionStr = "";
				Dictionary<ECRActionID, IEnhancedCallRoutingAction>.Enumerator actionEnum = m_actionTable.GetEnumerator();
				int i = 0;
				while (actionEnum.MoveNext())
				{
					IEnhancedCallRoutingAction action = actionEnum.Current.Value;
					if (i > 0)
					{
						actionStr += ",";
					}
					actionStr += action.ShortName;
					i++;
				}
				return actionStr;

			}
		}
		public int DatabaseID
		{
			get 
			{
				return m_databaseID;
			}
		}

		public ECRRestrict.ValidationCode IsValid
		{
			get 
			{
				// The name must be non-empty, at most 50 characters and free of
				// IllegalRuleNameChars, and the priority must not be negative. Any failing
				// criterion or action collapses to Error, so its specific code is lost.
				if (String.IsNullOrEmpty(this.m_name))
				{
					return ECRRestrict.ValidationCode.Error;
				}
				if (this.m_name.Length > ECRRestrict.MaxRuleNameLength)
				{
					return ECRRestrict.ValidationCode.Error;
				}
				if (this.m_name.IndexOfAny(ECRRestrict.IllegalRuleNameChars.ToCharArray()) >= 0)
				{
					return ECRRestrict.ValidationCode.Error;
				}
				if (this.m_priority < 0)
				{
					return ECRRestrict.ValidationCode.Error;
				}
				Dictionary<ECRCriteriaID, IEnhancedCallRoutingCriteria>.Enumerator criteriaEnum  = m_criteriaTable.GetEnumerator();
				while(criteriaEnum.MoveNext())
				{
					if (criteriaEnum.Current.Value.IsValid != ECRRestrict.ValidationCode.Success)
					{
						return ECRRestrict.ValidationCode.Error;
					}
				}

				Dictionary<ECRActionID, IEnhancedCallRoutingAction>.Enumerator actionEnum  = m_actionTable.GetEnumerator();
				while(actionEnum.MoveNext())
				{
					if (actionEnum.Current.Value.IsValid != ECRRestrict.ValidationCode.Success)
					{
						return ECRRestrict.ValidationCode.Error;
					}
				}

				return ECRRestrict.ValidationCode.Success; 
			}
		}

		public string GetErrorCodeStr(ECRRestrict.ValidationCode code)
		{
			return "";
		}

		#region Used rule name
		/// <summary>
		/// Static, so the list is shared by all rules, and the setter replaces it for all of them.
		/// </summary>
		static List<string> m_usedRuleNames = new List<string>();
		public static List<string> UsedRuleNames
		{
			get { return EnhancedCallRoutingRule.m_usedRuleNames; }
			set { EnhancedCallRoutingRule.m_usedRuleNames = value; }
		}
		#endregion
		#region ICloneable Members

		public object Clone()
		{
			EnhancedCallRoutingRule rule = new EnhancedCallRoutingRule(this.m_databaseID);

			// String.Clone returns the same instance. A null name makes this line throw.
			rule.Name = this.m_name.Clone() as string;
			rule.Priority = this.m_priority;
			rule.Enabled = this.m_bEnabled;
			Dictionary<ECRActionID, IEnhancedCallRoutingAction>.Enumerator actionEnum = m_actionTable.GetEnumerator();
			while (actionEnum.MoveNext())
			{
				// Cloned items go through Add, so actions are placed by indexer and criteria by
				// Dictionary.Add.
				rule.Add(actionEnum.Current.Value.Clone() as IEnhancedCallRoutingAction);
			}
			Dictionary<ECRCriteriaID, IEnhancedCallRoutingCriteria>.Enumerator criteriaEnum = m_criteriaTable.GetEnumerator();
			while (criteriaEnum.MoveNext())
			{
				rule.Add(criteriaEnum.Current.Value.Clone() as IEnhancedCallRoutingCriteria);
			}
			return rule;
		}

		#endregion
	}
}
