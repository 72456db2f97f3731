/*
 * Wraps a contacts store type that is loaded at runtime, by reflection, from a DLL beside the
 * executing assembly. The constructor creates one instance of that type from the file name. Each
 * public method then forwards by name through InvokeMethod and returns the target's bool result. A
 * missing method or a thrown exception is traced and reported as false instead of being thrown.
 * The one exception is error text containing "Connection was closed", which ends the process with
 * exit code 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;


using EvroTro.CAS.Api.ContactUpload;

namespace SQLiteStoreInterface
{
    public class IContactsFile
    {
        /// <summary>
        /// Instance of the loaded store type; it is the target of every InvokeMethod call.
        /// </summary>
        object _classInstance;
        Type _type;

        public IContactsFile(string strFileName)
        {
            // Load DLL
            Assembly assemblyD = Assembly.LoadFrom(LibraryPath());

            // Get data store type.
            _type = assemblyD.GetType("SQliteStore.ContactsFile");

            // Create Instance

            _classInstance = Activator.CreateInstance(_type, new string[] { strFileName });
        }

        private string LibraryPath()
        {
            // CodeBase is a URI, so its path is unescaped. Fragment is appended so that a '#' in
            // the directory name, which URI parsing splits off, stays part of the path.
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path + uri.Fragment));

            // A 64-bit process loads the 64-bit DLL from a subfolder. Otherwise it loads the DLL
            // next to the assembly.
            if (System.Environment.Is64BitProcess)
            {
                string strFileName = @"ContactUploadStorage\ContactUploadStorage64.dll";
                return Path.Combine(path, strFileName);
            }
            else
            {
                string strFileName = @"ContactUploadStorage.dll";
                return Path.Combine(path, strFileName);
            }
        }

        /// <summary>
        /// The target must return bool, because the result is cast. For example, a missing method
        /// or a failed call both give false.
        /// </summary>
        private bool InvokeMethod(string methodName, Object[] args = null)
        {
            bool retval = false;

            MethodInfo _method = _type.GetMethod(methodName);

            if (_method != null)
            {
                try
                {
                    retval = (bool)_method.Invoke(_classInstance, args);

                }
                catch (Exception e)
                {
                    EvroTro.Tracing.ShoreTrace.TraceLn("Exception while executing method = " + methodName);                    
                    if (args != null) EvroTro.Tracing.ShoreTrace.TraceLn("Method argument count is " + args.Length);
                    EvroTro.Tracing.ShoreTrace.TraceLn("IContactsFile Invoker : Exception:" + e.ToString());
                    if (e.ToString().Contains("Connection was closed"))
                    {
                         EvroTro.Tracing.ShoreTrace.TraceLn("DB connection closed. Exiting the process");
                         // Exit stops the process here, so callers never receive a result.
                         System.Environment.Exit(100);
                    }
                }
            }
            else
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("IContactsFile Invoker : Method not found:" + methodName);
            }
            return retval;
        }

        /// <summary>
        /// Packs the arguments into the array that Invoke expects. For example, getArgs(sSource)
        /// gives a one-element array.
        /// </summary>
        private Object[] getArgs(params Object[] args)
        {
            return args;
        }

        public bool IsBad()
        {
            return InvokeMethod("IsBad");
        }

        public bool Failed()
        {
            return InvokeMethod("Failed");
        }

        public bool Reinit()
        {
            return InvokeMethod("Reinit");
        }

        public bool Close()
        {
            return InvokeMethod("Close");
        }

        public bool SetTimestamp(string sSource, string sTimestamp)
        {
            return InvokeMethod("SetTimestamp", getArgs(sSource, sTimestamp));
        }

        public bool GetContacts(string sSource, out string sTimestampStart, out string sTimestampEnd, out List<ContactData> contacts)
        {
            // The nulls hold slots for the three out parameters. After Invoke, reflection writes
            // their values back into this array. If the call failed, the slots stay null.
            object[] args = getArgs(sSource, null, null, null);

            bool retval = InvokeMethod("GetContacts", args);

            sTimestampStart = (string) args[1];

            sTimestampEnd = (string) args[2];

            contacts = (List<ContactData>) args[3];

            return retval;
        }

        public bool DeleteContact(string sSource, ContactData cd)
        {
            return InvokeMethod("DeleteContact", getArgs(sSource, cd));
        }

        public bool UpdateContact(string sSource, string sTimestamp, ContactData cd)
        {
            return InvokeMethod("UpdateContact", getArgs(sSource, sTimestamp, cd));
        }

        public bool UpdateContacts(string sSource, string sTimestamp, List<ContactData> contacts)
        {
            return InvokeMethod("UpdateContacts", getArgs(sSource, sTimestamp, contacts));
        }

        public bool DeleteAllContacts(string sSource)
        {
            return InvokeMethod("DeleteAllContacts", getArgs(sSource));
        }

        public bool CheckContactById(string sSource, string sContactID)
        {
            return InvokeMethod("CheckContactById", getArgs(sSource, sContactID));
        }

    } // class
} // namespace
