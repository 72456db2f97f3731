/*
 * Holds one user's video device rights: application and user name, address, server address and
 * port, and a set of permission flags. It turns them into a small VIDEO XML fragment and can fill
 * them back in from one. Create and the private constructor strip development-host suffixes from
 * the application name. The AllowVideo and AllowIntersiteVideo properties test single bits of
 * Info, and Uri formats the user name, server address and port into a TCP session address.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Diagnostics;
using Microsoft.Win32;  

using EvroTro.Tracing;

namespace EvroTro.PCM.Utils
{
	//  <VIDEO>
	//      <APP_NAME>MI3 Demo</APP_NAME>
	//      <USER>5186</USER>
	//      <ADDR>5186</ADDR>
	//      <SERVER_IP>203.0.113.4</SERVER_IP>
	//      <SERVER_PORT>123</SERVER_PORT>
	//      <DEVICE_INFO>3</DEVICE_INFO>> 
    //      <CONF_NAME></CONF_NAME>
	//  </VIDEO>
	//---------------------------------------------
	public class VideoXmlTags // static tools to look up
	{
		/// <summary>
		/// The element names written by Xml; InitializeFromXml matches the same names as string
		/// literals, so a rename must change both places.
		/// </summary>
		public const string VIDEO				= "VIDEO";
		public const string APP_NAME			= "APP_NAME";
		public const string USER_NAME			= "USER";
		public const string ADDRESS				= "ADDR";
		public const string SERVER_IP			= "SERVER_IP";
		public const string SERVER_PORT			= "SERVER_PORT";
		public const string DEVICE_INFO			= "DEVICE_INFO";
        public const string CONFERENCE_NAME     = "CONF_NAME";
	}

	//---------------------------------------------
	public class VideoDeviceCaps
	{
		// matches DeviceInfo in cs_sys_caps.h
		//
		[Flags]
		public enum DeviceInfo
		{
			Unknown                = 0,
			/// <summary>
			/// These are bit flags: Info 3 sets both, so AllowVideo and AllowIntersiteVideo are
			/// both true, while Info 2 sets only AllowIntersiteVideo.
			/// </summary>
			AllowVideo	           = 1,
			AllowIntersiteVideo	   = 2
		}

        public static string SanitizeAppName(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // Only the all-lowercase and all-uppercase forms are removed, so "App.vshost.exe"
                // becomes "App.exe"; null or empty input is returned unchanged.
                s = s.Replace(".vshost", "");
                s = s.Replace(".VSHOST", "");
            }
            return s;
        }

		// app
		//-------------------------------------------
		private string m_appName = string.Empty;            // appName
		private string m_userName = string.Empty;           // userName
		private string m_serverIP = string.Empty;

		private string m_address = string.Empty;

		private int m_serverPort;

		private int m_siteID;
		private DeviceInfo m_devInfo;

		/// <summary>
		/// Exposed through Type, but neither written by Xml nor read by InitializeFromXml.
		/// </summary>
		private string m_requestType = string.Empty;

		//-------------------------------------------
		public VideoDeviceCaps()
		{
		}
        //-------------------------------------------
        public VideoDeviceCaps(String xmlString)
        {
            // Fields start at empty strings and zero, and only elements found in the XML overwrite
            // them.
            InitializeFromXml(xmlString);
        }

		//-------------------------------------------
		private VideoDeviceCaps(string appName, string userName, string address, string serverIP, int serverPort, DeviceInfo devInfo, int siteID)
		{
            // Only this path sanitizes the name; the AppName setter and InitializeFromXml store it
            // as given.
            m_appName = SanitizeAppName(appName);
			m_userName = userName;
			m_serverIP = serverIP;
			m_serverPort = serverPort;
			m_devInfo = devInfo;
			m_siteID = siteID;
			m_address = address;
		}
		//-------------------------------------------
		public static VideoDeviceCaps Create(string appName, string userName, string address, string serverIP, int serverPort, DeviceInfo devInfo, int siteID)
		{
			return new VideoDeviceCaps(appName, userName, address, serverIP, serverPort, devInfo, siteID);
		}

		//-------------------------------------------
		public string AppName
		{
			get {  return m_appName;	}
			// Stores the value as given, without calling SanitizeAppName.
			set	{  m_appName = value;	}
		} 

		//-------------------------------------------
		public string UserName
		{
			get	{ return m_userName; }
			set	{ m_userName = value; }
		}

		//-------------------------------------------
		public string Address
		{
			get	{ return m_address; }
			set	{  m_address = value; }
		}

		//-------------------------------------------
		public string ServerIP
		{
			get	{ return m_serverIP; }
			set	{  m_serverIP = value; }
		}

		//-------------------------------------------
		public int ServerPort
		{
			get	{ return m_serverPort; }
			set	{ m_serverPort = value; }
		}

		//-------------------------------------------
		public DeviceInfo Info
		{
			get	{ return m_devInfo; }
			set	{ m_devInfo = value; }
		}

		//-------------------------------------------
		public bool AllowVideo
		{
			// The result is true when bit 1 is set, whatever other bits Info holds.
			get	{ return (m_devInfo & DeviceInfo.AllowVideo) != 0; }
		}

		//-------------------------------------------
		public bool AllowIntersiteVideo
		{
			get	{ return (m_devInfo & DeviceInfo.AllowIntersiteVideo) != 0; }
		}

		//-------------------------------------------
		public string Uri
		{
			// Ex: scip:Participant_9009_5186@172.28.16.43:4200;transport=TCP
			get { return string.Format("scip:{0}@{1}:{2};transport=TCP", UserName, ServerIP, ServerPort); }
		}

		//-------------------------------------------
		public string Type
		{
			get { return m_requestType; }
			set { m_requestType = value; }
		}
		
		//-------------------------------------------
		public string Xml
		{
			get
			{
				StringBuilder sb = new StringBuilder();
                try
                {
                    //Create the settings
                    XmlWriterSettings oSettings = new XmlWriterSettings();
                    // Fragment conformance lets the writer emit the element without an XML
                    // declaration or document checks.
                    oSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;

                    //Create the XML writer.
                    XmlWriter wrt = XmlWriter.Create(sb, oSettings);
                    wrt.WriteStartElement(VideoXmlTags.VIDEO);

                    wrt.WriteElementString(VideoXmlTags.APP_NAME, AppName);
                    wrt.WriteElementString(VideoXmlTags.USER_NAME, UserName);
                    wrt.WriteElementString(VideoXmlTags.ADDRESS, Address);
                    wrt.WriteElementString(VideoXmlTags.SERVER_IP, ServerIP);
                    wrt.WriteElementString(VideoXmlTags.SERVER_PORT, ServerPort.ToString());
                    // The flags are written as their integer value, so AllowVideo together with
                    // AllowIntersiteVideo becomes "3".
                    wrt.WriteElementString(VideoXmlTags.DEVICE_INFO, ((int)Info).ToString());
                    wrt.WriteEndElement();

                    // The StringBuilder only receives the buffered output once the writer flushes,
                    // so the result depends on this step.
                    wrt.Flush();
                    wrt.Close();
                }
                catch (Exception e)
                {
                    // On failure the error is only traced, and whatever reached the builder,
                    // possibly an empty string, is returned.
                    ShoreTrace.TraceLn(e.Message);
                    ShoreTrace.TraceLn(e.StackTrace);
                }

				return sb.ToString();
			}
		}

        public void InitializeFromXml(String xmlString)
        {
            try
            {
                //Create the settings
                XmlReaderSettings oSettings = new XmlReaderSettings();
                oSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;

                //Create the XML Reader
                XmlReader rdr = XmlReader.Create(new StringReader(xmlString), oSettings);
                while (rdr.EOF == false)
                {
                    // MoveToContent skips whitespace, comments and declarations, so the switch
                    // only sees elements, text or end tags.
                    if (rdr.MoveToContent() == XmlNodeType.Element)
                    {
                        switch (rdr.Name)
                        {
                            case "APP_NAME":
                                // ReadElementContentAs reads the text and moves past the end tag,
                                // so no extra Read is needed in these branches.
                                AppName = rdr.ReadElementContentAsString();
                                break;
                            case "USER":
                                UserName = rdr.ReadElementContentAsString();
                                break;
                            case "ADDR":
                                Address = rdr.ReadElementContentAsString();
                                break;
                            case "SERVER_IP":
                                ServerIP = rdr.ReadElementContentAsString();
                                break;
                            case "SERVER_PORT":
                                // Non-numeric content here throws, which ends parsing; elements
                                // after it are not read.
                                ServerPort = rdr.ReadElementContentAsInt();
                                break;
                            case "DEVICE_INFO":
                                Info = (DeviceInfo)rdr.ReadElementContentAsInt();
                                break;
                            default:
                                // VIDEO and unknown elements such as CONF_NAME advance one node,
                                // so the reader steps into their children; names are matched at
                                // any depth.
                                rdr.Read();
                                break;
                        }
                    }
                    else
                    {
                        rdr.Read();
                    }
                }
            }
            catch (Exception e)
            {
                // Properties already set before the error keep their new values, and the rest keep
                // their previous values.
                ShoreTrace.TraceLn(e.Message);
                ShoreTrace.TraceLn(e.StackTrace);
            }

        }
	} 
}
