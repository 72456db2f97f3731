using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace EvroTro.CAS.Connection
{
#region Enums
/// <summary>
/// Return result from calling StCasInitialize.
/// </summary>
[Serializable]
public enum CASInitializationResult
{
	/// <summary>
	/// Returned on successful initialization of the EvroTro CAS Connection.  Note that this 
	/// is not indicative of a successful connection with a CAS Service, only that the CAS 
	/// Connection object (the underlying connection mechanism for all CAS Interop methods) has
	/// been successfully loaded.  Connecting with the EvroTro CAS service is done while calling
	/// StCasLogin.
	/// </summary>
	Success = 0,
	/// <summary>
	/// This is returned when StCasInitialize is called more than once.
	/// </summary>
	AttemptedToInitializeMoreThanOnce = 1,
	/// <summary>
	/// Early code specifically prohibited the use of the StCasInitialize method without specifying
	/// a CAS event sink.  This error value was returned if that method was used without specifying
	/// the event sink.
	/// </summary>
	InitializeNeedsSink = 2,
	/// <summary>
	/// Early code specifically prohibited the use of the StCasInitialize method before all of the
	/// CAS event sinks had been deactivated.  This error value was returned if that method was used 
	/// before deactivating all event sinks.
	/// </summary>
	InitializeWhenPreviouslyActiveSinks = 3,
	/// <summary>
	/// Not used.
	/// </summary>
	UserAlreadyLoggedIn = 4
};

/// <summary>
/// Return value from calling StCasLogin.
/// </summary>
public enum CASLoginResult : uint
{
	/// <summary>
	/// Returned when StCasLogin succeeds.  Login has been successful once this result code is returned.
	/// </summary>
	Success = 0x00000000,
	/// <summary>
	/// Returned when the EvroTro CAS service receives too many login requests.  This normally 
	/// indicates that LogonPermanent has not been used while calling StCasLogin.
	/// </summary>
	TooManyLogins = 0x80000001,
	/// <summary>
	/// Returned when dwEncryption is EncryptionType::EncryptionLDAP, but the username, password,
	/// or server combination do not match according to LDAP authentication.
	/// </summary>
	InvalidCredentials = 0x80000002,
	/// <summary>
	/// Returned when the EvroTro CAS service receives a login request that does not fall in line with
	/// the authentication mechanism defined for that user.
	/// </summary>
	AuthenticationFailure = 0x80000004,
	/// <summary>
	/// Returned when the EvroTro CAS service responds with something other than login success or login
	/// failure.
	/// </summary>
	InvalidResponse = 0xC0000001,

	CAS_LOGIN_SUCCESS = Success
};

/// <summary>
/// Flags as parameters to StCasExecuteRequestEx that indicate behavior regarding how the tag/ticket/timing
/// is sent to the CAS server.
/// </summary>
[Flags]
public enum CASRequestFlags
{
	None						= 0x00,	//0000 0000

	// INSTRUCTS THE CAS INFRASTRUCTURE TO SEND THE REQUEST DIRECTLY TO THE SERVER
	NoBatch						= 0x01,	//0000 0001

	// IDICATES THE REQUEST SHOULD BE QUEUED AT A LOWER PRIORITY.
	LowPriority					= 0x02,	//0000 0010

	// INSTRUCTS THE CAS INFRASTRUCTURE TO REMOVE OLDER QUEUED REQUESTS WITH THE SAME TOPIC/METHOD
	SkipOlderRequestsWithSameTag= 0x04,	//0000 0100
	
	SuspendEvents				= 0x08,	//0000 1000

	// The names that callers of other versions use.
	NoFlags						= None,
	Ignore						= None,
	Silent						= None,
	UseLoginCredentials			= None,
	OnlyNewestTag				= SkipOlderRequestsWithSameTag,
	TagNonVolatile				= SkipOlderRequestsWithSameTag,
	All							= NoBatch | LowPriority | SkipOlderRequestsWithSameTag | SuspendEvents
};

/// <summary>
/// Return status of a call to StCasExecuteRequestEx.
/// </summary>
public enum CASRequestStatus
{
	/// <summary>
	/// The request was sent to the EvroTro CAS machine.
	/// </summary>
	RequestSent,
	/// <summary>
	/// The request was not sent to the EvroTro CAS machine because the logon process has not succeeded yet.
	/// Once StCasLogin has returned with success, requests are able to be sent.
	/// </summary>
	RequestNotSentUserNotLoggedIn,
	/// <summary>
	/// The request was not sent to the EvroTro CAS machine because the EvroTro CAS
	/// connection has been shut down.  This normally indicates that the EvroTro CAS machine cannot 
	/// be reached on the network or that the EvroTro services are not running.
	/// </summary>
	RequestNotSentCASOffline,

	Success = RequestSent
}

/// <summary>
/// Types of request methods that can be sent.
/// </summary>
public enum CASRequestType
{
	/// <summary>
	/// Attempt to log on to the EvroTro CAS server.
	/// </summary>
	Login,
	/// <summary>
	/// Log off the EvroTro CAS server and close the EvroTro CAS conection.  After calling this
	/// request, CAS will have to be ReInitialized in order to communicate with the CAS server again.
	/// </summary>
	Logout,
	/// <summary>
	/// Execute a request as defined by the Connection Abstract Service.
	/// </summary>
	Execute,
	/// <summary>
	/// This API should not be used by external callers.  CHM uses this internally to retrieve 
	/// outstanding CAS events that were previously received by external applications.
	/// </summary>
	GetEvents,
	/// <summary>
	/// Internal use only.
	/// </summary>
	Ping // internal use only
}

/// <summary>
/// Supported protocols for contacting the CAS server. CAS will always first connect with the CAS server over the
/// EvroTro SIF protocol.
/// </summary>
[Serializable]
public enum CASTransportProtocol
{
	/// <summary>
	/// CAS will try to connect over https primarily, but will fall back to http if it is present on the server and
	/// https is not available.
	/// </summary>
	HttpsWithHttpFallback = 0,
	/// <summary>
	/// CAS will not connect with any servers that do not have HTTPS enabled.
	/// </summary>
	HttpsOnly = 1,
	/// <summary>
	/// CAS will not connect with any servers that do not have HTTP enabled.
	/// </summary>
	HttpOnly = 2,

	Default = HttpsWithHttpFallback,
	CAS_TRANSPORT_http = HttpOnly
};

#endregion

#region Delegate Definitions
/// <summary>
/// Callback prototype when requesting data from the CAS server.  The response from the CAS server 
/// will be sent to the function with this prototype as well as the 
/// optional parameters included in the PostRequest call.
/// </summary>
/// <param name="response">The response from the CAS server.</param>
/// <param name="context">The context that was provided to ICASConnection.PostRequest().  Can be NULL.</param>
public delegate void CASResponseCallback(ICASResponse response, object context);
public delegate bool CertificateIssueHandler(CertificateIssue certificateIssue);
public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);

