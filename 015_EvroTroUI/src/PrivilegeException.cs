/*
 * Exception type that adds nothing beyond the default and message constructors.
 */
using System;

namespace EvroTro.UI
{
    public class PrivilegeException : System.Exception
    {
        public PrivilegeException() : base() { }
        public PrivilegeException(string message) : base(message) { }
    }
}
