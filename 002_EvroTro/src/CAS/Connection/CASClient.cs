using System;
using System.Net.Sockets;
using System.Security;

using Jayrock.Json;

namespace EvroTro.CAS.Connection
{
   public enum CASClientType
   {
      Unknown = -1,
      WebBrowser = 3,
      ContactProvider = 4,
      Admin = 7
   }

   public delegate void CASClientShutdownEventHandler(object sender, EventArgs e);
   public delegate void CASBatchResponseCallback(ICASResponse[] responses, object context);
   public delegate void CASConnectionEventHandler(object sender, CASConnectionEventArgs e);
}
