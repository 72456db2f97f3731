using EvroTro.CAS.Api;
using EvroTro.Tracing;
using Jayrock.Json;
using System;
using System.Collections.Generic;

namespace EvroTro.CAS.Connection
{
    public class EventSinkManagementException : Exception
    {
        public EventSinkManagementException(string s): base(s) {}
    }


    public class EventSinkManager
    {
        public string UserDN
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return m_sUserDN;
                }
            }
            set
            {
                lock (m_oSyncObject)
                {
                    m_sUserDN = value;
                }
            }
        }

        // returns a copy, so modifying it does not modify the sinks.
        // to change sinks, editt the copy and then invoke SetSinkSubscription
        public List<ICASEventSink> Sinks
        {
            get
            {
                lock (m_oSyncObject)
                {
                    List<ICASEventSink> ls = new List<ICASEventSink>();
                    ls.AddRange(m_dictEventSinksSubscriptions.Keys);
                    return ls;
                }
            }
        }

        public int SinkCount
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return m_dictEventSinksSubscriptions.Count;
                }
            }
        }

        public bool AddEventSink(ICASEventSink sink)
        {
            bool bAdded = false;
            if (null != sink)
            {
                lock (m_oSyncObject)
                {
                    if (!(m_dictEventSinksSubscriptions.ContainsKey(sink)))
                    {
                        m_dictEventSinksSubscriptions.Add(sink, new List<CASSubscription>());
                        bAdded = true;
                    }
                }
            }
            return bAdded;
        }

        public bool RemoveEventSink(ICASEventSink sink)
        {
            lock (m_oSyncObject)
            {
                return m_dictEventSinksSubscriptions.Remove(sink);
            }
        }


        public void ClearAllSinks()
        {
            lock (m_oSyncObject)
            {
                m_dictEventSinksSubscriptions.Clear();
                m_dictSubscriptionsToCAS.Clear();
            }
        }

        // clears out all of the subscriptions for all sinks (usually invoked when logging out)
        public void ClearSubscriptionsToCAS()
        {
            lock (m_oSyncObject)
            {
                m_dictSubscriptionsToCAS.Clear();
            }
        }

        //IMPORTANT:
        //both these calls return the new subscription information (formmated as an appropriate CAS Call)
        //BUT it is the responsibility of the calling function to subsequently invoke CASClient.SendCasRequest icw these results

        public string SetSinkSubscription(ICASEventSink sink, List<CASSubscription> listNewSubscriptions)
        {
            lock (m_oSyncObject)
            {
                if (listNewSubscriptions == null)
                {
                    listNewSubscriptions = new List<CASSubscription>();
                }

                if (m_dictEventSinksSubscriptions.ContainsKey(sink))
                {
                    m_dictEventSinksSubscriptions[sink] = listNewSubscriptions;
                }
                else
                {
                    m_dictEventSinksSubscriptions.Add(sink, listNewSubscriptions);
                }

                return GenerateSubscriptionUpdate();
            }
        }

        public string SetSinkSubscriptions(Dictionary<ICASEventSink, List<CASSubscription>> dictNewSubscriptions)
        {
            lock (m_oSyncObject)
            {
                foreach (ICASEventSink sink in dictNewSubscriptions.Keys)
                {
                    List<CASSubscription> newsubscriptions = null;
                    if (!dictNewSubscriptions.TryGetValue(sink, out newsubscriptions) || newsubscriptions == null)
                        newsubscriptions = new List<CASSubscription>();

                    if (m_dictEventSinksSubscriptions.ContainsKey(sink))
                    {
                        m_dictEventSinksSubscriptions[sink] = newsubscriptions;
                    }
                    else
                    {
                        m_dictEventSinksSubscriptions.Add(sink, newsubscriptions);
                    }
                }

                return GenerateSubscriptionUpdate();
            }
        }

        private string GenerateSubscriptionUpdate()
        {
            // collate dictionary of composed subscriptions
            Dictionary<string, List<CASSubscription>> dictComposees = new Dictionary<string, List<CASSubscription>>();
            foreach (List<CASSubscription> ls in m_dictEventSinksSubscriptions.Values)
            {
                foreach (CASSubscription subscr in ls)
                {
                    List<CASSubscription> subscriptions = null;
                    if (!(dictComposees.TryGetValue(subscr.TopicAndSubTopic, out subscriptions)))
                    {
                        subscriptions = new List<CASSubscription>();
                        dictComposees.Add(subscr.TopicAndSubTopic, subscriptions);
                    }
                    subscriptions.Add(subscr);
                }
            }


            // build new dict of composites by calling ComposeSubscrptions
            Dictionary<string, CASSubscription> dictComposites = new Dictionary<string, CASSubscription>();
            foreach (List<CASSubscription> ls in dictComposees.Values)
            {
                CASSubscription subscrComposite = ComposeSubscriptions(ls);
                dictComposites.Add(subscrComposite.TopicAndSubTopic, subscrComposite);
            }


            // Determine difference between new composites and current subscriptions
            List<CASSubscription> subscribe = new List<CASSubscription>();
            List<CASSubscription> unsubscribe = new List<CASSubscription>();


            //now find those differences:
            //a) a composite not already in m_dictSubscriptionsToCAS
            //b) a composite with a different filter from a CASSubscription already in m_dictSubscriptionsToCAS
            //   in this case we will generate an unsubscribe and subscribe
            //c) a commposite in m_dictSubscriptionsToCAS that is not a composite
            foreach (string topicandsubscr in m_dictSubscriptionsToCAS.Keys)
            {
                if (! ( dictComposites.ContainsKey(topicandsubscr) ) )
                {
                    CASSubscription oldsubscr = m_dictSubscriptionsToCAS[topicandsubscr];
                    unsubscribe.Add(new CASSubscription(oldsubscr.Topic, oldsubscr.SubTopic));
                }
                else //item in both structures
                {
                    //if it has a new and different filter to that which we already have, then need to udpate
                    if (!( (dictComposites[topicandsubscr].FilterString).Equals(m_dictSubscriptionsToCAS[topicandsubscr].FilterString) ) )
                    {
                        CASSubscription oldsubscr = m_dictSubscriptionsToCAS[topicandsubscr];
                        unsubscribe.Add(new CASSubscription(oldsubscr.Topic, oldsubscr.SubTopic));
                        subscribe.Add(dictComposites[topicandsubscr]);
                    }
                }
            }

            foreach (string topicandsubscr in dictComposites.Keys)
            {
                if (!(m_dictSubscriptionsToCAS.ContainsKey(topicandsubscr)))
                {
                    subscribe.Add(dictComposites[topicandsubscr]);
                }
            }

            return GetSubscribeString(subscribe, unsubscribe);
        }


        // ensure and combine parmeters of each individual subscription request
        // so that the basic filter requirements are met before returning one subscription for that topic and subtopic
        // with a list of all the filter parms.
        // The parent will have checked that all subscriptions passed are for the same event and subevent as one another
        private CASSubscription ComposeSubscriptions(List<CASSubscription> ls)
        {
            string sTopic = null, sSubTopic = null, sTopicAndSubTopic = null;
            bool bHandleSubTopicDNLess = false;
            Dictionary<string, object> dictAllowedUsers = new Dictionary<string, object>(); 

            // note that all if their topic and subtopics are the same by virtue of this function being called
            // we also know that they are not empty!
            foreach (CASSubscription subscr in ls)
            {
                if (null == sTopicAndSubTopic)
                {
                    sTopic = subscr.Topic;
                    sSubTopic = subscr.SubTopic;
                    sTopicAndSubTopic = subscr.TopicAndSubTopic;
                }
                else if (!(subscr.TopicAndSubTopic.Equals(sTopicAndSubTopic)))
                {
                    throw new EventSinkManagementException("ComposeSubscriptions: mixed subscription list; internal bug");
                }
                if (!(subscr.HasFilter)) //catch the case of no filter for one of the components, in which case the whole has no filter
                {
                    //special handling for vm events, otherwise we don't known what to do with this component and must give up
                    if (sTopic.Equals("vm"))
                    {
                        dictAllowedUsers[m_sUserDN] = null; //just set the value to anything
                        continue; //on to next item
                    }
                    else
                    {
                        bHandleSubTopicDNLess = true;
                        break;
                    }
                }
                else
                {
                    foreach (string sUser in subscr.Filters)
                    {
                        dictAllowedUsers[sUser] = null;
                    }
                }
            }

            if (bHandleSubTopicDNLess)
            {
                if (string.IsNullOrEmpty(sSubTopic))
                {
                    return new CASSubscription(sTopic);
                }
                else
                {
                    return new CASSubscription(sTopic, sSubTopic);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(sSubTopic))
                {
                    return new CASSubscription(sTopic, dictAllowedUsers.Keys);
                }
                else
                {
                    return new CASSubscription(sTopic, sSubTopic, dictAllowedUsers.Keys);
                }
            }
        }

        // Processes that part of the CAS response that updates us as to the history or subscriptions
        // We are not concerned with the individual object level here.  This response will have been parsed for
        // us by the time it got to EventManager, but it will not have been subsequently segregated into subscriptions and object level responses
        public void OnCASResponse(string sResponse)
        {
            lock (m_oSyncObject)
            {
                // before we do anything, clear out current subscriptions to CAS.  We're going to populate them anew from the JSON
                m_dictSubscriptionsToCAS.Clear();

                // parse subscriptions out of the response
                JsonObject jsonresp = JsonUtilities.ParseJsonObject(sResponse);
                if (null != jsonresp)
                {
                    JsonArray subscriptions = JsonUtilities.JArray(jsonresp, "subscriptions");
                    if (null != subscriptions)
                    {
                        foreach (JsonArray ja in subscriptions)
                        {
                            if (null != subscriptions)
                            {
                                string sTopC = null, sTopS = null;
                                List<string> sFilters = new List<string>();

                                if ((ja.Count > 0) &&
                                    (null != ja[0]))
                                {
                                    sTopC = ja[0].ToString();
                                }
                                if ((ja.Count > 1) &&
                                    (null != ja[1]))
                                {
                                    sTopS = ja[1].ToString();
                                }
                                if (ja.Count > 2)
                                {
                                    JsonArray filters = ja[2] as JsonArray;
                                    if (filters != null)
                                    {
                                        try
                                        {
                                            foreach (object o in filters)
                                            {
                                                sFilters.Add(o.ToString());
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            EvroTro.Tracing.CASIntfCSharp.ShoreTrace.TraceLn("Exception caught processing filters: " + e.Message);
                                        }
                                    }
                                }
                                CASSubscription subscription = new CASSubscription(sTopC, sTopS, sFilters);
                                m_dictSubscriptionsToCAS.Add(subscription.TopicAndSubTopic, subscription);
                            }
                        }
                    }
                }
            }
        }


        private static string GetSubscribeString(List<CASSubscription> subscribe, List<CASSubscription> unsubscribe)
        {
            JsonObject jsonreq = new JsonObject();
            JsonUtilities.AddRequestHeaders(jsonreq, "subscribe", "subscribe-events");

            if ((null != subscribe) && ( subscribe.Count > 0 ) )
            {
                JsonArray jaSub = new JsonArray();
                jsonreq.Put("subscribe", jaSub);
                foreach (CASSubscription sub in subscribe)
                {
                    JsonArray jaTopicSubTopicFilters = new JsonArray();
                    jaTopicSubTopicFilters.Add(sub.Topic);

                    if (sub.HasSubTopic)
                    {
                        jaTopicSubTopicFilters.Add(sub.SubTopic);
                    }

                    if (sub.HasFilter)
                    {
                        if (!sub.HasSubTopic)
                        {
                            jaTopicSubTopicFilters.Add(null);
                        }
                        JsonArray jaSubFilter = new JsonArray();
                        foreach (string s in sub.Filters)
                        {
                            object o = JsonUtilities.ParseObject(s);
                            if (o is JsonArray || o is JsonObject)
                            {
                                jaSubFilter.Add(o); //if it already json object, don't double-serialize it - just put object in
                            }
                            else
                            {
                                jaSubFilter.Add(s);
                            }
                        }
                        jaTopicSubTopicFilters.Add(jaSubFilter);
                    }
                    jaSub.Add(jaTopicSubTopicFilters);
                }
            }

            if  ((null != unsubscribe) && (unsubscribe.Count > 0) )
            {
                JsonArray jaUnsub = new JsonArray();
                jsonreq.Put("unsubscribe", jaUnsub);
                foreach (CASSubscription sub in unsubscribe)
                {
                    JsonArray jaTopicSubTopic = new JsonArray();
                    jaTopicSubTopic.Add(sub.Topic);
                    if (sub.HasSubTopic)
                    {
                        jaTopicSubTopic.Add(sub.SubTopic);
                    }
                    jaUnsub.Add(jaTopicSubTopic);
                }
            }

            jsonreq.Put("report", true);
            return jsonreq.ToString();
       }


        /*-----------------------
         * Instance attributes
         *----------------------*/

        // Dictionary of all event sinks that have specified subscriptions
        private Dictionary<ICASEventSink, List<CASSubscription>> m_dictEventSinksSubscriptions = new Dictionary<ICASEventSink, List<CASSubscription>>();

        //Dictionary of all subscriptions to cas - used to determine changes
        private Dictionary<string, CASSubscription> m_dictSubscriptionsToCAS = new Dictionary<string, CASSubscription>();

        private object m_oSyncObject = new object();

        private string m_sUserDN = string.Empty;
    }
}
