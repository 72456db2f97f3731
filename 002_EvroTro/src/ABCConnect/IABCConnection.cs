/*
 * Defines the callback delegates that receive an ABCResponse with its authenticate or bootstrap
 * context, and the interface of an ABC connection: Authenticate, Bootstrap and RenewTicket each
 * report through such a callback, and Bootstrap also returns the IAsyncResult of its request.
 */
using System;
using EvroTro.ABCConnect.Utils;
using Jayrock.Json;

namespace EvroTro.ABCConnect
{
    public delegate void AuthResponseCallback(ABCResponse response, AuthenticateRequestContext authParamsContext);
    public delegate void BootstrapResponseCallback(ABCResponse response, BootstrapRequestContext bootParamsContext);

    /// <summary>
    /// Establishes the parameters that must be implemented by any ABC connection.
    /// </summary>
    interface IABCConnection
    {
        void Authenticate(AuthenticateRequestParams authParams, AuthResponseCallback authResponseCallback);
        IAsyncResult Bootstrap(BootstrapRequestParams bParams, BootstrapResponseCallback bootstrapResponseCallback);
        void RenewTicket(AuthenticateRequestParams authParams, JsonObject joTicket, AuthResponseCallback authResponseCallback);
    }
}
