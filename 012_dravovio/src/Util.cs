/*
 * Two helpers that return strings: one looks up a per-user server name from an Active Directory
 * attribute, the other walks Outlook's contact folders into JSON. The directory lookup takes a
 * JSON login object, fills a missing domain or user from the current Windows session, binds over
 * LDAP with explicit credentials or the caller's identity, and searches by escaped account name.
 * The Outlook walk automates Outlook, writes the default contacts folder and its non-hidden
 * subfolders recursively as title, id and children nodes, then appends shared people folders from
 * the navigation pane unless a registry setting turns that off.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.DirectoryServices;
using System.Web.Script.Serialization;

namespace dravovio
{
    class Util
    {

        /// <summary>
        /// JSON shape read by the string overload; properties absent from the JSON stay null.
        /// </summary>
        public class LoginParam
        {
            public string UserName { get; set; }
            public string DomainName { get; set; }
            public string Password { get; set; }
        }

        public static string GetServerNameFromADAttribute(string strParam)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            LoginParam param = ser.Deserialize<LoginParam>(strParam);

            // Empty or missing domain and user default to the current Windows session; the
            // password stays as given, and an empty one selects the bind without credentials.
            if (string.IsNullOrEmpty(param.DomainName))
                param.DomainName = Environment.UserDomainName;
            if (string.IsNullOrEmpty(param.UserName))
                param.UserName = Environment.UserName;

            return GetServerNameFromADAttribute(param);
        }

        //Get the EvroTro server from the user's AD attributes
        public static string GetServerNameFromADAttribute(LoginParam param)
        {
            // Stays empty when no matching user is found or the user lacks the attribute; any
            // exception from binding or searching propagates to the caller.
            string result = "";

            try
            {
                DirectoryEntry dEntry;
                // With a password the bind uses the given user and password; otherwise it runs as
                // the current process identity.
                if (!string.IsNullOrEmpty(param.Password))
                {
                    dEntry = new DirectoryEntry("LDAP://" + param.DomainName, param.UserName, param.Password);
                }
                else
                {
                    dEntry = new DirectoryEntry("LDAP://" + param.DomainName);
                }

                dEntry.AuthenticationType = AuthenticationTypes.Secure;

                DirectorySearcher dSearcher = new DirectorySearcher(dEntry);
                // The account name is escaped before being spliced into the filter, so characters
                // such as * or ) match literally instead of changing the query; Subtree scope
                // searches everything below the bind root, and FindOne returns the first match or
                // null.
                dSearcher.Filter = "(&(objectClass=user)(SAMAccountName=" + EscapeLdapFilterValue(param.UserName) + "))";
                dSearcher.SearchScope = SearchScope.Subtree;

                SearchResult sResult = dSearcher.FindOne();

                if (sResult != null && sResult.Properties.Count > 0)
                {
                    DirectoryEntry d = sResult.GetDirectoryEntry();
                    if (d != null)
                    {
                        if (d.Properties.Contains("EvroTroServer"))
                        {
                            // Only the attribute's Value is read and converted to text.
                            result = d.Properties["EvroTroServer"].Value.ToString();
                        }
                        d.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Escapes the characters that carry meaning in LDAP search filters as a backslash plus two
        /// hex digits and leaves all others unchanged, so ab*(c) becomes ab\2a\28c\29. Null or
        /// empty input is returned as is.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append(@"\5c"); break;
                    case '*': sb.Append(@"\2a"); break;
                    case '(': sb.Append(@"\28"); break;
                    case ')': sb.Append(@"\29"); break;
                    case '\0': sb.Append(@"\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public static string GetOutlookFolders()
        {
            JsonObject jResults = new JsonObject();

            JsonArray jRootFolders = new JsonArray();
            // Failures opening Outlook or reading the contacts folder propagate, so JSON is
            // produced only when the walk completes.
            try
            {
                Microsoft.Office.Interop.Outlook.Application outlookObj = new Microsoft.Office.Interop.Outlook.Application();


                MAPIFolder contacts = outlookObj.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts);

                //contacts
                JsonObject jContacts = new JsonObject();
                jContacts.Add("title", contacts.Name);
                jContacts.Add("id", contacts.EntryID);
                // The child tree is built recursively, so the whole default contacts tree is
                // walked before shared folders are added.
                JsonArray jChildrenFolders = GetChildren(contacts.Folders);
                jContacts.Add("children", jChildrenFolders);

                jRootFolders.Add(jContacts);

                //shared contact folders
                if (!RegistryData.DoNotWalkSharedFolders)
                {
                    // Shared folders are appended at root level, after the default contacts node.
                    GetSharedOutlookFolders(outlookObj, ref jRootFolders);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            jResults.Add("OUTLOOKFOLDERS", jRootFolders);

            JsonTextWriter writer = new JsonTextWriter();
            // Each folder level adds two JSON nesting levels, the node object and its children
            // array, so this limit bounds how deep an exported tree may be.
            writer.MaxDepth = 100;
            JsonConvert.Export(jResults, writer);

            return writer.ToString();
        }

        //return all the childrend folders
        private static JsonArray GetChildren(Microsoft.Office.Interop.Outlook.Folders folders)
        {
            // Visits each non-hidden folder depth-first; a hidden folder is skipped together with
            // all its subfolders.
            JsonArray jChildrenFolders = new JsonArray();

            foreach (MAPIFolder folder in folders)
            {
                //skip hidden folders
                if (SkipSpecialFolder(folder) == true)
                {
                    continue;
                }

                JsonObject jFolder = new JsonObject();
                jFolder.Add("title", folder.Name);
                jFolder.Add("id", folder.EntryID);

                JsonArray jSubFolders = GetChildren(folder.Folders);
                jFolder.Add("children", jSubFolders);

                jChildrenFolders.Add(jFolder);
            }

            return jChildrenFolders;
        }

        private static void GetSharedOutlookFolders(Microsoft.Office.Interop.Outlook.Application outlookObj, ref JsonArray jRootFolders)
        {
            // Stays null if the active explorer or its contacts module can't be reached; that
            // failure is ignored and no shared folders are added.
            _ContactsModule oNavModule = null;

            try
            {
                Microsoft.Office.Interop.Outlook.Explorer activeExplorer = outlookObj.ActiveExplorer();
                oNavModule = (_ContactsModule)activeExplorer.NavigationPane.Modules.GetNavigationModule(
                    OlNavigationModuleType.olModuleContacts);
            }
            catch (System.Exception)
            {
            }

            try
            {
                if (oNavModule != null)
                {
                    // Navigation groups form a 1-based COM collection, hence the loop from 1 to
                    // Count inclusive; only the people-folders group is read.
                    for (int i = 1; i <= oNavModule.NavigationGroups.Count; i++)
                    {
                        if (oNavModule.NavigationGroups[i].GroupType == OlGroupType.olPeopleFoldersGroup)
                        {
                            Microsoft.Office.Interop.Outlook._NavigationGroup navGroup = oNavModule.NavigationGroups[i];
                            foreach (Microsoft.Office.Interop.Outlook.NavigationFolder nFolder in navGroup.NavigationFolders)
                            {
                                JsonObject jFolder = new JsonObject();
                                jFolder.Add("title", nFolder.DisplayName);
                                jFolder.Add("id", nFolder.Folder.EntryID);

                                // Shared folders are listed without their subfolders, so children
                                // is always an empty array here.
                                JsonArray jSubFolders = new JsonArray();
                                jFolder.Add("children", jSubFolders);

                                jRootFolders.Add(jFolder);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        private static bool SkipSpecialFolder(MAPIFolder folder)
        {
            // Reads the folder's hidden-attribute MAPI property through PropertyAccessor and
            // returns it; if the property is absent or null, or the read fails, the exception is
            // swallowed and the folder counts as visible.
            bool? fHidden ;

            try
            {
                string PR_ATTR_HIDDEN = "http://schemas.microsoft.com/mapi/proptag/0x10F4000B";
                fHidden = folder.PropertyAccessor.GetProperty(PR_ATTR_HIDDEN);
                return fHidden.Value;
            }
            catch (System.Exception)
            {
            }

            return false;
        }
    }
}
