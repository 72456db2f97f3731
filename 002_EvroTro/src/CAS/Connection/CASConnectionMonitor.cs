using System;
using System.Security.Cryptography.X509Certificates;

namespace EvroTro.CAS.Connection
{
    public abstract class CASConnectionMonitor : MarshalByRefObject
    {
	    public abstract void OnCASConnectionEvent( CASConnectionEventArgs e ) ; 

        public override object InitializeLifetimeService()
        {
            // Returning null tells the CLR that I don't want life time management
            // for this instance in the client
            return null;
        }
    }

}
