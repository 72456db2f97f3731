namespace EvroTro.ABCConnect.Utils
{
    public enum RequestMethod
    {
        /// <summary>
        /// Display UX using HTTP GET; aka querystring (as opposed to header or post).
        /// </summary>
        GetQuery = 0,

        /// <summary>
        /// Display UX using HTTP GET; aka header (as opposed to query or post).
        /// </summary>
        GetHeader = 1,

        /// <summary>
        /// Display UX using HTTP POST with application/x-www-form-urlencoded content-type.
        /// </summary>
        PostQuery = 2,
        PostJson = 3,
        PostJsonBase64 = 4

    }
}
