using System;

using System.Net;
using Jayrock.Json;

namespace EvroTro.ABCConnect
{
	/// <summary>
	/// ABCResponse wraps Web Exceptions and does basic JSON object type checking.
	/// The meaning of returned object values depends on the command used, but will
	/// always have the following:
	///   msg-type:"response"
	///   return-code:n where n is:
	///     -100 user is not logged in or session expired
	///     -101 successful
	///     -102 authentication failure
	///     -103 meeting not found
	///     -104 access code not found
	///     -105 leader mismatch
	///     -106 participant mismatch
	///     -112 database transaction failure
	///     -113 fatal server error
	///     -114 unknown meeting type
	///     -115 REST command failure
	///     -116 access code unavailable
	///     -117 meeting time expired or not yet reopened
	///     -118 cannot modify access code after start time
	///     -119 too many meetings for provisioned account
	///     -120 live meeting attempted when no host port available
	///      101 no error
	/// If no WebException is thrown, some object will always be returned. 
	/// </summary>
	public class ABCResponse
	{
		private JsonObject m_jObject;
		private WebException m_exception;
 
		public ABCResponse (JsonObject jo, WebException exception)
		{
			m_jObject = jo;
			m_exception = exception;
		}
 
		public JsonObject JsonObj
		{
			get { return m_jObject; }
		}
 
		public WebException Exception
		{
			get { return m_exception; }
		}
 
		public bool ExceptionOccurred
		{
			get { return (m_exception != null); }
		}
	}
}
