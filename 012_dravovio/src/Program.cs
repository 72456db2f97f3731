namespace dravovio
{
    using System;
    using System.IO;
    using Microsoft.Win32;
    using System.Web.Script.Serialization;

    public class ShoreDataParams
    {
        public string ShoreData { get; set; }

        public string ShoreDataType { get; set; }
    }

    class Program
    {
        static int Main(string[] args)
        {
            ShoreDataParams shoreData = new ShoreDataParams();
            string argsFile = String.Empty;
            try {
                argsFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                argsFile += "\\EvroTro\\args\\EvrotroArg.json";
                var text = System.IO.File.ReadAllText(argsFile);
                var js = new System.Web.Script.Serialization.JavaScriptSerializer();
                shoreData = js.Deserialize<ShoreDataParams>(text);
            }
            catch (Exception exb) {
                Console.WriteLine(exb);
                return -1;
            }

            try {
                if (shoreData.ShoreDataType == null || shoreData.ShoreDataType == "meeting") {
                    var meetingData = SHMeeting.DeSerializeJSS(shoreData.ShoreData);
                    SHOutlook.SetMeeting(meetingData);
                }
                else if (shoreData.ShoreDataType == "contact") {
                    var contactData = SHContact.DeSerializeJSS(shoreData.ShoreData);
                    SHOutlook.SetContact(contactData);
                }
                else if (shoreData.ShoreDataType == "dravovioocv") {
                    var outlookVer = SHOutlook.GetOutlookVersion();
                    Console.Write("SHOREDATAOUT={\"SHOREOUTLOOKVER\":" + outlookVer + "}");
                }
                else if (shoreData.ShoreDataType == "servername") {
                    var serverName = Util.GetServerNameFromADAttribute(shoreData.ShoreData);
                    Console.Write("SHOREDATAOUT={\"SERVERNAME\":\"" + serverName + "\"}");
                }
                else if (shoreData.ShoreDataType == "executeDDEcmd") {
                    var ddeData = SHDDEParams.DeSerializeJSS(shoreData.ShoreData);
                    if (ddeData.DDEServer.Length > 0 && ddeData.DDETopic.Length > 0 && ddeData.DDECommand.Length > 0) {
                        dravovio.SHDDEUtil.ExecuteDDECommand(ddeData.DDEServer, ddeData.DDETopic, ddeData.DDECommand);
                    }
                }
                else if (shoreData.ShoreDataType == "outlookfolders") {
                    try {
                        Console.Write("SHOREDATAOUT=" + Util.GetOutlookFolders());
                    } catch (Exception) {
                        return -1;
                    }
                }
                else if (shoreData.ShoreDataType == "Encrypt") {
                    // Error checking
                    try {
                        File.Delete(argsFile);
                        string retStr = Encryption.EncryptString(shoreData.ShoreData);
                        Console.Write("SHOREDATAOUT={\"ObfuscatedString\":\"" + retStr + "\"}");
                    }
                    catch (Exception) {
                        return -1;
                    }
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
                return -1;
            }
            return 0;
        }
    }
}
