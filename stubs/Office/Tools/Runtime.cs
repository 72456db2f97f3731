// Stand-in for the VSTO runtime (see AddInBase.cs): how a host finds an add-in's entry point and drives it.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>
    /// Marks an add-in assembly's entry point: the class the host creates, with the runtime's factory and
    /// the host's services, and starts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>
    /// The host's service that gives an add-in its host items by name (the add-in's "Application").
    /// Returns 0 when it has the item.
    /// </summary>
    public interface IHostItemProvider
    {
        int GetHostObject(string primaryType, string primaryCookie, out object hostObject);
    }

    /// <summary>
    /// How the host drives an entry point: Initialize, InitializeDataBindings, then (once it has asked for
    /// the add-in's services, such as its ribbons) FinishInitialization, which starts the add-in; OnShutdown
    /// when the host ends.
    /// </summary>
    public interface IEntryPoint
    {
        void Initialize();

        void InitializeDataBindings();

        void FinishInitialization();

        void OnShutdown();

        /// <summary>
        /// The add-in's object for a service the host knows by its GUID (the ribbons:
        /// Microsoft.Office.Core.IRibbonExtensibility); null if it has none.
        /// </summary>
        object RequestService(Guid serviceGuid);
    }
}