#endregion
public interface ICASEventSink
{
	void OnProcessEvent(ICASEvent evt);
}

/// <summary>
/// An interface that will allow the receiving of events in batches (if available).
/// If implemented, CAS will prefer calling OnProcessEventBatch over OnProcessEvent as
/// events are queded up and delivered.
/// </summary>
public interface ICASEventSinkSupportsBatchedEvents : ICASEventSink
{
	void OnProcessEventBatch(IEnumerable<ICASEvent> events);
}

public interface ICASResponse
{
	string Topic {get;}
	string Message {get;}
	int SequenceID {get;}
	long TimeStamp {get;}
	System.Net.HttpStatusCode StatusCode {get;}	// 200, 404, 500, etc
	System.Net.WebExceptionStatus WebExceptionStatus {get;}	//ETIMEDOUT, ERR_SYNCRESET, etc
	CASRequestStatus CASRequestStatus {get;}	//CAS_NotSent, CAS_Offline, CAS_UserNotLoggedIn
	int RequestID {get;}
	int Response {get;}
	bool Success {get;}
	string JsonStr {get;}
	ICASResponse[] MultipleResponses {get;}
}

public interface ISupportsBulkInitialize
{
	/// <summary>
	/// Tells the BulkInitialize engine what requests to make.  Array elements will be sent in the order of the
	/// array elements.
	/// </summary>
	/// <returns>String array of name/params as defined in CAS abstracts.</returns>
	string[] GetBulkInitializationRequests();
	/// <summary>
	/// Returns a CASSubscription array of things that event sinks may register for.
	/// </summary>
	CASSubscription[] GetBulkInitializationSubscriptions();
	/// <summary>
	/// Due to the posting of many requests from the past, the parameters of the response may be different than
	/// what this class expects to be returned.  This method helps the implementor determine which request is being 
	/// handled.  The oParams object supplied in the PostBulkInitialize event is the same object returned in the response method.
	/// </summary>
	void BulkInitializationResponseCallback(ICASResponse response, object oParams);
}

