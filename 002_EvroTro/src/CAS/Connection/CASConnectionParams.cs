/*
 * Holds the server address, optional primary and backup HQ servers and user credentials for a CAS
 * login, and derives login-kind flags and domain and user parts from the stored user name. The
 * base class is built only through its protected constructors, which all end in the five- or
 * seven-argument forms. CASUserConnectionParams adds a port on top of it. Every value is read-only
 * after construction.
 */
using System;
using EvroTro.CAS.Api;
using EvroTro.Tracing.CASIntfCSharp;

namespace EvroTro.CAS.Connection
{
	/// <summary>
	/// Classes to represent CAS connection parameters.
	/// </summary>
	///
	[Serializable]
	public class LoginParamsBase
	{
		protected string m_sServer;
		protected string m_sPrimaryHQ = "";
		protected string m_sBackupHQ = "";

		protected string m_sUserName;
		protected string m_sPassword;
		protected string m_sNewPassword;
		protected bool m_bPwdIsMD5;
		/// <summary>
		/// Server-only form: the user name and passwords are null, so IsSSO is true, and the HQ
		/// fields keep their empty-string initializers.
		/// </summary>
		protected LoginParamsBase(string sServer)
			: this(sServer, null, null, null, false)
		{
		}

		/// <summary>
		/// Passes null credentials, so the result also counts as SSO; unlike the server-only form,
		/// the HQ values given here replace the empty defaults, null included.
		/// </summary>
		protected LoginParamsBase(string sServer, string sPrimaryHQ, string sBackupHQ)
		  : this(sServer, sPrimaryHQ, sBackupHQ, null, null, null, false)
		{
		}

		/// <summary>
		/// This form leaves the HQ fields at their empty-string initializers.
		/// </summary>
		protected LoginParamsBase(string sServer, string sUserName, string sPassword, string sNewPassword, bool bPwdIsMD5) 
		{
			m_sServer = sServer;
			m_sUserName = sUserName;
			m_sPassword = sPassword;
			m_bPwdIsMD5 = bPwdIsMD5;
			m_sNewPassword = sNewPassword;
		}

		protected LoginParamsBase(string sServer, string sPrimaryHQ, string sBackupHQ, string sUserName, string sPassword, string sNewPassword, bool bPwdIsMD5)
		{
			m_sServer = sServer;
			m_sPrimaryHQ = sPrimaryHQ;
			m_sBackupHQ = sBackupHQ;

			m_sUserName = sUserName;
			m_sPassword = sPassword;
			m_bPwdIsMD5 = bPwdIsMD5;
			m_sNewPassword = sNewPassword;
		}

		/// <summary>
		/// Copies every field, HQ servers included, so the copy matches other field for field.
		/// </summary>
		protected LoginParamsBase(LoginParamsBase other)
			: this(other.m_sServer, other.m_sPrimaryHQ, other.m_sBackupHQ, other.m_sUserName, other.m_sPassword, other.NewPassword, other.m_bPwdIsMD5)
		{
		}

		public string Server
		{
			get
			{
				return m_sServer;
			}
		}

		public string UserName
		{
			get
			{
				return m_sUserName;
			}
		}

		public string Password
		{
			get
			{
				return m_sPassword;
			}
		}

		public string NewPassword
		{
			get
			{
				return m_sNewPassword;
			}
		}

		public bool PasswordIsMD5Encoded
		{
			get
			{
				return m_bPwdIsMD5;
			}
		}

		public bool IsSSO
		{
			get
			{
				// A null or empty user name is taken as single sign-on.
				return String.IsNullOrEmpty(m_sUserName);
			}
		}

		public bool IsDomainUser
		{
			get
			{
				// True when the user name has a backslash anywhere; the @ form handled by
				// DomainName is not counted here.
				return (m_sUserName.IndexOfAny("\\".ToCharArray()) == -1) ? false : true;
			}
		}

		public bool IsSSOOrDomainUser
		{
			get
			{
				return IsSSO || IsDomainUser;
			}
		}

		public bool IsSky
		{
			get
			{
				return String.Compare(m_sServer, ABCConnect.Utils.ABCUtils.SkyAuthURL, StringComparison.OrdinalIgnoreCase) == 0;
			}
		}

		public string PrimaryHQServer
		{
			get
			{
				return m_sPrimaryHQ;
			}
		}

		public string BackupHQServer
		{
			get
			{
				return m_sBackupHQ;
			}
		}
		
		public string DomainUserName
		{
			get
			{
				int i = m_sUserName.IndexOf('\\');
				if (i > 0)
				{
					return m_sUserName.Substring(i+1);
				}
				i = m_sUserName.IndexOf('@');
				if (i > 0)
				{
					return m_sUserName.Substring(0, i);
				}
				return null;
			}
		}

		public string DomainName
		{
			get
			{
				int i = m_sUserName.IndexOf('\\');
				if (i > 0)
				{
					return m_sUserName.Substring(0, i);
				}
				i = m_sUserName.IndexOf('@');
				if (i > 0)
				{
					return m_sUserName.Substring(i+1);
				}
				return null;
			}
		}
	}

	[Serializable]
	public class CASUserConnectionParams : LoginParamsBase
	{
		/// <summary>
		/// Only this class stores a port; the base class keeps none.
		/// </summary>
		public CASUserConnectionParams(string sServer, int nPort)
			: base(sServer)
		{
			m_nPort = nPort;
		}

		public CASUserConnectionParams(string sServer, string sPrimaryHQ, string sBackupHQ, int nPort)
		  : base(sServer, sPrimaryHQ, sBackupHQ)
		{
			m_nPort = nPort;
		}

		public CASUserConnectionParams(string sServer, int nPort, string sUser, string sPassword, string sNewPassword, bool bPwdIsMD5)
		  : base(sServer, sUser, sPassword, sNewPassword, bPwdIsMD5)
		{
			m_nPort = nPort;
		}

		public CASUserConnectionParams(string sServer, string sPrimaryHQ, string sBackupHQ, int nPort, string sUser, 
										string sPassword, string sNewPassword, bool bPwdIsMD5)
			: base(sServer, sPrimaryHQ, sBackupHQ, sUser, sPassword, sNewPassword, bPwdIsMD5)
		{
			m_nPort = nPort;
		}

		public int Port
		{
			get
			{
				return m_nPort;
			}
		}

		private int m_nPort;
	}
}
