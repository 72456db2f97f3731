// Stand-in for the VSTO runtime (Microsoft.Office.Tools and its Outlook and Ribbon parts, with
// Microsoft.VisualStudio.Tools.Applications.Runtime), which is not served and whose host program does not
// run here: only the types and members the add-ins and their host call. An add-in's entry point derives
// from OutlookAddInBase; the host creates it with an OutlookFactory and its services, and drives it
// through IEntryPoint (see Runtime.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// A host item's cached data: what a document keeps of an add-in's members between sessions.
    /// </summary>
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }

        void FillCachedData(object hostItem);

        void StartCaching(object hostItem, string memberName);

        void StopCaching(object hostItem, string memberName);

        bool IsCached(object hostItem, string memberName);

        bool NeedsFill(object hostItem, string memberName);
    }

    /// <summary>
    /// What the runtime makes for an add-in.
    /// </summary>
    public interface Factory
    {
        CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, IHostItemProvider hostItemProvider,
            string primaryCookie, string identifier, object containerComponent);

        RibbonFactory GetRibbonFactory();
    }

    /// <summary>
    /// An add-in's task panes. The add-ins add none: it has nothing to initialize or dispose of.
    /// </summary>
    public sealed class CustomTaskPaneCollection : ISupportInitialize, IDisposable
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// An add-in's entry point. Its host item comes from the host's IHostItemProvider service; its cached
    /// data (DataHost) from the host's ICachedDataProvider service, if the host has one.
    /// </summary>
    public abstract class AddInBase : IEntryPoint, ISupportInitialize
    {
        private readonly IServiceProvider m_serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            m_serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected ICachedDataProvider DataHost => (ICachedDataProvider)m_serviceProvider.GetService(typeof(ICachedDataProvider));

        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            IHostItemProvider provider = (IHostItemProvider)m_serviceProvider.GetService(typeof(IHostItemProvider));
            object hostObject = null;
            if (provider == null || provider.GetHostObject(type.FullName, primaryCookie, out hostObject) != 0)
            {
                throw new InvalidOperationException("The host has no " + primaryCookie + " of type " + type.FullName + ".");
            }
            return (T)hostObject;
        }

        /// <summary>
        /// Brackets the binding of data to the add-in's controls: an add-in binds none.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The add-in's ribbons for the host: by default those of CreateRibbonObjects, given as customUI; null
        /// if it has none.
        /// </summary>
        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            IRibbonExtension[] ribbons = CreateRibbonObjects();
            return ribbons.Length == 0 ? null : new RibbonManager(ribbons);
        }

        /// <summary>
        /// By default one of each ribbon class of the add-in's assembly.
        /// </summary>
        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            List<IRibbonExtension> ribbons = new List<IRibbonExtension>();
            foreach (Type type in GetType().Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(RibbonBase).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    ribbons.Add((IRibbonExtension)Activator.CreateInstance(type));
                }
            }
            return ribbons.ToArray();
        }

        protected virtual object RequestService(Guid serviceGuid)
        {
            return serviceGuid == typeof(IRibbonExtensibility).GUID ? CreateRibbonExtensibilityObject() : null;
        }

        void IEntryPoint.Initialize()
        {
            Initialize();
        }

        void IEntryPoint.InitializeDataBindings()
        {
            InitializeDataBindings();
        }

        void IEntryPoint.FinishInitialization()
        {
            FinishInitialization();
        }

        void IEntryPoint.OnShutdown()
        {
            OnShutdown();
        }

        object IEntryPoint.RequestService(Guid serviceGuid)
        {
            return RequestService(serviceGuid);
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>
    /// What the runtime makes for an Outlook add-in.
    /// </summary>
    public interface Factory : Microsoft.Office.Tools.Factory
    {
    }

    /// <summary>
    /// The runtime's factory, which the host gives each add-in it creates: one ribbon factory per add-in.
    /// </summary>
    public sealed class OutlookFactory : Factory
    {
        private readonly RibbonFactory m_ribbonFactory = new RibbonFactory();

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, IHostItemProvider hostItemProvider,
            string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }

        public RibbonFactory GetRibbonFactory()
        {
            return m_ribbonFactory;
        }
    }

    public abstract partial class OutlookAddInBase : AddInBase
    {
        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
            : base(factory, serviceProvider, primaryCookie, identifier)
        {
        }
    }
}
