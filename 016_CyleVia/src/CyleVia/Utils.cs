/*
 * Keeps Outlook mail items of class IPM.Note.EvroTroVoicemail in step with a list of voice
 * messages, storing each message as XML in a text user property on its item. The public
 * Synchronize runs a pass over the Inbox and then one over Deleted Items through Redemption RDO
 * objects. Each pass updates, moves or deletes items by matching the serialized Guid, and removes
 * matched messages from a shared list; AddItems then creates items for whatever is left. Most item
 * writes raise the lock-guarded IgnoreChange, IgnoreMove and IgnoreDelete flags for their duration
 * and clear them in a finally block. Ribbon, compose, form-region and colour helpers round out the
 * class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;

using Microsoft.Office.Interop.Outlook;
using EvroTro.PCM.Utils;
using EvroTro.Tracing;
using Microsoft.Win32;
using Microsoft.Office.Core;
using EvroTro.PCM.Interop.Tapi;
using System.Text;
using Microsoft.Office.Tools.Outlook;
using Redemption;
using RDOLib;
using Exception = System.Exception;

namespace CyleVia
{
    /// <summary>
    /// Static helpers used across the add-in; all state lives in the static fields below and is
    /// shared process-wide.
    /// </summary>
    static internal class Utils
    {
        /// <summary>
        /// Restrict/Find filter that selects only items whose message class is exactly the
        /// voicemail class; Synchronize and DeleteMessage both use it.
        /// </summary>
        static readonly string STVMFilter = string.Format("[MessageClass] = '{0}'", "IPM.Note.EvroTroVoicemail");

        #region variables
        /// <summary>
        /// Maps a voice message Guid to the EntryID of the Outlook item created for it;
        /// CacheItemToInbox and CacheItemToDelete keep each Guid in at most one of the two maps.
        /// </summary>
        static Dictionary<string, string> _mailInbox = new Dictionary<string, string>();
        static Dictionary<string, string> _mailDeleted = new Dictionary<string, string>();

        /// <summary>
        /// Set by Log on the first traced call so that StartLogging runs only once.
        /// </summary>
        static bool _bLogInitialized = false;
        /// <summary>
        /// One lock object guards all three Ignore flags; it covers each single read or write, not
        /// a sequence of them.
        /// </summary>
        static object _lock = new Object();
        static bool _ignoreMove = false;
        static bool _bIgnoreDelete = false;
        static bool _bIgnoreChange = false;

        public const string AssemblyTitle = "EvroTro Voice Mail Add-In";
        public const string AssemblyDescription = "EvroTro Outlook Voice Mail Integration Add-In";
        /// <summary>
        /// Name of the user property holding the XML from SerializeMessage; an item where it is
        /// missing or empty counts as having no voice message, and Synchronize, DeleteMessage and
        /// MoveMessage delete such items.
        /// </summary>
        public const string PropMessage = "STVMMessage";
        #endregion

        #region properties

        // thread-safety when reading ignoreMove in our threads
        public static bool IgnoreMove
        {
            get
            {
                bool val;
                lock (_lock)
                {
                    val = _ignoreMove;
                }
                return val;
            }
            set
            {
                lock (_lock)
                {
                    _ignoreMove = value;
                }
            }
        }
        /// <summary>
        /// Same locked read and write pattern as IgnoreMove; the DeleteItem overloads raise it
        /// together with the other two flags.
        /// </summary>
        public static bool IgnoreDelete
        {
            get
            {
                bool val;
                lock (_lock)
                {
                    val = _bIgnoreDelete;
                }
                return val;
            }
            set
            {
                lock (_lock)
                {
                    _bIgnoreDelete = value;
                }
            }
        }
        /// <summary>
        /// Raised around item writes in this class so change handling does not react to the
        /// add-in's own edits.
        /// </summary>
        public static bool IgnoreChange
        {
            get
            {
                bool val;
                lock (_lock)
                {
                    val = _bIgnoreChange;
                }
                return val;
            }
            set
            {
                lock (_lock)
                {
                    _bIgnoreChange = value;
                }
            }
        }
        #endregion

        #region logging
        /// <summary>
        /// Writes only when registry tracing is on; the first enabled call starts the "CyleVia"
        /// trace session and later calls only append. Other methods call ShoreTrace.TraceLn
        /// directly, without this check.
        /// </summary>
        public static void Log(string s)
        {
            if (RegistryData.CyleViaTracingEnabled)
            {
                if (!_bLogInitialized)
                {
                    ShoreTrace.StartLogging("CyleVia");
                    _bLogInitialized = true;
                }
                ShoreTrace.TraceLn(s);
            }
        }
        #endregion

        #region Voice Mail in UserProperties
        /// <summary>
        /// Looks the property up with Find; returns null when the property is absent or its value
        /// is not a string.
        /// </summary>
        public static string GetUserProperty(MailItem item, string propName)
        {
            string val = null;
            UserProperty prop = item.UserProperties.Find(propName);
            if (prop != null)
            {
                val = prop.Value as string;
            }
            return val;
        }

        /// <summary>
        /// Reads through the indexer rather than Find; the `as int?` cast yields null for any value
        /// that is not a boxed int, so a value stored as another numeric type also reads as null.
        /// </summary>
        public static int? GetUserPropertyInt(MailItem item, string propName)
        {
            int? val = null;
            UserProperty prop = item.UserProperties[propName];
            if (prop != null)
            {
                val = prop.Value as int?;
            }
            return val;
        }

        /// <summary>
        /// Same pattern as the int reader; any value that is not a boxed bool comes back as null.
        /// </summary>
        public static bool? GetUserPropertyBool(MailItem item, string propName)
        {
            bool? val = null;
            UserProperty prop = item.UserProperties[propName];
            if (prop != null)
            {
                val = prop.Value as bool?;
            }
            return val;
        }

        /// <summary>
        /// Redemption counterpart used by the sync, delete and read-mode paths; returns null when
        /// the property is missing or its value is not a string.
        /// </summary>
        public static string GetUserProperty(RDOMail item, string propName)
        {
            string val = null;
            RDOLib.RDOUserProperty prop = item.UserProperties[propName];
            if (prop != null)
            {
                val = prop.Value as string;
            }
            return val;
        }

        
        /// <summary>
        /// A null or empty value removes the property; when it did not exist, it is first added as
        /// text and then deleted. Errors are logged, not thrown. The item is not saved here, so the
        /// caller must save it for the change to persist.
        /// </summary>
        public static void SetUserProperty(MailItem item, string propName, string val)
        {
            try
            {
                // This will disable our change event, which we don't want to happen at this time.
                IgnoreChange = true;
                UserProperty prop = item.UserProperties.Find(propName);
                if (prop == null)
                {
                    prop = item.UserProperties.Add(propName, OlUserPropertyType.olText, false, null);
                }
                if (string.IsNullOrEmpty(val))
                {
                    prop.Delete();
                }
                else
                {
                    prop.Value = val;
                }
            }
            catch (Exception e)
            {
                Log("Utils.SetUserProperty1 failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = false;
            }
        }
        
        /// <summary>
        /// Redemption version with the same empty-deletes rule and error logging; UpdateItem and
        /// AddItems call it and then save the item themselves.
        /// </summary>
        public static void SetUserProperty(RDOMail item, string propName, string val)
        {
            try
            {
                // This will disable our change event, which we don't want to happen at this time.
                IgnoreChange = true;
                RDOUserProperty prop = item.UserProperties[propName];
                if (prop == null)
                {
                    prop = item.UserProperties.Add(propName, RDOLib.rdoUserPropertyType.rdoText, false, null);
                }
                if (string.IsNullOrEmpty(val))
                {
                    prop.Delete();
                }
                else
                {
                    prop.Value = val;
                }
            }
            catch (Exception e)
            {
                Log("Utils.SetUserProperty1 failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = false;
            }
        }

        /// <summary>
        /// A null value deletes the property; otherwise it is stored as an Outlook integer
        /// property, and it is created first when missing.
        /// </summary>
        public static void SetUserProperty(MailItem item, string propName, int? val)
        {
            try
            {
                // This will disable our change event, which we don't want to happen at this time.
                IgnoreChange = true;
                UserProperty prop = item.UserProperties[propName];
                if (prop == null)
                {
                    prop = item.UserProperties.Add(propName, OlUserPropertyType.olInteger, false, null);
                }
                if (val == null)
                {
                    prop.Delete();
                }
                else
                {
                    prop.Value = val;
                }
            }
            catch (Exception e)
            {
                Log("Utils.SetUserProperty2 failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = false;
            }
        }

        /// <summary>
        /// A null value deletes the property; otherwise it is stored as a yes/no property, and it
        /// is created first when missing.
        /// </summary>
        public static void SetUserProperty(MailItem item, string propName, bool? val)
        {
            try
            {
                // This will disable our change event, which we don't want to happen at this time.
                IgnoreChange = true;
                UserProperty prop = item.UserProperties[propName];
                if (prop == null)
                {
                    prop = item.UserProperties.Add(propName, OlUserPropertyType.olYesNo, false, null);
                }
                if (val == null)
                {
                    prop.Delete();
                }
                else
                {
                    prop.Value = val;
                }
            }
            catch (Exception e)
            {
                Log("Utils.SetUserProperty3 failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = false;
            }
        }

        /// <summary>
        /// Finds the item by EntryID in a new Redemption session. It copies the subject and the
        /// heard state (UnRead is the negation of IsHeard), rewrites the serialized message and
        /// saves. Any failure, including an unknown EntryID, is logged and swallowed.
        /// </summary>
        public static void UpdateItem(string EntryID, VoiceMessage vm)
        {
            // This will disable our change event so we don't loop back in when the item updates.
            IgnoreChange = true;
            try
            {
                RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
            // Binding the RDO session to Outlook's own MAPI session makes it use the profile
            // Outlook is already logged on to.
            rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT; 

           
                RDOMail rdoMail = rdoSession.GetMessageFromID(EntryID, System.Type.Missing, System.Type.Missing);
                rdoMail.Subject = vm.Subject;
                rdoMail.UnRead = !vm.IsHeard;
                SetUserProperty(rdoMail, PropMessage, SerializeMessage(vm));
                rdoMail.Save();
                
            }
            catch(Exception ex2)
            {
                Log(ex2.ToString());
            }
            finally
            {
                IgnoreChange = false;
            }
        }

        /// <summary>
        /// Same field copy as the EntryID overload but with no catch, so exceptions reach the
        /// caller; in Synchronize that ends the current pass.
        /// </summary>
        public static void UpdateItem(RDOMail rdoMail, VoiceMessage vm)
        {
            // This will disable our change event so we don't loop back in when the item updates.
            IgnoreChange = true;
                      
            try
            {
                rdoMail.Subject = vm.Subject;
                rdoMail.UnRead = !vm.IsHeard;
                SetUserProperty(rdoMail, PropMessage, SerializeMessage(vm));
                rdoMail.Save();
            }
            finally
            {
                IgnoreChange = false;
            }
        }

        /// <summary>
        /// The first add for a Guid wins, and later calls do not replace its EntryID. Placing a
        /// Guid in the inbox map removes it from the deleted map.
        /// </summary>
        static void CacheItemToInbox(IVoiceMessageData vm, MailItem item)
        {
            if (!_mailInbox.ContainsKey(vm.Guid))
            {
                _mailInbox.Add(vm.Guid, item.EntryID);
                if (_mailDeleted.ContainsKey(vm.Guid))
                {
                    _mailDeleted.Remove(vm.Guid);
                }
            }
        }

        /// <summary>
        /// Mirror of CacheItemToInbox. For a DeletedStore message, AddItems calls both in turn, so
        /// the Guid ends up only in the deleted map.
        /// </summary>
        static void CacheItemToDelete(IVoiceMessageData vm, MailItem item)
        {
            if (!_mailDeleted.ContainsKey(vm.Guid))
            {
                _mailDeleted.Add(vm.Guid, item.EntryID);
                if (_mailInbox.ContainsKey(vm.Guid))
                {
                    _mailInbox.Remove(vm.Guid);
                }
            }
        }

        /// <summary>
        /// This function adds new VoiceMessages to the users Outlook.
        /// </summary>
        /// <param name="vms"></param>
        public static void AddItems(IEnumerable<IVoiceMessageData> vms)
        {
            // Count() walks the whole sequence. An empty input returns before any flag or session
            // is touched, and a null input throws here, outside the try.
            if (vms.Count() == 0)
            {
                return;
            }

            // This will disable our change event so we don't loop back in when the item updates.
            IgnoreChange = true;
            try
            {
                RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
                rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;

                RDOFolder inbox = rdoSession.GetDefaultFolder(RDODefaultFolders.olFolderInbox);

                foreach (IVoiceMessageData vmd in vms)
                {
                    // Only messages in VoiceMailStore, Locked or DeletedStore get an item;
                    // messages in any other folder are skipped.
                    if (vmd.Folder == VoiceMailFolder.VoiceMailStore ||
                        vmd.Folder == VoiceMailFolder.Locked ||
                        vmd.Folder == VoiceMailFolder.DeletedStore)
                    {
                        // Expects each entry to be a VoiceMessage, because the properties read
                        // below exist only on that type.
                        VoiceMessage vm = vmd as VoiceMessage;

                        // Every item is created in the Inbox, including DeletedStore messages,
                        // which are moved further down.
                        RDOMail item = inbox.Items.Add("IPM.Note.EvroTroVoicemail");
                        // Marking the new item as sent before its first save makes it a received
                        // message rather than a draft.
                        item.Sent = true;
                        item.To = vm.AddressListDisplayable;
                        item.Subject = item.ConversationTopic = vm.Subject;
                        item.UnRead = !vm.IsHeard;

                        // Need to save because ReceivedTime and SentTime have to be set before setting File As properties.
                        item.SentOn = item.ReceivedTime = vm.Received.Subtract(new TimeSpan(0, 0, vm.Received.Second));
                        // Received time is cut back to the start of its minute, but fractions of a
                        // second are kept; for example, 10:15:42.300 minus 42 s gives
                        // 10:15:00.300.
                        item.SenderName = item.SentOnBehalfOfName = vm.Sender.ToString();

                        if (vm.IsUrgent)
                        {
                            // 2 is Outlook's high importance value.
                            item.Importance = 2;
                        }
                        SetUserProperty(item, PropMessage, SerializeMessage(vm));

                        // The EntryID used just below exists only after this save.
                        item.Save();
                        ShoreTrace.TraceLn("VM Saved to Inbox vm=" + vm.Guid);
                        // We can use the Items in the 'item' collection after the item has been saved.
                        MailItem mailItem = Globals.ThisAddIn.Inbox.Session.GetItemFromID(item.EntryID, Globals.ThisAddIn.Inbox.StoreID) as MailItem;
                        // Cache it for later use if needed. This uses Outlook objects.
                        CacheItemToInbox(vm, mailItem);

                        // A DeletedStore message is moved to Deleted Items after caching, and
                        // CacheItemToDelete moves its Guid to the deleted map.
                        if (vm.Folder == VoiceMailFolder.DeletedStore)
                        {
                            ShoreTrace.TraceLn("VM Saved to olFolderDeletedItems vm=" + vm.Guid);
                            item.Move(rdoSession.GetDefaultFolder(RDODefaultFolders.olFolderDeletedItems));
                            CacheItemToDelete(vm, mailItem);

                        }
                        // Releases the Outlook wrapper fetched only for caching; the RDO item is
                        // not released here.
                        if (mailItem != null)
                        {
                            Marshal.ReleaseComObject(mailItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log("Utils.AddItems failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = false;
            }
        }

        /// <summary>
        /// This method serializes a VoiceMessage object into a string
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public static string SerializeMessage(VoiceMessage vm)
        {
            // Converts to VoiceMessageSerializable and writes XML into a StringWriter, so the XML
            // declaration names UTF-16. A new XmlSerializer is built on every call.
            string output = null;
            XmlSerializer ser = new XmlSerializer(typeof(VoiceMessageSerializable));
            using (StringWriter writer = new StringWriter())
            {
                ser.Serialize(writer, VoiceMessageSerializable.FromVoiceMessage(vm));
                writer.Close();
                output = writer.ToString();
            }
            return output;
        }

        /// <summary>
        /// This method deserializes a VoiceMessage object from the message stored
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static VoiceMessage DeserializeMessage(MailItem item)
        {
            // An unsaved item has no EntryID, so it returns null and nothing is read.
            if (item.EntryID == null)
            {
                return null;
            }

            RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
            rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;

            // Calling GetMessageFromID means we are no longer dealing with x way RCW's.
            RDOMail rdoMail = rdoSession.GetMessageFromID(item.EntryID, System.Type.Missing, System.Type.Missing);
            // Reads through RDO rather than the Outlook object; a missing or empty property
            // returns null. Malformed XML is not caught here and throws from XmlSerializer.
            string vmData = GetUserProperty(rdoMail, PropMessage);
            if (string.IsNullOrEmpty(vmData))
            {
                return null;
            }
            return DeserializeMessage(vmData);
        }

        /// <summary>
        /// Callers check for null or empty first, because StringReader rejects null and
        /// XmlSerializer throws on empty or malformed input.
        /// </summary>
        public static VoiceMessage DeserializeMessage(string input)
        {
            VoiceMessageSerializable vm_s = null;
            XmlSerializer ser = new XmlSerializer(typeof(VoiceMessageSerializable));
            using (StringReader reader = new StringReader(input))
            {
                vm_s = (VoiceMessageSerializable)ser.Deserialize(reader);
                reader.Close();
            }
            return vm_s.ToVoiceMessage();
        }

        /// <summary>
        /// This method serializes a liost of VoiceMessage.Party's into a string
        /// </summary>
        /// <param name="parties"></param>
        /// <returns></returns>
        public static string SerializePartyList(List<VoiceMessage.Party> parties)
        {
            // Converts each party to its serializable form and writes the list as one XML
            // document; an empty list gives an empty root element.
            string output = null;
            List<VoiceMessageSerializable.PartySerializable> list = new List<VoiceMessageSerializable.PartySerializable>();
            foreach (VoiceMessage.Party p in parties)
            {
                list.Add(VoiceMessageSerializable.PartySerializable.FromParty(p));
            }
            XmlSerializer ser = new XmlSerializer(typeof(List<VoiceMessageSerializable.PartySerializable>));
            using (StringWriter writer = new StringWriter())
            {
                ser.Serialize(writer, list);
                writer.Close();
                output = writer.ToString();
            }
            return output;
        }

        /// <summary>
        /// This method deserializes a list of VoiceMessage.Party from the string passed in
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static List<VoiceMessage.Party> DeserializePartyList(string input)
        {
            // Always returns a list, never null: a null result from Deserialize becomes an empty
            // list. Empty or malformed input throws.
            List<VoiceMessageSerializable.PartySerializable> list = null;
            XmlSerializer ser = new XmlSerializer(typeof(List<VoiceMessageSerializable.PartySerializable>));
            using (StringReader reader = new StringReader(input))
            {
                list = (List<VoiceMessageSerializable.PartySerializable>)ser.Deserialize(reader);
                reader.Close();
            }
            List<VoiceMessage.Party> output = new List<VoiceMessage.Party>();
            if (list != null)
            {
                foreach (VoiceMessageSerializable.PartySerializable p in list)
                {
                    output.Add(p.ToParty());
                }
            }
            return output;
        }
        #endregion

        #region syncing work
        /// <summary>
        /// This function synchronizes the new array list with what is in the Inbox
        /// </summary>
        /// <param name="vms"></param>
        private static void Synchronize(Folder folder, List<IVoiceMessageData> vmList, bool initializing)
        {
            // This snapshot is used for lookups, while vmList shrinks as matches are found.
            // Because the public Synchronize passes the same list to both passes, the Deleted
            // pass's snapshot lacks any Guid already matched in the Inbox pass.
            List<IVoiceMessageData> clonedInboxVoiceMessageList = new List<IVoiceMessageData>(vmList);
           
            ShoreTrace.TraceLn("Number vmList VM objects:" + vmList.Count.ToString());
            try
            {
                RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
                rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
                RDOFolder folderToSync;
                RDOFolder inbox = rdoSession.GetDefaultFolder(RDODefaultFolders.olFolderInbox);
                RDOFolder deletedItems = rdoSession.GetDefaultFolder(RDODefaultFolders.olFolderDeletedItems);
                // Reference comparison with the add-in's Inbox; any other folder syncs Deleted
                // Items.
                if (folder == Globals.ThisAddIn.Inbox)
                {
                    folderToSync = inbox;

                }
                else
                {
                    folderToSync = deletedItems;
                }

                RDOItems rdoItems = folderToSync.Items;
                // Keeps only voicemail-class items, then sorts them by ReceivedTime using the
                // default direction.
                rdoItems = rdoItems.Restrict(STVMFilter);
                
                rdoItems.Sort("ReceivedTime", System.Reflection.Missing.Value);
              
                ShoreTrace.TraceLn("Number Redemption VM objects:" + rdoItems.Count.ToString());
                int loopCount = 0;
                // Copying to a list first fixes the set being walked, so moves and deletes inside
                // the loop do not change the sequence.
                foreach (RDOMail rdoMail in rdoItems.Cast<RDOMail>().ToList())
                {
                    loopCount++;
                    // Outside initialization, the pass stops once every server message has been
                    // matched, and the remaining items are left alone. During initialization it
                    // continues so that unmatched items can be deleted.
                    if (initializing == false)
                    {
                        if (vmList.Count == 0)
                            break;  
                    }

                    // In case this property stays around for some reason.
                    // This is not a great assumption though.
                    string msg = GetUserProperty(rdoMail, PropMessage);
                    // An empty property gives null and forces a delete below. Malformed XML throws
                    // and ends the whole pass through the catch at the bottom.
                    VoiceMessage ovm = string.IsNullOrEmpty(msg) ? null : DeserializeMessage(msg);
                    if (ovm == null)
                    {
                        // We need to delete this item because there is no VM associated with it.
                        Log("Synchronize: Found a voicemail item that has no VM associated with it. Deleting...");
                        DeleteItem(folder, rdoMail, deletedItems, true);
                        Marshal.ReleaseComObject(rdoMail);
                        continue;
                    }

                    // Looked up in the snapshot, so a Guid already removed from vmList earlier in
                    // this pass still matches.
                    IVoiceMessageData serverVM = clonedInboxVoiceMessageList.Find(comparator => comparator.Guid == ovm.Guid);

                    if (serverVM == null)
                    {
                        // Items with no server counterpart are removed only during initialization;
                        // in a normal sync they stay.
                        if (initializing == true)
                        {
                            ShoreTrace.TraceLn("Deleting message ovm.GUID = " + ovm.Guid + " loopCount:" + loopCount);
                            DeleteItem(folder, rdoMail, deletedItems, true);
                        }
                        Marshal.ReleaseComObject(rdoMail);
                        continue;
                    } else
                    {
                        // The update runs and saves first, so any move or delete below acts on
                        // refreshed data.
                        UpdateItem(rdoMail, serverVM as VoiceMessage);
                        if (folder == Globals.ThisAddIn.Inbox)
                        {
                            if (serverVM.Folder == VoiceMailFolder.DeletedStore)
                            {
                                ShoreTrace.TraceLn("In Deleted folder Deleting message:" + serverVM.Guid + " loopCount:" + loopCount);
                                // Non-forced: the item is moved to Deleted Items and kept there,
                                // matching its server folder.
                                DeleteItem(folder, rdoMail, deletedItems, false);
                            }
                        } 
                        else if (folder == Globals.ThisAddIn.Deleted && serverVM.Folder != VoiceMailFolder.DeletedStore)
                        {
                            {
                                ShoreTrace.TraceLn("Moving message:" + serverVM.Guid + " loopCount:" + loopCount);
                                // The server no longer has the message in DeletedStore, so the
                                // item goes back to the Inbox.
                                rdoMail.Move(inbox);
                            }
                        }
                    }

                    // Removing the matched message keeps AddItems from creating a second item for
                    // it.
                    vmList.Remove(serverVM);
                    Marshal.ReleaseComObject(rdoMail);
                }
            }
            catch (Exception e)
            {
                // A failure ends this pass; messages not yet matched stay in vmList and are later
                // handed to AddItems by the caller.
                Log("Utils.Synchronize failed:");
                Log(e.ToString());
            }
        }
        
        public static void Synchronize(IVoiceMessageData[] vms, bool initializing)
        {
            // One list is shared by both passes and then by AddItems. Example: the server has A, B
            // and C, the Inbox holds A and Deleted Items holds B; after the two passes only C is
            // left, and AddItems creates C.
            List<IVoiceMessageData> clonedInboxVoiceMessageList = new List<IVoiceMessageData>(vms);

            ShoreTrace.TraceLn("Synchronize Inbox initializing=" + initializing);
            Synchronize(Globals.ThisAddIn.Inbox, clonedInboxVoiceMessageList, initializing);

            ShoreTrace.TraceLn("Synchronize Deleted initializing=" + initializing);
            Synchronize(Globals.ThisAddIn.Deleted, clonedInboxVoiceMessageList, initializing);

            AddItems(clonedInboxVoiceMessageList);

        }
        #endregion

        #region item touching work
        /// <summary>
        /// This method deletes a VoiceMessage with msgID from the Inbox.
        /// </summary>
        /// <param name="msgID"></param>
        public static void DeleteMessage(string msgID)
        {
            // Deleted Items is searched first; the Inbox is searched only when no match is found
            // there.
            if (DeleteMessage(Globals.ThisAddIn.Deleted, msgID))
                return;
            DeleteMessage(Globals.ThisAddIn.Inbox, msgID);
        }

        /// <summary>
        /// Walks the voicemail items with Find/FindNext and deletes any without a voice message
        /// along the way. It stops at the first item whose Guid matches and returns true only then.
        /// </summary>
        public static bool DeleteMessage(Folder folder, string msgID)
        {
            Items olFolderItems = folder.Items;
            MailItem item = olFolderItems.Find(STVMFilter) as MailItem;
            while (item != null)
            {
                // Any item that has no VM could be dangerous. Delete those items.
                VoiceMessage ovm = DeserializeMessage(item);
                if (ovm == null)
                {
                    // We need to delete this item because there is no VM associated with it.
                    Log("DeleteMessage: Found a voicemail item that has no VM associated with it. Deleting...");
                    DeleteItem(folder, item.EntryID, true);
                    Marshal.ReleaseComObject(item);
                    item = olFolderItems.FindNext() as MailItem;
                    continue;
                }

                if (ovm.Guid == msgID)
                {
                    // Forced delete: in Deleted Items the item is deleted directly, and in the
                    // Inbox it is moved to Deleted Items and then deleted.
                    DeleteItem(folder, item.EntryID, true);
                    Marshal.ReleaseComObject(item);
                    return true;
                }
                Marshal.ReleaseComObject(item);
                item = olFolderItems.FindNext() as MailItem;
            }
            return false;
        }


        /// <summary>
        /// This method moves the VoiceMessage of an item to the VoiceMailFolder specified.
        /// </summary>
        /// <param name="moveFrom"></param>
        /// <param name="item"></param>
        /// <param name="folder"></param>
        public static void MoveMessage(Folder moveFrom, MailItem item, VoiceMailFolder folder)
        {
            // An unsaved item (null EntryID) or one without the property gives no message, and it
            // is removed.
            string msg = item.EntryID == null ? null : GetUserProperty(item, PropMessage);
            VoiceMessage ovm = string.IsNullOrEmpty(msg) ? null : DeserializeMessage(msg);
            if (ovm == null)
            {
                // We need to delete this item because there is no VM associated with it.
                Log("SendDeleteMessage: Found a voicemail item that has no VM associated with it. Deleting...");
                DeleteItem(moveFrom, item.EntryID, true);
                return;
            }

            Log("Deleting the item Guid" + "\t" + ovm.Guid + "\t" + "Entry ID" + "\t" + item.EntryID);
            // Only the server-side copy is moved here; the Outlook item itself is not touched by
            // this method.
            VoiceMailStorage.Instance.MoveMessages(UserConfig.Instance.UserDN, new String[] { ovm.Guid }, folder);
        }

        /// <summary>
        /// Raises all three flags for the whole operation. An item already in Deleted Items is
        /// deleted. Anything else is moved to Deleted Items, and the moved copy is also deleted
        /// only when bForceDelete is true. Errors are logged.
        /// </summary>
        public static void DeleteItem(Folder moveFrom, string EntryID, bool bForceDelete)
        {
            IgnoreMove = IgnoreChange = IgnoreDelete = true;
            try
            {
                RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
                rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
                RDOMail rdoMail = rdoSession.GetMessageFromID(EntryID, System.Type.Missing, System.Type.Missing);
                if (moveFrom == Globals.ThisAddIn.Deleted)
                {
                    rdoMail.Delete();
                }
                else
                {
                    RDOMail item = rdoMail.Move(rdoSession.GetDefaultFolder(RDODefaultFolders.olFolderDeletedItems));

                    // The VM has already been Deleted in Voicemail store. We need to remove it
                    if (item != null)
                    {
                        if (bForceDelete)
                        {
                            // Clearing and restoring Subject leaves its value unchanged but gives
                            // Save a property change before the delete.
                            string mailSubject = item.Subject;
                            item.Subject = string.Empty;
                            item.Subject = mailSubject;
                            item.Save();
                            item.Delete();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log("Utils.DeleteItem failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreMove = IgnoreChange = IgnoreDelete = false;
            }
        }

        /// <summary>
        /// Reuses the caller's session and Deleted Items folder instead of opening new ones, and
        /// has no catch, so a failure propagates into Synchronize's catch. The flags are still
        /// cleared in finally.
        /// </summary>
        public static void DeleteItem(Folder moveFrom, RDOMail rdoMail, RDOFolder delFolder, bool bForceDelete)
        {
            IgnoreMove = IgnoreChange = IgnoreDelete = true;
            try
            {
                if (moveFrom == Globals.ThisAddIn.Deleted)
                {
                    rdoMail.Delete();
                }
                else
                {
                    RDOMail item = rdoMail.Move(delFolder);
                    if (item != null)
                    {
                        if (bForceDelete)
                        {
                            string mailSubject = item.Subject;
                            item.Subject = string.Empty;
                            item.Subject = mailSubject;
                            item.Save();
                            item.Delete();
                        }
                    }
                }
            }
            finally
            {
                IgnoreMove = IgnoreChange = IgnoreDelete = false;
            }
        }

        /// <summary>
        /// Moves the item to the folder opened from the Outlook Inbox's EntryID. Only the change
        /// and move flags are raised, not IgnoreDelete.
        /// </summary>
        public static void RestoreItem(MailItem item)
        {
            IgnoreChange = IgnoreMove = true;
            try
            {
                RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
                rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
                RDOMail rdoMail = rdoSession.GetMessageFromID(item.EntryID, System.Type.Missing, System.Type.Missing);
                RDOFolder folderToRestore = rdoSession.GetFolderFromID(Globals.ThisAddIn.Inbox.EntryID, System.Type.Missing, System.Type.Missing);
                rdoMail.Move(folderToRestore);
            }
            catch (Exception e)
            {
                Log("Utils.RestoreItem failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = IgnoreMove = false;
            }
        }
        #endregion

        #region Reply/Forward/Compose
        /// <summary>
        /// Early returns leave cancelDefault false, so Outlook's default action goes ahead. Once
        /// the try is reached, the finally sets it true even if creating or showing the draft
        /// failed.
        /// </summary>
        public static void NewVoiceMail(string xmlVM, ref bool cancelDefault, VMForm.Mode mode)
        {
            cancelDefault = false;
            if (string.IsNullOrEmpty(xmlVM))
            {
                Log("NewVoiceMail: no VM XML string provided.");
                return;
            }
            MAPIFolder drafts = Globals.ThisAddIn.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts);
            if (drafts == null)
            {
                Log("Couldn't find Drafts folder...");
                return;
            }

            // This will disable our change event so we don't loop back in when the item updates.
            IgnoreChange = true;
            try
            {
                MailItem item = drafts.Items.Add("IPM.Note.EvroTroVoicemail") as MailItem;
                StringBuilder sb = new StringBuilder();
                // The body is the mode name on its own line followed by the XML; for Reply it is
                // "Reply", a newline, then the XML document.
                sb.AppendLine(mode.ToString());
                sb.Append(xmlVM);
                item.Body = sb.ToString();
                // Display(false) opens the inspector without blocking the caller.
                Globals.ThisAddIn.Application.Inspectors.Add(item).Display(false);
            }
            catch (Exception e)
            {
                Log("Utils.NewVoiceMail failed:");
                Log(e.ToString());
            }
            finally
            {
                IgnoreChange = false;
                cancelDefault = true;
            }
        }
        #endregion

        #region Ribbon Methods
        /// <summary>
        /// Returns silently when the inspector carries no VMForm region.
        /// </summary>
        public static void EditSubject(IRibbonControl control)
        {
            VMForm vmForm = GetFormRegion(control.Context as Inspector);
            if (vmForm == null)
            {
                // Error
                return;
            }
            vmForm.EditSubject();
        }

        public static void CallSender(IRibbonControl control)
        {
            bool bError, bIsVM;
            VoiceMessage vm;

            // Dialing proceeds only when the ribbon's inspector holds a voicemail item whose
            // property deserializes.
            InspectRibbon(control, out bError, out bIsVM, out vm);
            if (bError || !bIsVM || vm == null)
            {
                // Error couldn't deserialize a VM maybe?
                Log("CallSender: could not deserialize VM!");
                return;
            }
            PCMTapi.Instance.MakeCall(vm.Sender.CanonicalNumber, vm.Sender.Name);
        }

        #endregion

        #region UI Changes
        public static void ChangeSubject(string msgId, string subject)
        {
            // Updates the subject in server-side storage only; no Outlook item is touched here.
            VoiceMailStorage.Instance.SetMessageSubject(UserConfig.Instance.UserDN, msgId, subject);
        }

        public static void ChangeHeard(string msgId, bool bHeard)
        {
            // Sets the heard state in server-side storage only, for the single message id given.
            VoiceMailStorage.Instance.SetMessagesHeard(UserConfig.Instance.UserDN, new String[] { msgId }, bHeard);
        }
        #endregion

        #region Pane UI Helpers
        /// <summary>
        /// Returns the first VMForm among the inspector's form regions, or null when there is none.
        /// </summary>
        public static VMForm GetFormRegion(Inspector inspector)
        {
            VMForm region = null;
            WindowFormRegionCollection wfrc = Globals.FormRegions[inspector];
            foreach (IFormRegion fr in wfrc)
            {
                if (fr is VMForm)
                {
                    region = fr as VMForm;
                    break;
                }
            }
            return region;
        }

        /// <summary>
        /// Exact, case-sensitive match on the enum names; any other input, including null or
        /// "reply", gives Default.
        /// </summary>
        public static VMForm.Mode ModeFromString(string input)
        {
            VMForm.Mode mode = VMForm.Mode.Default;
            if (input == VMForm.Mode.Compose.ToString())
            {
                mode = VMForm.Mode.Compose;
            }
            else if (input == VMForm.Mode.Reply.ToString())
            {
                mode = VMForm.Mode.Reply;
            }
            else if (input == VMForm.Mode.ReplyAll.ToString())
            {
                mode = VMForm.Mode.ReplyAll;
            }
            else if (input == VMForm.Mode.Forward.ToString())
            {
                mode = VMForm.Mode.Forward;
            }
            return mode;
        }

        /// <summary>
        /// True only when the stored item carries a non-empty serialized message. Drafts from
        /// NewVoiceMail carry the XML in Body, not in the property, so they report false.
        /// </summary>
        public static bool IsReadMode(MailItem item)
        {
            RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
            rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
            RDOMail rdoMail = rdoSession.GetMessageFromID(item.EntryID, System.Type.Missing, System.Type.Missing);
           
            return !string.IsNullOrEmpty(GetUserProperty(rdoMail, PropMessage));
            }

        /// <summary>
        /// bError is set when the context is not an inspector or its item is not a MailItem. bIsVM
        /// comes from the message class alone, and vm stays null unless the item is a voicemail
        /// whose property deserializes. The COM references it took are released before returning.
        /// </summary>
        public static void InspectRibbon(IRibbonControl control, out bool bError, out bool bIsVM, out VoiceMessage vm)
        {
            bError = false; bIsVM = false; vm = null;
            Inspector inspector = control.Context as Inspector;
            if (inspector == null)
            {
                bError = true;
                return;
            }

            MailItem item = inspector.CurrentItem as MailItem;
            if (item == null)
            {
                bError = true;
                Marshal.ReleaseComObject(inspector);
                inspector = null;
                return;
            }

            bIsVM = (item.MessageClass == "IPM.Note.EvroTroVoicemail");
            if (bIsVM)
            {
                vm = DeserializeMessage(item);
            }
            Marshal.ReleaseComObject(item);
            item = null;

            Marshal.ReleaseComObject(inspector);
            inspector = null;
        }

        public static void ApplyColorScheme(Label label)
        {
            int colorScheme = 1; // Normal Theme applied
            try
            {
                // The 12.0 key is checked first; when it exists but has no Theme value, 1 is used
                // and the 14.0 key is not consulted.
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\12.0\Common"))
                {
                    if (key != null)
                    {
                        colorScheme = (int)key.GetValue("Theme", 1);
                    }
                    else
                    {
                        using (var key2 = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\14.0\Common"))
                        {
                            if (key2 != null)
                            {
                                colorScheme = (int)key2.GetValue("Theme", 1);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A non-integer registry value makes the cast throw; colorScheme was not yet
                // changed, so it stays 1.
                Log(string.Format("ApplyColorScheme failed: {0}", e.Message));
            }

            Color cDarkerBackColor, cDarkerForeColor;

            switch (colorScheme)
            {
                case 2: // Standard Theme applied
                case 3: // Custom Theme applied
                    cDarkerBackColor = Color.FromArgb(255, 210, 214, 225);
                    cDarkerForeColor = Color.FromArgb(255, 70, 70, 70);
                    break;
                default: // Sliver Theme applied
                    cDarkerBackColor = Color.FromArgb(255, 194, 217, 240);
                    cDarkerForeColor = Color.FromArgb(255, 21, 66, 139);
                    break;
            }
            label.BackColor = cDarkerBackColor;
            label.ForeColor = cDarkerForeColor;
        }

        /// <summary>
        /// Creates a plain note in Drafts with the file attached. When a folder is given, it copies
        /// the header fields from item, saves the note as sent and moves it there. Otherwise it
        /// prefixes the subject as a forward and shows the unsaved note. A null item only logs.
        /// </summary>
        public static void CreateItemAndAttachFile(MailItem item, MAPIFolder folder, string file)
        {
            if (item == null)
            {
                Log("CreateItemAndAttachFile: item is null.");
                return;
            }
            Log("Utils.CreateItemAndAttachFile: file=" + file);
            RDOSession rdoSession = Redemption.RedemptionLoader.new_RDOSession();
            rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
           
            RDOFolder rdoDrafts = rdoSession.GetDefaultFolder(RDODefaultFolders.olFolderDrafts);
          
            RDOMail tempItem = rdoDrafts.Items.Add("IPM.Note");
            tempItem.Attachments.Add(file,null, null,null);
            if (folder != null)
            {
                tempItem.Sent = true;

                tempItem.To = item.To;
                tempItem.Subject = item.Subject;
                tempItem.UnRead = item.UnRead;

                // Need to save because ReceivedTime and SentTime have to be set before setting File As properties.
                tempItem.SentOn = tempItem.ReceivedTime = item.SentOn;
                tempItem.SenderName = tempItem.SentOnBehalfOfName = item.SenderName;

                tempItem.Save();

                MAPIFolder drafts = Globals.ThisAddIn.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts);

                // The Outlook object is fetched by the saved EntryID so the move goes through the
                // Outlook object model; the item that Move returns is not kept.
                MailItem olItem = Globals.ThisAddIn.Inbox.Session.GetItemFromID(tempItem.EntryID, drafts.StoreID) as MailItem;
                olItem.Move(folder);
            }
            else
            {
                tempItem.Subject = CyleVia.Properties.LocalizableStrings.PrefixForward + item.Subject;
                // Display(true) opens the note modally, so this call blocks until the window
                // closes.
                tempItem.Display(true, null);
            }
        }
        #endregion
    }
}
