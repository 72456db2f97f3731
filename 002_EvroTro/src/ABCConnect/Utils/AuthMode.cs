using System;

namespace EvroTro.ABCConnect.Utils
{         
    public enum AuthMode
    {
        /// <summary>
        /// Standard user authentication
        /// </summary>
        Standard = 0,
        
        /// <summary>
        /// Single sign on
        /// </summary>
        SSO,

        /// <summary>
        /// Integrated windows authentication
        /// </summary>
        Windows,

        /// <summary>
        /// Ticket renewal:
        ///     User supplies previousy issued ticket.
        /// </summary>
        Renew,

        /// <summary>
        /// Reuse last issued ticket.  Meaningless for Authentication endpoint.  Valid for Bootstrap endpoint.
        /// </summary>
        ReuseLastTicket,

        /// <summary>
        ///Authentication not needed...no ticket is
        ///provided, but the user's identity is implicit in
        ///the supplied SSL certificate (Specifically for Shorephone).
        /// </summary>
        NoAuthentication,

        /// <summary>
        /// Sky authentication
        /// </summary>
        Sky,

        /// <summary>
        /// standard cert client authentication using phone dn and thirdParty pin
        /// </summary>
        PhoneCertificate,

        /// <summary>
        /// standard cert client authentication using the cn form the 'serverapp' cert presented
        /// </summary>
        ServerAppCertificate
    }


    #region ABCHttpStatusCodes - for Authenticate and Bootstrap requests
    public enum HttpAuthStatusCodes
    {
        AccountLockedOut = 450,                     //<! Authentication refused because account is temporarily locked.  Try again later or reset password.
        PasswordExpired = 451,                      //<! Authentication refused becsuse account password has expired.  The user/administrator must change the password.
        PasswordDoesNotConform = 452,               //<! Authentication refused because password does not conform to configured acceptable password structure.
        TicketExpiryInvalid = 453,                  //<! Authentication refused because caller does not have permission to request ticket with the specified "expiry".
        PasswordConfigureError = 454,               //<! System error: a password related administrative action could not be performed.
        BootstrapToServiceNotAllowed = 480,         //<! Request to the bootstrap entry point cannot be serviced because the the requested service is unknown, or unavailable on the bootstrap web server.
        BootstrapServiceUnknown = 481               //<! Request to the bootstrap enty point cannot be serviced because the specified service is unknown (or unavailable?) on the specified host.
    }
    #endregion
}
