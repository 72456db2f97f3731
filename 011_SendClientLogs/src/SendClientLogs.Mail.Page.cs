/*
 * Gathers diagnostic material for the client: a new environment report, a recursive registry dump,
 * a list of running processes, logs filtered by date, settings XML, crash dumps and mail-folder
 * files. It packs them into one zip archive and can open a mail message with the archive attached.
 * Both entry points, the wizard's Next handler and FromConsoleZipAndMail, turn the chosen days
 * into yyMMdd strings and call ZipAndMailLogs, which runs every collector in a fixed order. The
 * collectors share one growing activity-log string and one file list; each returns the updated
 * text and appends paths to the list. The registry dump must run before the mail-folder path and
 * archive name are built, because it fills the static UserDN.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Principal;
using Microsoft.Win32;
using System.Management;
using Ionic.Zip;
using System.Globalization;
using SendClientLogs.Properties;
using EvroTro.PCM.Utils;
using Microsoft.SystemCenter.Zeus.CustomUI.Wizards;

namespace SendClientLogs
{
    public partial class SendClientLogsMailPage : SetupWizardPage
    {
        /// <summary>
        /// Set to true only by the console constructor, which does not call InitializeComponent.
        /// Every use of the progress bar and label is therefore guarded by this flag.
        /// </summary>
        private bool runAsConsole;

        const int HowDeepToScan = 8;
        public static StringBuilder _fileListView = new StringBuilder();

        /// <summary>
        /// Holds the full path of the last archive built by ZipAndMailLogs. It is static, so
        /// ZipPath can read it without a page instance, and it stays empty until a run reaches the
        /// zipping step.
        /// </summary>
        public static string m_zipPath = string.Empty;
        /// <summary>
        /// Filled as a side effect of the registry dump when a value named UserDN is found. It then
        /// names the mail-folder subdirectory and prefixes the archive name, and it keeps its
        /// earlier value, empty at start, when no such value exists.
        /// </summary>
        public static string UserDN = string.Empty;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SendClientLogsMailPage()
        {
            InitializeComponent();

            // Only the designer-built page reacts to the wizard's Next button; the console
            // constructor registers no handler, so console runs go through FromConsoleZipAndMail
            // instead.
            WizardNext += SendClientLogsMailPage_WizardNext;
        }

        public SendClientLogsMailPage(bool console)
        {
            // Without InitializeComponent the radio buttons, progress bar and label stay null. The
            // runAsConsole checks and the radioButton2 null check in ZipAndMailLogs depend on
            // this.
            runAsConsole = console; //Does this Page need to be visible?
        }

        /// <summary>
        /// Options offered on this page.
        /// </summary>
        public enum SelectedOptionEnum
        {
            radioButton1,
            redioButton2
        }

        /// <summary>
        /// Set if first radio button is selected when this page is active.
        /// </summary>
        public SelectedOptionEnum SelectedOption
        {
            // Any state other than radioButton1 being checked, including neither button checked,
            // reads as redioButton2.
            get { return radioButton1.Checked ? SelectedOptionEnum.radioButton1 : SelectedOptionEnum.redioButton2; }
            set
            {
                // Checking one button is enough, because radio buttons in the same container
                // uncheck each other automatically.
                if (value == SelectedOptionEnum.radioButton1)
                    radioButton1.Checked = true;
                else
                    radioButton2.Checked = true;
            }
        }

        /// <summary>
        /// Static, so every page instance and any caller read and replace the same builder.
        /// </summary>
        public static StringBuilder fileListView
        {
            get { return _fileListView; }
            set { _fileListView = value; }
        }
        public static string ZipPath
        {
            get { return m_zipPath; }
        }
        /// <summary>
        /// Performs the corresponding operation based on what radio button is chosen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendClientLogsMailPage_WizardNext(object sender, WizardEventArgs e)
        {
            // The date page's Dates string is split on spaces into yyMMdd strings;
            // RemoveEmptyEntries drops doubled or trailing spaces, so no empty pattern reaches the
            // collectors, where it would match every file.
            string[] dates = SendClientLogsDatePage.Dates.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // An empty location makes ZipAndMailLogs save the archive in the client's Logs
            // directory.
            ZipAndMailLogs(dates, string.Empty);
        }
        /// <summary>
        /// Grab date format from user and send back to the code for creating zip file
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void FromConsoleZipAndMail(string startDate, string endDate, string location)
        {
            // ParseExact throws a FormatException for anything other than six digits in yyMMdd
            // form. The invariant culture keeps the parse independent of the machine's regional
            // settings.
            DateTime startDt = DateTime.ParseExact(startDate, "yyMMdd",CultureInfo.InvariantCulture);
            List<string> dates = new List<string>();
            //If there is an end date, create array of dates
            if (!string.IsNullOrEmpty(endDate))
            {
                DateTime endDt = DateTime.ParseExact(endDate, "yyMMdd", CultureInfo.InvariantCulture);
                // The range is inclusive: a start and an end three days apart give four entries.
                // An end before the start gives an empty list, and ZipAndMailLogs then runs with
                // no dates.
                for (DateTime date = startDt; date <= endDt; date = date.AddDays(1))
                    dates.Add(date.ToString("yyMMdd"));
            }
            //Else if no end date, set the call back to the single date chosen
            else
                dates.Add(startDate);

            // Reversing puts the newest day first, so the selected-dates line of the activity log
            // and the per-date searches run from the latest day back to the first.
            dates.Reverse();
            ZipAndMailLogs(dates.ToArray(), location);
        }
        /// <summary>
        /// Builds a plain-text summary of the OS, its bitness, system paths, processor count,
        /// current user and each logical drive. The outer catch returns whatever was appended
        /// before a failure instead of throwing.
        /// </summary>
        private string SystemInformation()
        {
            StringBuilder systemInformation = new StringBuilder(string.Empty);
            try
            {
                systemInformation.AppendFormat("Operation System:  {0}\n", Environment.OSVersion);
                if (Environment.Is64BitOperatingSystem)
                    systemInformation.AppendFormat("\t\t  64 Bit Operating System\n");
                else
                    systemInformation.AppendFormat("\t\t  32 Bit Operating System\n");

                systemInformation.AppendFormat("SystemDirectory:  {0}\n", Environment.SystemDirectory);
                systemInformation.AppendFormat("ProcessorCount:  {0}\n", Environment.ProcessorCount);
                systemInformation.AppendFormat("UserDomainName:  {0}\n", Environment.UserDomainName);
                systemInformation.AppendFormat("UserName: {0}\n", Environment.UserName);
                systemInformation.AppendFormat("LogicalDrives:\n");
                foreach (DriveInfo di in DriveInfo.GetDrives())
                {
                    try
                    {
                        // Reading the label or sizes of a drive that is not ready, such as an
                        // empty optical drive, throws; the inner catch skips just that drive and
                        // keeps the rest.
                        systemInformation.AppendFormat("\t Drive: {0}\n\t\t VolumeLabel: {1}\n\t\t DriveType: {2}\n\t\t DriveFormat: {3}\n\t\t TotalSize: {4}\n\t\t AvailableFreeSpace: {5}\n",
                            di.Name, di.VolumeLabel, di.DriveType, di.DriveFormat, di.TotalSize, di.AvailableFreeSpace);
                    }
                    catch { }
                }
                systemInformation.AppendFormat("SystemPageSize:  {0}\n", Environment.SystemPageSize);
                systemInformation.AppendFormat("Version:  {0}", Environment.Version);
            }
            catch { }

            return systemInformation.ToString();
        }
        /// <summary>
        /// Rewrites CurrentRunningProcesses.log in the client's Logs folder with one line per
        /// process and returns its path for the archive. The file is rebuilt on every run, so it
        /// holds only the current snapshot.
        /// </summary>
        private string getProcessInfo()
        {
            string path = RegistryData.ClientOutputDirectory;
            path = path + "\\Logs\\CurrentRunningProcesses.log";
            if (File.Exists(path))
                File.Delete(path);
            using (StreamWriter writer = File.CreateText(path))
            {
                foreach (Process proc in Process.GetProcesses())
                {
                    try
                    {
                        writer.Write("Process: {0} ID: {1} ", proc.ProcessName, proc.Id);
                        // StartTime and TotalProcessorTime throw for processes the current user
                        // cannot open. Such a process keeps the name and ID already written by the
                        // first Write, followed by the fallback text on the same line.
                        writer.WriteLine("Start Time: {0} CPU Time: {1} Virtual Memory Allocated: {2}", proc.StartTime, proc.TotalProcessorTime, proc.VirtualMemorySize64);
                    }
                    catch (Exception)
                    {
                        writer.WriteLine("Could not access details of this process");
                    }
                }
            }
            return path;
        }
        /// <summary>
        /// Lists every property of every instance of the WMI class named by stringIn, one "Name:
        /// value" line each, with a blank line after each instance.
        /// </summary>
        private string DeviceInformation(string stringIn)
        {
            StringBuilder deviceInformation = new StringBuilder(string.Empty);
            ManagementClass processorClass = new ManagementClass(stringIn);
            ManagementObjectCollection collection = processorClass.GetInstances();
            // Property names come from the class definition, and each instance is then looked up
            // by those names.
            PropertyDataCollection propertyCollection = processorClass.Properties;
            foreach (ManagementObject queryObject in collection)
            {
                foreach (PropertyData property in propertyCollection)
                {
                    try
                    {
                        // A property whose value is null throws on ToString; the empty catch drops
                        // only that line and continues with the next property.
                        deviceInformation.AppendLine(property.Name + ":  " + queryObject.Properties[property.Name].Value.ToString());
                    }
                    catch
                    { }
                }
                deviceInformation.AppendLine();
            }
            return deviceInformation.ToString();
        }
        /// <summary>
        /// Appends every non-null value of the key to RegistryDump.txt as "key name value". The
        /// file is opened in append mode for each key so that the recursive walk builds one file;
        /// this method never truncates it.
        /// </summary>
        private void processValueNames(RegistryKey Key)
        {
            using (StreamWriter outFile =
                File.AppendText(RegistryData.ClientOutputDirectory + "\\Logs\\RegistryDump.txt"))
            {
                string[] ValueNames = Key.GetValueNames();
                if (ValueNames != null && ValueNames.Length > 0)
                {
                    foreach (string name in ValueNames)
                    {
                        object value = Key.GetValue(name);
                        // Values that read as null are skipped, so they appear neither in the file
                        // nor as UserDN.
                        if (value == null) continue;
                        // The last key visited that holds this value wins. This is why the
                        // registry dump has to finish before ZipAndMailLogs builds the mail-folder
                        // path and the archive name.
                        if (name == "UserDN")
                            UserDN = value.ToString();
                        outFile.WriteLine(Key.Name + " " + name + " " + value.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Walks the key tree depth first. A key without subkeys contributes only its values; a key
        /// with subkeys first has each subkey written out and then its own values. A failure on one
        /// subkey is printed to the console and the walk continues with the next sibling.
        /// </summary>
        public void OutputRegKey(RegistryKey Key)
        {
            try
            {
                string[] SubKeyNames = Key.GetSubKeyNames();
                // GetSubKeyNames returns an empty array for a leaf key, so the Length test
                // decides; such a key is written and the method returns at once.
                if (SubKeyNames == null || SubKeyNames.Length == 0)
                {
                    processValueNames(Key);
                    return;
                }
                foreach (string SubKeyName in SubKeyNames)
                {                   
                    try
                    {
                        // Any exception while opening this subkey or walking it is printed, and
                        // that whole branch is left out of the dump. The subkey is only read.
                        RegistryKey SubKey = Key.OpenSubKey(SubKeyName);
                        OutputRegKey(SubKey);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                {
                    // Runs after the loop, so a key's own values follow those of all its
                    // descendants in the file.
                    processValueNames(Key);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns the part after the last backslash, but only when the path names an existing
        /// file; otherwise the input comes back unchanged. For an existing "C:\Logs\a.log" it
        /// returns "a.log".
        /// </summary>
        public static string ExtractFilename(string filepath)
        {
            int startIndex = filepath.LastIndexOf('\\');

            if (File.Exists(filepath))
                return filepath.Substring(startIndex + 1);
            else
                return filepath;
        }
        /// <summary>
        /// Keeps tracking of files part of zip file and activity in each method
        /// </summary>
        public static string addToActivityLog(string activityLog, string text)
        {
            // "hh" is a 12-hour clock with no AM/PM marker, so morning and evening times read
            // alike.
            string format = "hh:mm:ss.fff ";
            // Each call returns a new string. Callers must keep the returned value, as every
            // collector does by reassigning activityLogText.
            return activityLog + DateTime.Now.ToString(format) + text + Environment.NewLine;
        }
        /// <summary>
        /// Collects all the log files and prepare the emailbody and path for zip file
        /// </summary>
        private void ZipAndMailLogs(string[] dateRange, string location)
        {
            string dir1 = RegistryData.ClientOutputDirectory;
            dir1 = dir1 + "\\Logs";
            string dir2 = RegistryData.ClientInstallDir;
            // Joined without a separator, so ClientInstallDir must end with one for this to name
            // its Logs subfolder.
            dir2 = dir2 + "Logs";
            string dir3 = RegistryData.ClientOutputDirectory + "\\";
            // The temp folder is searched twice: once for STPresent logs and once for .dmp files.
            string dir4 = Path.GetTempPath();
            string dir5 = RegistryData.ClientOutputRoamingDirectory;
            string EnvLog = dir1 + "\\EnvironmentInfo.log";
            // Fixed path of one browser local-storage file under the roaming directory; it is
            // listed only if it exists.
            string localStorageFile = RegistryData.ClientOutputRoamingDirectory + "\\User Data\\Default\\Local Storage\\chrome-extension_manhattan_0.localstorage";
            // Starts as null. String concatenation treats null as empty, so the first entry simply
            // starts the text.
            string activityLogText = null;
            // Activity.log is created with a header at the start and filled only at the end, after
            // zipping, so it can record every step.
            string actvLog = dir1 + "\\Activity.log";

            //Create Log directory if it doesn't already exist
            if (!Directory.Exists(dir1))
                Directory.CreateDirectory(dir1);
            //Create/Delete and initialize the activity log file.
            activityLogText = createActivityLogFile(activityLogText, actvLog);
            //Create/Delete and write to RegistryDump.txt file
            string RegDump = getRegistryDump(dir1);
            //Create/Delete and write the environment info in the file
            activityLogText = createEnvironmentInfoFile(activityLogText, EnvLog);
            
            //Create the outlookFolders/contact.sql3 path inside roamingdirectory.
            dir5 = dir5 + "\\" + UserDN + "\\outlookFolders";

            // Each array stays null when its directory is missing, and that null later produces a
            // "does not exist" line instead of a search.
            string[] fileEntries1 = null;
            string[] fileEntries2 = null;
            string[] fileEntries3 = null;
            string[] fileEntries4 = null;
            string[] fileEntries5 = null;//located at Roamingdirectory
            string[] fileEntries6 = null;//crash dumps of the executables
            if (Directory.Exists(dir1)) fileEntries1 = Directory.GetFiles(dir1);
            if (Directory.Exists(dir2)) fileEntries2 = Directory.GetFiles(dir2);
            if (Directory.Exists(dir3)) fileEntries3 = Directory.GetFiles(dir3);
            if (Directory.Exists(dir4)) fileEntries4 = Directory.GetFiles(dir4);
            // Null when no dump of any watched executable is found in the configured crash-dump
            // folders.
            fileEntries6 = CollecctDumpFiles();
            // Read after dir5 has been extended with UserDN, which the registry dump filled.
            if (Directory.Exists(dir5)) fileEntries5 = Directory.GetFiles(dir5);
            
            activityLogText = activityLogText + "*******************************************" + Environment.NewLine + "Gathering the list of files" + Environment.NewLine + "Selected Dates:(MM-dd-yyyy) ";

            // Each date is parsed again here, so a malformed entry throws before any file is
            // collected.
            for (int i = 0; i < dateRange.Length; i++)
                activityLogText += DateTime.ParseExact(dateRange[i], "yyMMdd", CultureInfo.InvariantCulture).ToString("MM-dd-yyyy ");
            
            activityLogText = activityLogText + Environment.NewLine + "*******************************************" + Environment.NewLine;
            // A path can be added more than once if several collectors pick it, and every entry is
            // tried in the zip loop.
            List<string> listFiles = new List<string>();
            // These yyyy_MM_dd strings come from the date page's calendar selection, not from
            // dateRange. They build the archive name, on console runs as well.
            string[] selectedDateRange = FormatDatesCollection(SendClientLogsDatePage.SelectedDates).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The environment report and the registry dump are always listed, even if writing them
            // failed.
            listFiles.Add(EnvLog);
            activityLogText = addToActivityLog(activityLogText, "EnvironmentInfo.log added to list");
            listFiles.Add(RegDump);
            activityLogText = addToActivityLog(activityLogText, "RegistryDump.txt added to list");
            if (File.Exists(localStorageFile))
            {
                listFiles.Add(localStorageFile);
                activityLogText = addToActivityLog(activityLogText, "Local storage file added to list");
            }
            else
            {
                activityLogText = addToActivityLog(activityLogText, "Local storage file not found");
            }

            //Get Process info
            string procInfo = getProcessInfo();
            // The process list is always rebuilt and listed, before any directory search.
            listFiles.Add(procInfo);
            activityLogText = addToActivityLog(activityLogText, "CurrentRunningProcesses.log added to list");

            activityLogText = addToActivityLog(activityLogText, "Looking into the directory: " + dir1 + " for Connect.log, CASConnHostAddIn.log, ContactUploadCmd.log, PresenceBubbleApp.log, Presenter.log, CyleVia.log and UCBAddIn.log");
            //Get the all selected dateranges logs
            if (fileEntries1 != null)
                activityLogText = checkForLogs(dateRange, dir1, activityLogText, fileEntries1, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, dir1 + " Directory does not exist");

            activityLogText = addToActivityLog(activityLogText, "Looking into the directory: " + dir2);
            //Get the all selected dateranges client musac file
            if (fileEntries2 != null)
                activityLogText = checkdir2(dateRange, dir2, activityLogText, fileEntries2, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, dir2 + " Directory does not exist");

            //Collect xml files
            activityLogText = addToActivityLog(activityLogText, "Looking into the directory: " + dir3 + " for .xml files");
            if (fileEntries3 != null)
                activityLogText = checkForXmlFiles(dir3, activityLogText, fileEntries3, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, dir3 + " Directory does not exist");

            //Get the debug files
            activityLogText = addToActivityLog(activityLogText, "Looking into the directory: " + dir4 + " for STPresent-XX.log");
            if (fileEntries4 != null)
                activityLogText = checkForSTPresentLogs(dateRange, dir4, activityLogText, fileEntries4, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, dir4 + " Directory does not exist");
            
            //NWjs crash dump
            activityLogText = addToActivityLog(activityLogText, "Looking into the directory: " + dir4 + " for NWjs Crash Dump files");
            // fileEntries4 serves here only as proof that the temp folder exists; the dump search
            // lists the *.dmp files itself.
            if (fileEntries4 != null)
                activityLogText = checkForNWjsCrashDump(dateRange, dir4, activityLogText, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, dir4 + " Directory does not exist");

            //exe crashdump
            activityLogText = addToActivityLog(activityLogText, "Looking for .exe dump files");
            if (fileEntries6 != null)
                activityLogText = checkForExeCrashDump(dateRange, activityLogText, fileEntries6, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, "Path to .exe dump files does not exist");

            //checking for outlook log files and json file
            activityLogText = addToActivityLog(activityLogText, "Looking into the directory: " + dir5 + " for contact.sql3 and outlookFolders.json");
            if (fileEntries5 != null)
                activityLogText = checkForOutlookLogs(dir5, activityLogText, fileEntries5, listFiles);
            else
                activityLogText = addToActivityLog(activityLogText, dir5 + " Directory does not exist");

            string temp = string.Empty;
            if (selectedDateRange.Length > 0)
                temp = selectedDateRange[0];
            // With more than one selected day the name part is "last_first": three selected days
            // give the third day, an underscore, then the first. One day gives just that day, and
            // none gives an empty part.
            if (selectedDateRange.Length > 1)
                temp = selectedDateRange[selectedDateRange.Length - 1] + "_" + temp;

            // For example, UserDN "u1" and one selected day give "u1_Logs_", then that day in
            // yyyy_MM_dd form, then ".zip".
            string zipFileName = string.Format("{0}_Logs_{1}.zip", UserDN, temp);
            activityLogText = addToActivityLog(activityLogText, "Setting the zipfile name to: " + zipFileName);
           
            string zipPath = string.Empty;
            if (listFiles.Count > 0)
            {
                // Setup and configure the Progress bar and lable
                if (!runAsConsole)
                {
                    // The maximum starts at the number of listed files; each failed add lowers it
                    // again below.
                    m_progressBar.Visible = true;
                    m_progressBar.Maximum = listFiles.Count;
                    m_labelProgress.Visible = true;
                }

                // A console-supplied location replaces the Logs folder as the archive's directory,
                // and the file name is joined after a backslash.
                zipPath = ((string.IsNullOrEmpty(location)) ? dir1 : location) + "\\" + zipFileName;
                // Published through the static ZipPath before the archive exists on disk.
                m_zipPath = zipPath;
                activityLogText = addToActivityLog(activityLogText, "path for saving zipfile is set to: " + m_zipPath);
                using (ZipFile zip = new ZipFile())
                {
                    // Set the ZipProgress handler
                    if (!runAsConsole)
                        zip.AddProgress += zip_AddProgress;
                    activityLogText = activityLogText + "*******************************************" + Environment.NewLine + "Started to add files to zip..." + Environment.NewLine + "*******************************************" + Environment.NewLine;
                    foreach (String eachfilename in listFiles)
                    {
                        // Any exception from AddFile is swallowed. The file is left out, nothing
                        // is logged for it, and the progress maximum drops by one so the bar can
                        // still fill.
                        try
                        {
                            // The empty directory path stores each file at the archive root under
                            // its bare name.
                            zip.AddFile(eachfilename, "");
                            activityLogText = addToActivityLog(activityLogText, ExtractFilename(eachfilename) + " successfully added to zip");
                        }
                        catch (Exception)
                        {
                            // Remove entry name from statusbar if adding it was not successful
                            if (!runAsConsole)
                                m_progressBar.Maximum -= 1;
                        }
                    }

                    // The archive is complete on disk before the activity log is written, so the
                    // log can report every file that went in.
                    zip.Save(zipPath);
                }

                // This entry is part of the text written below, so Activity.log ends with it.
                activityLogText = addToActivityLog(activityLogText, "Writing all logs to Activity.log file");
                // Appends to the header that createActivityLogFile wrote at the start of the run.
                using (StreamWriter outFile =
                    File.AppendText(actvLog))
                {
                    outFile.WriteLine(activityLogText);
                    outFile.WriteLine("ServerName:" + RegistryData.ServerName);
                    outFile.WriteLine("Activity.log will be added to zip shortly");
                }
                // Reopens the saved archive to add Activity.log, whose content depends on the
                // zipping that just finished. Save without a name writes back to the same path.
                using (ZipFile zip = ZipFile.Read(zipPath))
                {
                    zip.AddFile(actvLog, "");
                    zip.Save();
                }

            }
            // The null check skips mailing on console runs, whose controls are never created.
            // Otherwise the mail is offered only when the second option is chosen and something
            // was collected, which also guarantees that zipPath is set.
            if (radioButton2 != null && radioButton2.Checked && listFiles.Count > 0)
            {
                // Create mail and add file to be attached to email.
                MapiMailMessage message = new
                   MapiMailMessage(LocalizableStrings.EmailSubject, LocalizableStrings.EmailBody);
                string emailTo = LocalizableStrings.EmailToAlpha;
                // The server name is lower-cased and compared to one fixed alpha server name. An
                // exact match keeps the alpha recipient, and any other server selects the
                // production one; ServerName must not be null here.
                if (!(RegistryData.ServerName.ToLower()).Equals("clientstart.alpha.example"))
                {
                    emailTo = LocalizableStrings.EmailToProd;
                }
                message.Recipients.Add(emailTo);
                message.Files.Add(zipPath);

                //Show email
                message.ShowDialog();
            }
        }

        /// <summary>
        /// Collecting the required outlook files (outlookFolders.json and Contact.sql3)
        /// </summary>
        /// <returns></returns>
        private static string checkForOutlookLogs(string dir5, string activityLogText, string[] fileEntries5, List<string> listFiles)
        {
            // Both flags start false. A flag turns true when the name of any collected file
            // contains its key.
            Dictionary<string, bool> requiredOutlookFiles = new Dictionary<string, bool>();
            requiredOutlookFiles.Add("Contact", false);
            requiredOutlookFiles.Add("outlookFolders", false);

            // Every existing file in the folder is added, not just the two named ones; the flags
            // only decide which NOT FOUND lines are logged.
            foreach (string fileName in fileEntries5)
            {
                if (File.Exists(fileName))
                {
                    listFiles.Add(fileName);
                    for (int i1 = 0; i1 < requiredOutlookFiles.Count(); i1++)
                    {
                        string topKey = requiredOutlookFiles.ElementAt(i1).Key;
                        if (ExtractFilename(fileName).Contains(topKey))
                        {
                            requiredOutlookFiles[topKey] = true;
                        }
                    }
                    activityLogText = addToActivityLog(activityLogText, ExtractFilename(fileName) + " found and added to list");
                }
            }
            foreach (string key in requiredOutlookFiles.Keys)
            {
                if (!requiredOutlookFiles[key])
                    activityLogText = addToActivityLog(activityLogText, key + " NOT FOUND");
            }
            return activityLogText;
        }
        /// <summary>
        /// will try serach difere .dmp file based on the selected date.
        /// </summary>
        /// <param name="dateRange"></param>
        /// <param name="activityLogText"></param>
        /// <param name="fileEntries6"></param>
        /// <param name="listFiles"></param>
        /// <returns></returns>
        private static string checkForExeCrashDump(string[] dateRange, string activityLogText, string[] fileEntries6, List<string> listFiles)
        {
            activityLogText = addToActivityLog(activityLogText, "Looking for .exe dump files");
            bool found = false;
            // Each dump is added at most once, because the inner loop breaks at the first date
            // that matches.
            foreach (string fileName in fileEntries6)
            {
                {
                    Regex reg;
                    for (int i1 = 0; i1 < dateRange.Length; i1++)
                    {
                        reg = new Regex(dateRange[i1]);
                        // The last write time formatted as yyMMdd has exactly six digits and the
                        // pattern is six plain digits, so the regex match amounts to equality of
                        // the two dates.
                        string fileDate = File.GetLastWriteTime(fileName).ToString("yyMMdd");
                        if (reg.Match(fileDate).Success)
                        {
                            found = true;
                            listFiles.Add(fileName);
                            activityLogText = addToActivityLog(activityLogText, ExtractFilename(fileName) + " found and added to list");
                            break;
                        }
                    }
                }
            }
            // A single summary line is logged, and only when no dump matched any date.
            if(!found)
                activityLogText = addToActivityLog(activityLogText, ".exe Dump files NOT FOUND");
            return activityLogText;
        }
        /// <summary>
        /// will try serach difere .dmp file based on the selected date
        /// </summary>
        /// <param name="dateRange"></param>
        /// <param name="dir4"></param>
        /// <param name="activityLogText"></param>
        /// <param name="listFiles"></param>
        /// <returns></returns>
        private static string checkForNWjsCrashDump(string[] dateRange, string dir4, string activityLogText, List<string> listFiles)
        {
            DirectoryInfo dInfo1 = new DirectoryInfo(dir4);
            // Only *.dmp files directly in the temp folder are listed; subfolders are not
            // searched.
            FileInfo[] dmpFileList = dInfo1.GetFiles("*.dmp");

            for (int i2 = 0; i2 < dateRange.Length; i2++)
            {
                bool found = false;
                DateTime requiredDate = DateTime.ParseExact(dateRange[i2], "yyMMdd", CultureInfo.InvariantCulture);
                // The Date comparison alone decides the match, so a dump counts for a day when it
                // was last written at any time within that local calendar day.
                foreach (FileInfo file in dmpFileList.Where(x => x.LastWriteTime.Year == requiredDate.Year && x.LastWriteTime.Month == requiredDate.Month && x.LastWriteTime.Date == requiredDate.Date))
                {
                    found = true;
                    string filename = dir4 + file.Name;
                    listFiles.Add(filename);
                    activityLogText = addToActivityLog(activityLogText, file.Name + " found for Date: " + DateTime.ParseExact(dateRange[i2], "yyMMdd", CultureInfo.InvariantCulture).ToString("MM-dd-yyyy") + " and added to list");
                }
                // Logged once per date that has no matching dump, so missing days show up
                // individually.
                if (!found)
                    activityLogText = addToActivityLog(activityLogText, "Crash Dump File NOT FOUND for Date: " + DateTime.ParseExact(dateRange[i2], "yyMMdd", CultureInfo.InvariantCulture).ToString("MM-dd-yyyy"));
            }
            return activityLogText;
        }
        /// <summary>
        /// Collect the required Log
        /// </summary>
        /// <returns></returns>
        private static string checkForSTPresentLogs(string[] dateRange, string dir4, string activityLogText, string[] fileEntries4, List<string> listFiles)
        {
            // For each date at most one STPresent log is taken: the first file in fileEntries4
            // that matches both the name pattern and the date.
            for (int inner = 0; inner < dateRange.Length; inner++)
            {
                bool found = false;
                Regex reg = new Regex(dateRange[inner]);
                foreach (string fileName in fileEntries4)
                {
                    DateTime fileWriteTime = File.GetLastWriteTime(fileName);
                    // The year keeps all four digits, giving yyyyMMdd. The yyMMdd pattern
                    // therefore matches from the third character onward, for instance "20"
                    // followed by the six-digit date string.
                    string dateTime1 = string.Format("{0:00}{1:00}{2:00}", fileWriteTime.Year, fileWriteTime.Month, fileWriteTime.Day);
                    Match mm = reg.Match(dateTime1);
                    // The pattern accepts "STPresent-", two digits, any one character and then
                    // "Log" with exactly that case, found anywhere in the full path.
                    Regex reg1 = new Regex("STPresent-[0-9][0-9].Log");
                    if (reg1.Match(fileName).Success && mm.Success)
                    {
                        found = true;
                        listFiles.Add(fileName);
                        activityLogText = addToActivityLog(activityLogText, ExtractFilename(fileName) + " found and added to list");
                        break;
                    }
                }
                if (!found)
                    activityLogText = addToActivityLog(activityLogText, "STPresent-XX.log NOT FOUND for date: " + DateTime.ParseExact(dateRange[inner], "yyMMdd", CultureInfo.InvariantCulture).ToString("MM-dd-yyyy"));
            }

            return activityLogText;
        }
        /// <summary>
        /// Collect xml file from current execution directory
        /// </summary>
        /// <returns></returns>
        private static string checkForXmlFiles(string dir3, string activityLogText, string[] fileEntries3, List<string> listFiles)
        {
            bool found = false;
            foreach (string fileName in fileEntries3)
            {
                // A plain substring test on the full path, so any name containing ".xml"
                // qualifies, not only names ending in it.
                if (fileName.Contains(".xml"))
                {
                    found = true;
                    listFiles.Add(fileName);
                    activityLogText = addToActivityLog(activityLogText, ExtractFilename(fileName) + " found and added to list");
                }
            }
            if (!found)
                activityLogText = addToActivityLog(activityLogText, ".xml files NOT FOUND");
            return activityLogText;
        }
        /// <summary>
        /// Collect the required Log preference to load balance in case too many logs.
        /// </summary>
        /// <returns></returns>
        private static string checkForLogs(string[] dateRange, string dir1, string activityLogText, string[] fileEntries1, List<string> listFiles)
        {
            // Runs once per date with a new set of flags, so each date gets its own NOT FOUND
            // lines.
            for (int i = 0; i < dateRange.Length; i++)
            {
                Dictionary<string, bool> requiredLogs = new Dictionary<string, bool>();
                requiredLogs.Add("Connect", false);
                requiredLogs.Add("CASConnHostAddIn", false);
                requiredLogs.Add("ContactUploadCmd", false);
                requiredLogs.Add("PresenceBubbleApp", false);
                requiredLogs.Add("Presenter", false);
                requiredLogs.Add("CyleVia", false);
                requiredLogs.Add("UCBAddIn", false);                

                foreach (string fileName in fileEntries1)
                {
                    Regex reg;
                    // Files whose path contains "Connect_" carry their date as yyyy_MM_dd, so they
                    // are matched against the same day written that way; all other files are
                    // matched against the yyMMdd string.
                    if (fileName.Contains("Connect_"))
                        reg = new Regex(DateTime.ParseExact(dateRange[i], "yyMMdd", CultureInfo.InvariantCulture).ToString("yyyy_MM_dd"));
                    else
                        reg = new Regex(dateRange[i]);
                    // The date may appear anywhere in the full path, directory part included.
                    if (reg.Match(fileName).Success)
                    {
                        listFiles.Add(fileName);
                        for (int i1 = 0; i1 < requiredLogs.Count(); i1++)
                        {
                            string topKey = requiredLogs.ElementAt(i1).Key;
                            // A substring test, so one file can set several flags if its name
                            // contains more than one key.
                            if (ExtractFilename(fileName).Contains(topKey))
                            {
                                requiredLogs[topKey] = true;
                            }
                        }

                        activityLogText = addToActivityLog(activityLogText, ExtractFilename(fileName) + " found for date: " + DateTime.ParseExact(dateRange[i], "yyMMdd", CultureInfo.InvariantCulture).ToString("MM-dd-yyyy") + " and added to list");
                    }
                }
                foreach (string key in requiredLogs.Keys)
                {
                    if (!requiredLogs[key])
                        activityLogText = addToActivityLog(activityLogText, key + " log NOT FOUND for date: " + DateTime.ParseExact(dateRange[i], "yyMMdd", CultureInfo.InvariantCulture).ToString("MM-dd-yyyy"));
                }
            }
            return activityLogText;
        }
        /// <summary>
        /// Collecting some special logs based on a convension and time
        /// </summary>
        private static string checkdir2(string[] dateRange, string dir2, string activityLogText, string[] fileEntries2, List<string> listFiles)
        {
            // Takes each file in dir2 whose full path contains one of the date strings, at most
            // once thanks to the break. One summary line is logged only when nothing matched.
            bool found = false;
            foreach (string fileName in fileEntries2)
            {
                for (int i1 = 0; i1 < dateRange.Length; i1++)
                {
                    Regex reg = new Regex(dateRange[i1]);
                    if (reg.Match(fileName).Success)
                    {
                        found = true;
                        activityLogText = addToActivityLog(activityLogText, ExtractFilename(fileName) + " found and added to list");
                        listFiles.Add(fileName);
                        break;
                    }
                }
            }
            if(!found)
                activityLogText = addToActivityLog(activityLogText, "NO FILES FOUND");
            return activityLogText;
        }
        /// <summary>
        /// collect the evrotro registry from HKCU
        /// </summary>
        /// <returns></returns>
        private string getRegistryDump(string dir1)
        {
            // The path is returned whether or not anything was written, and the caller lists it
            // regardless.
            string RegDump = dir1 + "\\RegistryDump.txt";
            // The walk appends key by key, so the dump starts empty on each run; without the key
            // it stays empty.
            File.WriteAllText(RegDump, string.Empty);
            // Opens the key read-only under the current user's hive, as OutputRegKey opens the
            // subkeys below it.
            RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\EvroTro");
            if (key != null)
            {
                OutputRegKey(key);
                key.Close();
            }
            return RegDump;
        }
        /// <summary>
        /// Creating EnvironmentInfo.log file with systeminfo, processor info, diskinfo and video controller info to add
        /// </summary>
        /// <returns></returns>
        private string createEnvironmentInfoFile(string activityLogText, string EnvLog)
        {
            // All four reports are gathered before the old file is removed, so the file is
            // rewritten in one pass.
            string systemInformation = SystemInformation();
            string processorDeviceInformation = DeviceInformation("Win32_Processor");
            string diskDeviceInformation = DeviceInformation("Win32_LogicalDisk");
            string videPDeviceInformation = DeviceInformation("Win32_VideoController");
            
            try
            {
                activityLogText = addToActivityLog(activityLogText, "Checking if EnvironmentInfo.log already exists");
                // The old report is deleted so the new file holds only this run's details.
                if (File.Exists(EnvLog))
                {
                    File.Delete(EnvLog);
                    activityLogText = addToActivityLog(activityLogText, "EnvironmentInfo.log found! and deleted");
                }
                activityLogText = addToActivityLog(activityLogText, "New file EnvironmentInfo.log is created");
                using (StreamWriter outFile =
                    File.CreateText(EnvLog))
                {
                    outFile.WriteLine("***************Environment Details: {0}***********************", DateTime.Now.ToString());
                    outFile.WriteLine("#########System Information################");
                    outFile.WriteLine(systemInformation);
                    outFile.WriteLine("#########Processor Information################");
                    outFile.WriteLine(processorDeviceInformation);
                    outFile.WriteLine("#########Disk Information################");
                    outFile.WriteLine(diskDeviceInformation);
                    outFile.WriteLine("#########Video Controller Information################");
                    outFile.WriteLine(videPDeviceInformation);
                }
            }
            catch (Exception e)
            {
                // Failures are printed to the console, and the activity text gathered so far is
                // still returned to the caller.
                Console.WriteLine(e.ToString());
            }
            return activityLogText;
        }
        /// <summary>
        /// Creates/Delete and initialize the activity log file.
        /// </summary>
        private string createActivityLogFile(string activityLogText, string actvLog)
        {
            try
            {
                activityLogText = addToActivityLog(activityLogText, "Checking if activity.log already exists");
                if (File.Exists(actvLog))
                {
                    File.Delete(actvLog);
                    activityLogText = addToActivityLog(activityLogText, "activity.log found! and deleted");
                }
                activityLogText = addToActivityLog(activityLogText, "New file activity.log is created");
                // This header is the file's only content until ZipAndMailLogs appends the activity
                // text after zipping.
                using (StreamWriter outFile =
                    File.CreateText(actvLog))
                    outFile.WriteLine("***************Activity Details***********************");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return activityLogText;
        }
        /// <summary>
        /// Formatting the selected dates from UI
        /// </summary>
        /// <param name="selectedDates"></param>
        /// <returns></returns>
        public static string FormatDatesCollection(SelectionRange selectedDates)
        {
            StringBuilder sb = new StringBuilder();
            // Writes every day from Start to End inclusive as yyyy_MM_dd followed by a space. A
            // one-day selection yields one entry with a trailing space, which callers drop by
            // splitting with RemoveEmptyEntries.
            for (DateTime date = selectedDates.Start; date <= selectedDates.End; date = date.AddDays(1))
            {
                sb.Append(date.ToString("yyyy_MM_dd"));
                sb.Append(" ");
            }
            return sb.ToString();
        }

        private void zip_AddProgress(object sender, AddProgressEventArgs e)
        {
            // Each event raised by the zip library moves the bar one step forward and shows the
            // current entry's file name.
            m_progressBar.Value += 1;
            m_labelProgress.Text = Path.GetFileName(e.CurrentEntry.FileName);
            // Refresh repaints at once. The zipping runs inside the Next handler on the UI thread,
            // so the label would otherwise not redraw until the run ends.
            m_labelProgress.Refresh();
            // The 100 ms pause per event keeps each name readable and lengthens the whole run by
            // that much for every event.
            System.Threading.Thread.Sleep(100);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The localized captions and intro text are applied after the base load has run.
            Caption = LocalizableStrings.CaptionSelectMethod;
            SetCustomPrompt(LocalizableStrings.CaptionClickNext);
            m_lblIntroMsg.Text = LocalizableStrings.MethodText;            
        }

        /// <summary>
        /// Runs each time the page becomes active. It hides and zeroes the progress display left by
        /// an earlier run and enables only Back and Next.
        /// </summary>
        private void SendClientLogsMailPage_SetActive(object sender, CancelEventArgs e)
        {
            m_progressBar.Visible = false;
            m_labelProgress.Visible = false;
            m_progressBar.Value = 0;
            m_labelProgress.Text = "";
            SetWizardButtons(WizardButtons.Back | WizardButtons.Next);
        }

        private String[] CollecctDumpFiles() 
        {
            return CollectAllExeDumpfiles();
       }
        /// <summary>
        /// Combines mini dumps, main-executable dumps and auxiliary-executable dumps in that order.
        /// It returns null rather than an empty array when none exist, so the caller can log their
        /// absence.
        /// </summary>
        private String[] CollectAllExeDumpfiles()
        {
            List<string> dumpfiles = new List<string>();
            String[] miniFiles = CollectEvroTroMiniDumpfile();
            if(miniFiles!=null)
                foreach (String file in miniFiles)
                    dumpfiles.Add(file);
            String[] evrotroFile = CollectEvroTroExeDumpfile();
            if (evrotroFile != null)
                foreach (String file in evrotroFile)
                    dumpfiles.Add(file);
            List<string> auxFiles = CollectAuxiliaryExeDumpFiles();
            foreach (String file in auxFiles)
                dumpfiles.Add(file);

            if (dumpfiles.Count == 0)
                return null;
            
            String[] listOfDumpfiles = new String[dumpfiles.Count];
            dumpfiles.CopyTo(listOfDumpfiles);
            return listOfDumpfiles;
        }
        private String[] CollectEvroTroMiniDumpfile() 
        {
            // The mini-dump folder falls back to LogfileDirectory, and the method returns null
            // when both settings are empty.
            String minidumpsDir = RegistryData.ShoreWareMiniDumpFolder;
            if (string.IsNullOrEmpty(minidumpsDir))
                minidumpsDir = RegistryData.LogfileDirectory;
            if (string.IsNullOrEmpty(minidumpsDir))
                return null;
            // The trailing dot in the prefix limits matches to names that continue after
            // "Elderix.exe.", so for example ElderixLite.exe dumps are excluded here.
            return CollectExeDumpfile("Elderix.exe.", minidumpsDir);
        }
        private String[] CollectEvroTroExeDumpfile()
        {
            // Uses the first non-empty of three configured error-reporting folders. It does not
            // fall through to the next one when the chosen folder is missing on disk.
            String exeDumpDir = RegistryData.WindowsErrorReportingEvroTroDir;
            if (string.IsNullOrEmpty(exeDumpDir))
                exeDumpDir = RegistryData.WindowsErrorReportingDir;
            if (string.IsNullOrEmpty(exeDumpDir))
                exeDumpDir = RegistryData.WindowsErrorReportingLocalDir;
            if (string.IsNullOrEmpty(exeDumpDir))
                return null;
            return CollectExeDumpfile("Elderix.exe.", exeDumpDir);
        }
        private List<string> CollectAuxiliaryExeDumpFiles()
        {
            // Each name is used as a file-name prefix without the trailing dot that the main
            // executable's prefix has.
            string[] exeList = new string[] { "DocShare.exe", "OneOffCallTest.exe", "OutlookRegistryFix.exe", "ElderixLite.exe", "UninstWrpr.exe", "WinCASClient.exe" };
            string exeDumpDir = RegistryData.WindowsErrorReportingDir;
            if (string.IsNullOrEmpty(exeDumpDir))
                exeDumpDir = RegistryData.WindowsErrorReportingLocalDir;
            List<string> exeDumpFiles = new List<string>();
            // Returns an empty list rather than null, because the caller simply copies the
            // entries.
            if(string.IsNullOrEmpty(exeDumpDir))
                return exeDumpFiles;
            
            foreach (string exeFile in exeList)
            {
                String[] exeDumpfileNames = CollectExeDumpfile(exeFile, exeDumpDir);
                if (exeDumpfileNames != null)
                    foreach (String file in exeDumpfileNames)
                        exeDumpFiles.Add(file);
            }
            return exeDumpFiles;
        }
        /// <summary>
        /// Returns null when the folder is missing. Otherwise it returns names that start with
        /// exeName and end in "dmp" after a dot, such as exeName followed by ".1234.dmp" or
        /// ".mdmp".
        /// </summary>
        private String[] CollectExeDumpfile(string exeName, string dumpPath)
        {
            string[] dumpfiles = null;
            if (Directory.Exists(dumpPath))
                dumpfiles = Directory.GetFiles(dumpPath, exeName + "*.*dmp");
            return dumpfiles;
        }
    }
}