#region ICASEvent interface
public interface ICASEvent
{
	/// <summary>
	/// The topic name of the incoming event.
	/// </summary>
	string Topic {get;}
	/// <summary>
	/// The message name of the incoming event.
	/// </summary>
	string Message {get;}
	/// <summary>
	/// Time stamp as it arrived at the CAS event router in epoch time format.
	/// </summary>
	long TimeStamp {get;}
	/// <summary>
	/// An internal sequence number of events as they are stacked into the server before being sent out as a batch.
	/// Useful in debugging.
	/// </summary>
	int SequenceID {get;}
	/// <summary>
	/// Response value.  For unsolicited events, this will be zero.
	/// </summary>
	int Response {get;}
	/// <summary>
	/// Error value.  For unsolicited events, this will be CAS_ERR_NONE (zero).
	/// </summary>
	int Error {get;}
	/// <summary>
	/// The result set of the incoming event in JSON format.
	/// </summary>
	string JsonStr {get;}
	/// <summary>
	/// If true, this event is one of many events being passed through a delegate simultaneously.
	/// This occurs when the receiving code has specified it can take in batched events.
	/// If false, a single event was received.
	/// </summary>
	bool Batched {get;}
}
#endregion ICASEvent interface

#region ICASConnection
internal interface ICASConnection : IX509CertificateValidation
{
	bool IpcServiceInitialized {get;}
	bool LoggedIn {get;}
	string SessionUserName {get;}
	string SessionClientIPAddress {get;}
	string SessionLogonServer {get;}
	string SessionUserDN {get;}
	string SessionTicketBase64 {get;}

	void AddCASConnectionMonitor(CASConnectionMonitor monitor);
	void RemoveCASConnectionMonitor(CASConnectionMonitor monitor);

	ICASResponse AddEventSink(CASEventSink sink);
	void RemoveEventSink(CASEventSink sink);
	ICASResponse SetSubscription(CASEventSink sink, List<CASSubscription> list);

	ICASResponse SendRequest(string sRequest);
	void PostRequest(string sRequest, CASResponseCallback callback);
	void PostRequest(string sRequest, CASResponseCallback callback, object oParams);
	void PostRequest(string sRequest, CASResponseCallback callback, CASRequestFlags eFlags, string sTag, object oParams);
	void PostBatchRequest(string[] sRequests, CASBatchResponseCallback callback);

	void Login(CASUserConnectionParams cucp);
	void Login(CASUserConnectionParams cucp, int sessionTokenExpiry);
	void LogoutAndDisconnect();

	CASTransportProtocol CASTransportProtocol {get;}
	bool IsHttpForbiddenByServer {get;}
	bool IsUsingHttps {get;}

	void SetPrimaryServer(string sServer);
	void SetBackupServer(string sServer);
	CASUserConnectionParams CASUserConnectionParams {get;}

	// For support:
	void StartLogging(string sLoggerName);
	void StopLogging(string sLoggerName);
}
#endregion ICASConnection

/// <summary>
/// The results of remote x509 certificate validation.
/// </summary>
internal interface IX509CertificateValidation
{
	bool DoRemoteCertificateValidation(
		object sender,
		System.Security.Cryptography.X509Certificates.X509Certificate certificate,
		System.Security.Cryptography.X509Certificates.X509Chain chain,
		System.Net.Security.SslPolicyErrors sslPolicyErrors,
		CertificateIssueHandler delCertificateIssueHandler);
}


public delegate void OnCASConnectionEventDelegate(CASConnectionEventArgs e);
public delegate void OnIpcHostAvailableHandler(bool bAvailable);
public delegate void RequestResponseCallback(System.Net.HttpStatusCode eCode, System.Net.WebExceptionStatus eWebExceptionStatus, string sResponse, object context, bool bTimedOutWaitingForCertificateValidation);

#region enums used for CASInterfaceX86
/// <summary>
/// CAS can connect with two EvroTro server types: 
///		Local instructs CAS to connect with the local running CAS service, if it is present on the local machine.<br>
///		Ipc instructs CAS to connect with the Intra Process communication service.  This is so that two or more
///		applications running on the same machine (or different session instances) can share the connection with
///		the underlying CAS server.  Most applications should use HostType.Ipc.
/// </summary>
public enum HostType
{
    /// <summary>
    /// CAS will connect over HTTP/HTTPS to the running CAS service if it is present.
    /// </summary>
    Local = 0,
    /// <summary>
    /// CAS will attempt to connect with a running CAS service over the Intra Process Communication service.
    /// If the IPC service has not been initialized, the CTI won't respond.  This is useful for applications like
    /// CHM that like to share connections rather than having multiple connections to a EvroTro CAS server.
    /// Most applications should use HostType.Ipc.
    /// </summary>
    Ipc = 1,

    /// <summary>
    /// The Outlook add-in that hosts the shared connection for the other add-ins connects itself.
    /// </summary>
    OutlookAddinHost = Local,
    /// <summary>
    /// The other Outlook add-ins share the host add-in's connection.
    /// </summary>
    Outlook = Ipc
};
#endregion
}
