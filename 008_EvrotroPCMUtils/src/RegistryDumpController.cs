/*
 * Collects client diagnostics into text files in a destination folder, each named after its kind
 * plus the curDate suffix. OutputRegDumpSysInfoToTextFile runs the system-information export and
 * then five registry-subtree exports, returning the six paths whether or not each export
 * succeeded. Registry subtrees are walked by PrintKey, PrintValues and FormatValue, which write
 * through the m_OutputString delegate. OutputHiveToTextFile points that delegate at a file writer,
 * and DumpHive points it at the trace. Because the delegate and writer are instance fields, each
 * dump must set them before walking, and one instance should run one dump at a time. ExportHive is
 * a separate route that has regedit export a subtree in its own file format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvroTro.Tracing;
using Microsoft.Win32;
using System.Diagnostics;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Class to get and dump registry and system information on the client.
    /// </summary>
    public class RegistryDumpController
    {
        /// <summary>
        /// Uses a fresh instance, so the delegate and writer fields are not shared with any other
        /// caller.
        /// </summary>
        public static string[] GenerateRegistryAndSystemInfoDumpToTextFile(string curDate, string DestionationDir)
        {
            RegistryDumpController manager = new RegistryDumpController();

            return manager.OutputRegDumpSysInfoToTextFile(curDate, DestionationDir);
        }


        /// <summary>
        /// Default subtree, relative to whichever hive is passed in.
        /// </summary>
        private static string _shorePath = @"Software\EvroTro\Client"; 
        
        // The character to use for the indent.
        private  static char _indent = ' ';

        /// <summary>
        /// Exports the default subtree by running regedit silently and waiting for it to exit. If
        /// the subtree does not exist, the method returns without creating a file.
        /// </summary>
        public void ExportHive(RegistryKey KeyHive , string DestinationPath)
        {
            string strHivePath = string.Empty;
            RegistryKey rkShore = KeyHive.OpenSubKey(_shorePath);
            
            if (rkShore != null)
            {
                // RegistryKey.Name is the full key path, including the hive root, and it is quoted
                // so spaces survive the command line.
                strHivePath = "\"" + rkShore.Name + "\"";
                rkShore.Close();
            }
            else
            {
                return;
            }

            // Strips any quotes from the destination and then wraps it in quotes; a null
            // destination becomes an empty quoted argument.
            DestinationPath = "\"" + (DestinationPath ?? string.Empty).Replace("\"", string.Empty) + "\"";
            

            // This can also be done by using Shell to call reg exports , its easier 
            // though to call reg exe then call it with parameters.
            Process proc = new Process {EnableRaisingEvents = false};
            proc.StartInfo.FileName = "Regedit";
            proc.StartInfo.Arguments = " /S /E " + DestinationPath + " " + strHivePath;
            proc.Start();
            proc.WaitForExit();
        }

        /// <summary>
        /// Walks the default subtree and sends every line to the trace instead of a file. If the
        /// subtree is missing, PrintKey gets null and prints nothing.
        /// </summary>
        public void DumpHive(RegistryKey KeyHive)
        {
            // Delegate that points to PCMOutputTrace() function - used in the generic printing function.
            m_OutputString = new OutputString(PCMOutputTrace);

            // Open specified KeyHive.
            RegistryKey rk = KeyHive.OpenSubKey(_shorePath);

            // Print contents of specified KeyHive.
            PrintKey(rk, 0);
            if (rk != null)
                rk.Close();

        }

        public  string OutputHKLMToTextFile(String curDate,String destinationDir)
        {

            // Example: destinationDir "out" with curDate "d1" gives "out\LocalMachine-d1.log". The
            // other exporters below build their names the same way.
            string destinationPath =destinationDir +"\\LocalMachine-" + curDate + ".log";

            ShoreTrace.TraceLn("************ Exporting Registry hive (EvroTro)  LOCAL_MACHINE to " + destinationPath + " ***********");
            try
            {
               
                OutputHiveToTextFile(Registry.LocalMachine, destinationPath);
            }
            catch (Exception ex)
            {
                
                ShoreTrace.TraceLn("************ Exporting Registry hive (EvroTro) LOCAL_MACHINE FAILED. Exception: " + ex.Data + " ***********");
            }
        // The path is returned even after a caught failure, so the caller's list always has one
        // entry per export.
        return destinationPath ;

    }

        public  string OutputHKCUToTextFile(String curDate, String destinationDir)
        {
            string destinationPath =destinationDir + "\\currentUser-" + curDate + ".log";
            ShoreTrace.TraceLn("************ Exporting Registry hive (EvroTro)  CURRENT_USER to  " + destinationPath + " ***********");
            try
            {
               
                OutputHiveToTextFile(Registry.CurrentUser, destinationPath);
            }
            catch (Exception ex)
            {
                
                ShoreTrace.TraceLn("************ Exporting Registry hive (EvroTro)  CURRENT_USER FAILED. Exception: " + ex.Data + " ***********");
            }
            return destinationPath;

        }

        public  string OutputEyePMediaToTextFile(String curDate, String destinationDir)
        {
            string destinationPath = destinationDir + "\\EyePMedia-" + curDate + ".log";
            ShoreTrace.TraceLn("************ Exporting Registry hive (EyeP Media)LOCAL_MACHINE to " + destinationPath + " ***********");

            try
            {
                
                // Same file writer, but rooted at a different vendor subtree under LocalMachine
                // instead of the default path.
                OutputHiveToTextFile(Registry.LocalMachine, destinationPath, @"Software\EyeP Media");
            }
            catch (Exception ex)
            {
                
                ShoreTrace.TraceLn("************ Exporting Registry hive (EyeP Media)  LOCAL_MACHINE FAILED. Exception: " + ex.Data + " ***********");
            }
        return destinationPath;

        }


        private static string _OutlookAddinsPath = @"Software\Microsoft\Office\Outlook\Addins";
      
        public  string OutputHKCUOutlookAddinsToTextFile(String curDate, String destinationDir)
        {
            string destinationPath = destinationDir + "\\OutlookAddins-" + curDate + ".log";

            ShoreTrace.TraceLn("************ Exporting Registry hive (OutlookAddins) LocalUser to " + destinationPath + " ***********");
            try
            {
                
                // Current-user add-in registrations, walked with the same text format.
                OutputHiveToTextFile(Registry.CurrentUser, destinationPath,_OutlookAddinsPath);
            }
            catch (Exception ex)
            {
                
                ShoreTrace.TraceLn("************ Exporting Registry hive (OutlookAddins) LocalUser FAILED. Exception: " + ex.Data + " ***********");
            }
        return destinationPath ;
    }

        private static string _VSTOPath = @"Software\Microsoft\VSTO";

        public  string OutputHKCUVSTOToTextFile(String curDate, String destinationDir)
        {
            string destinationPath =destinationDir + "\\VSTO-" + curDate + ".log";

            ShoreTrace.TraceLn("************ Exporting Registry hive (VSTO) LocalUser to " + destinationPath + " ***********");
            try
            {
               
                // Current-user VSTO settings, walked with the same text format.
                OutputHiveToTextFile(Registry.CurrentUser, destinationPath, _VSTOPath);
            }
            catch (Exception ex)
            {
                
                ShoreTrace.TraceLn("************ Exporting Registry hive (VSTO) LocalUser FAILED. Exception: " + ex.Data + " ***********");
            }
        return destinationPath ;

    }

        /// <summary>
        /// Static, so it is shared by every instance. It is set false just before cmd.exe starts
        /// and true in cmd_Exited, which lets a caller poll for the end of the background
        /// systeminfo run.
        /// </summary>
        public static bool CMDFinishedExecuting { get; private set; }

        /// <summary>
        /// Runs when the cmd process exits. It marks completion, traces any redirected standard
        /// error, swallows errors from reading it, and disposes the process.
        /// </summary>
        private static void cmd_Exited(object sender, EventArgs e)
        {
            CMDFinishedExecuting = true;

            try
            {
                string error = ((Process)sender).StandardError.ReadToEnd();
                if(!String.IsNullOrEmpty(error))
                {
                    ShoreTrace.TraceLn("************ Exporting SystemInformation Unsuccessfull: " + error + " ***********");
                }
               
            }
            catch { }
            ((Process)sender).Dispose();
        }

    public  string OutputSystemInfoToTextFile(String curDate, String destinationDir)
    {
            string destinationPath = destinationDir + "\\SystemInfo-" + curDate + ".log";

            ShoreTrace.TraceLn("************ Exporting SystemInformation to " + destinationPath + " ***********");
            try
            {
                // Creates or overwrites the file with the PATH line. The writer is closed before
                // cmd appends with ">>", so the systeminfo output follows that line.
                using (StreamWriter writer = new StreamWriter(destinationPath))
                {
                    writer.WriteLine("Path variable = " + Environment.GetEnvironmentVariable("PATH"));
                }

                // The path is placed inside a quoted cmd.exe argument, where a quote or a percent
                // sign would change how the command is parsed. For such paths only the PATH line
                // is written.
                if (destinationPath.IndexOfAny(new char[] { '"', '%' }) >= 0)
                {
                    ShoreTrace.TraceLn("************ Exporting SystemInformation skipped: unsupported characters in path ***********");
                }
                else
                {
                    Process cmd = new Process
                    {
                        StartInfo =
                        {
                            UseShellExecute = false,
                            FileName = "cmd.exe",
                            CreateNoWindow = true,
                            Arguments = "/C systeminfo.exe >> \"" + destinationPath + "\"",
                            RedirectStandardError = true
                        },
                        EnableRaisingEvents = true
                    };

                    CMDFinishedExecuting = false;
                    cmd.Exited += cmd_Exited;
                    // Not waited on: the method returns while systeminfo is still writing, and
                    // completion is signalled only through cmd_Exited.
                    cmd.Start();
                }
            }
            catch (Exception ex)
            {
                ShoreTrace.TraceLn("************ Exporting SystemInformation FAILED. Exception: " + ex.Data + " ***********");
            }

            return destinationPath;
        }

    /// <summary>
    /// We will output the registry hives we want to a text file for raw data use in a further diagnostic tool.
    /// </summary>
    /// <param name="curDate"></param>
    /// <param name="destinationDir"></param>
    /// <returns>string contains the log path.</returns>
    public string[] OutputRegDumpSysInfoToTextFile(String curDate, String destinationDir)
    {
            // System info goes first, so its cmd process keeps running while the five registry
            // exports run one after another on this thread. Each exporter catches its own
            // exceptions, so one failure does not stop the rest.
            List<String> resultPaths = new List<String>()
            {  
                OutputSystemInfoToTextFile(curDate, destinationDir),
                OutputHKLMToTextFile(curDate, destinationDir),
                OutputHKCUToTextFile(curDate, destinationDir),
                OutputEyePMediaToTextFile(curDate, destinationDir),
                OutputHKCUOutlookAddinsToTextFile(curDate, destinationDir),
                OutputHKCUVSTOToTextFile(curDate, destinationDir)
            };
            return resultPaths.ToArray();
    }

    /// <summary>
    /// Dump the HKCU/HKLM keyhive to a textfile
    /// </summary>
    /// <param name="KeyHive"></param>
    /// <param name="DestinationPath"></param>
    public  void OutputHiveToTextFile(RegistryKey KeyHive , String DestinationPath)
    {
            // Uses the default subtree.
            OutputHiveToTextFile(KeyHive, DestinationPath, _shorePath);
    }

    /// <summary>
    /// Switches output to the file writer, then walks the subtree. If the subtree does not exist,
    /// the file is still created and stays empty. Exceptions from creating the writer or walking
    /// the keys propagate to the caller.
    /// </summary>
    public void OutputHiveToTextFile(RegistryKey KeyHive , String DestinationPath , String SoftwarePath)
            {
                // Delegate that points to TextWriterOutput() function - used in the generic printing function.
                m_OutputString = new OutputString(TextWriterOutput);
                RegistryKey rk = KeyHive.OpenSubKey(SoftwarePath);
                TextWriter tr = m_TextWriter= new StreamWriter(DestinationPath);
                try
                {
                    PrintKey(rk, 0);
                }
                finally
                {
                    // Runs even if the walk throws, so the file is flushed and the key handle
                    // released in every case.
                    if (tr != null)
                        (tr).Dispose();
                    if (rk != null)
                        rk.Close();
                }
            }
        /// <summary>
        /// Recursive function to print the specified RegistryKey and all members beneath it to the current output. 
        /// </summary>
        private void PrintKey(RegistryKey rk, int indent)
        {

            // Covers a missing root subtree as well as a subkey that opens as null.
            if (rk == null)
                return;

            // Dump registry key information here.
            DumpString(rk.ToString());
            // Values are printed right after the key's own path line, before any subkey, so each
            // key's values appear directly under its name.
            PrintValues(rk, indent);

            // Get each subkey and recursively call ‘PrintKey()’ to dump the contents of all subkeys in the specified KeyHive.
            foreach (String subKey in rk.GetSubKeyNames())
            {
                // Each subkey is disposed once its whole branch has been printed. The recursion
                // goes as deep as the registry tree does.
                using (RegistryKey tmprk = rk.OpenSubKey(subKey))
                {
                    PrintKey(tmprk, indent + 1);
                }
            }
        }

        /// <summary> 
        /// Function that dumps all values of a Registry key to the current output. 
        /// </summary>
        private void PrintValues(RegistryKey rk, int indent)
        {
            // Process each value based on registry kind (string, dword, etc…)
            foreach (String val in rk.GetValueNames())
            {
                // Line layout: a space, the quoted value name, two spaces, then the formatted
                // value. Example: a DWORD named Foo holding 26 gives ` "Foo"  0x0000001A`.
                StringBuilder sb = new StringBuilder(" \"", 1000);
                sb.Append(val);
                sb.Append("\"  ");
                sb.Append(FormatValue(rk, val));
               
                DumpString(sb.ToString());
            }
        }

        /// <summary>
        /// Function that formats a single Registry value based on it’s RegistryValue kind.
        /// </summary>
        private StringBuilder FormatValue(RegistryKey rk, String value)
        {
            StringBuilder sb = new StringBuilder(500);
            string Rev = "";
            // The value's registry kind decides which formatting branch below is used.
            RegistryValueKind Kind = rk.GetValueKind(value);
            switch (Kind)
            {
                case RegistryValueKind.Binary:
                    Byte[] ba = rk.GetValue(value) as Byte[];
                    if(ba!=null)
                    {
                        foreach (Byte b in ba)
                        {
                            // Each byte is written in decimal followed by the _indent space, so
                            // bytes {1, 255} become "1 255 ".
                            sb.Append(b.ToString() + _indent.ToString());
                        }
                    }
                    break;

                case RegistryValueKind.MultiString:
                    string[] values = rk.GetValue(value) as string[];
                    if(values!=null)
                    {
                        foreach (string val in values)
                        { 
                                // Each string is followed by a comma, including the last, so
                                // {"a","b"} becomes "a,b,".
                                sb.Append(val + ",");
                        }
                    }
                    break;

                case RegistryValueKind.DWord:
                    // Uppercase hex of the stored int, padded to eight digits: 26 becomes "1A" and
                    // then "0x0000001A", and -1 becomes "0xFFFFFFFF".
                    Rev = string.Format("{0:X}", rk.GetValue(value));
                    Rev = "0x" + Rev.PadLeft(8, '0');
                    sb.Append(Rev);
                    break;

                case RegistryValueKind.String:
                // String and every kind not listed above (ExpandString, QWord, and so on) fall
                // through to ToString of whatever GetValue returns.
                default:
                    sb.Append(rk.GetValue(value).ToString());
                    break;
            }
            return sb;
        }

        private void DumpString(String s)
        {
            // Writes through whichever target was set last. Calling this before DumpHive or
            // OutputHiveToTextFile has set the delegate throws NullReferenceException.
            m_OutputString(s);
        }

        private void PCMOutputTrace(String s)
        {
            ShoreTrace.TraceLn(s);
        }

        /// <summary>
        /// Write to a text file.
        /// </summary>
        /// <param name="s">String to write to text file.</param>
        private void TextWriterOutput(String s)
        {
            // m_TextWriter is the writer that OutputHiveToTextFile opened; it is disposed once
            // that walk ends.
            m_TextWriter.WriteLine(s);
        }

        private delegate void OutputString(String str);
        /// <summary>
        /// Current output target for PrintKey. It is replaced at the start of each dump and keeps
        /// its last value afterwards.
        /// </summary>
        private OutputString m_OutputString;
        /// <summary>
        /// Used only by TextWriterOutput. After a file dump it still points to the disposed writer
        /// until the next file dump replaces it.
        /// </summary>
        private TextWriter m_TextWriter;
    }
}
