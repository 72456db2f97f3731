using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddInHost
{
    /// <summary>
    /// An add-in as the host holds it: its own application domain, based in the add-in's folder with the
    /// add-in's configuration file, and the site in it that runs the add-in.
    /// </summary>
    public sealed class HostedAddIn
    {
        private readonly AddInSite m_site;

        private HostedAddIn(AppDomain domain, AddInSite site, string sTitle)
        {
            Domain = domain;
            m_site = site;
            Title = sTitle;
        }

        public AppDomain Domain { get; }

        public string Title { get; }

        /// <summary>
        /// Loads the add-in and starts it; its explorer shows. Throws if it can't be started.
        /// </summary>
        public static HostedAddIn Start(string sAssemblyPath, ExitRequest exit)
        {
            string sPath = Path.GetFullPath(sAssemblyPath);
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetDirectoryName(sPath);
            if (File.Exists(sPath + ".config"))
            {
                setup.ConfigurationFile = sPath + ".config";
            }
            AppDomain domain = AppDomain.CreateDomain(Path.GetFileNameWithoutExtension(sPath), null, setup);
            try
            {
                AddInSite site = (AddInSite)domain.CreateInstanceFromAndUnwrap(typeof(AddInSite).Assembly.Location, typeof(AddInSite).FullName);
                return new HostedAddIn(domain, site, site.Start(sPath, exit));
            }
            catch (Exception)
            {
                AppDomain.Unload(domain);
                throw;
            }
        }

        /// <summary>
        /// Closes the add-in's windows and shuts the add-in down.
        /// </summary>
        public void Shutdown()
        {
            m_site.Shutdown();
        }

        public void Unload()
        {
            UnloadWindowsFormsDomain(Domain);
        }

        /// <summary>
        /// Unloads a domain that ran Windows Forms. Under Mono, each domain's Windows Forms sets its own X error handler
        /// for the whole process; once the domain is gone, the next X error (say, a window that no longer exists)
        /// would call into it and bring the process down. A handler of this domain, which lets errors pass as Mono's
        /// does, takes its place first.
        /// </summary>
        public static void UnloadWindowsFormsDomain(AppDomain domain)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                XSetErrorHandler(ms_onXError);
            }
            AppDomain.Unload(domain);
        }

        private delegate int XErrorHandler(IntPtr display, IntPtr errorEvent);

        private static readonly XErrorHandler ms_onXError = (display, errorEvent) => 0;

        [DllImport("libX11")]
        private static extern IntPtr XSetErrorHandler(XErrorHandler handler);
    }

    /// <summary>
    /// Runs an add-in in its domain, on a UI thread of its own: finds its entry point (the class marked
    /// StartupObject), creates it with the runtime's factory and the host's services (which give it the
    /// Outlook application), initializes it, asks it for its ribbons and starts it; then shows its explorer.
    /// </summary>
    public class AddInSite : MarshalByRefObject, IServiceProvider, IHostItemProvider
    {
        private Outlook.Application m_application;
        private IEntryPoint m_addIn;
        private ExplorerForm m_explorer;
        private Thread m_thread;
        private SynchronizationContext m_ui;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Returns the add-in's title (its assembly's) once it has started.
        /// </summary>
        public string Start(string sAssemblyPath, ExitRequest exit)
        {
            Exception failure = null;
            string sTitle = null;
            using (ManualResetEvent started = new ManualResetEvent(false))
            {
                m_thread = new Thread(() =>
                {
                    try
                    {
                        Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(sAssemblyPath));
                        AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
                        sTitle = title != null ? title.Title : assembly.GetName().Name;
                        Type entryPoint = Array.Find(assembly.GetTypes(), type => type.IsDefined(typeof(StartupObjectAttribute), false));
                        if (entryPoint == null)
                        {
                            throw new InvalidOperationException(sAssemblyPath + " has no entry point (StartupObject).");
                        }

                        m_application = new Outlook.Application();
                        m_application.Inspectors.NewInspector += Inspectors_NewInspector;
                        m_addIn = (IEntryPoint)Activator.CreateInstance(entryPoint, new OutlookFactory(), this);
                        m_addIn.Initialize();
                        m_addIn.InitializeDataBindings();
                        Ribbons = (IRibbonExtensibility)m_addIn.RequestService(typeof(IRibbonExtensibility).GUID);
                        FormRegions = (Outlook.FormRegionStartup)m_addIn.RequestService(typeof(Outlook.FormRegionStartup).GUID);
                        m_addIn.FinishInitialization();
                        m_explorer = new ExplorerForm(this, sTitle, exit);
                        m_ui = SynchronizationContext.Current;
                    }
                    catch (Exception x)
                    {
                        failure = x;
                    }
                    started.Set();
                    if (failure == null)
                    {
                        System.Windows.Forms.Application.Run(m_explorer);
                    }
                });
                m_thread.Name = "Outlook add-in " + Path.GetFileName(sAssemblyPath);
                m_thread.SetApartmentState(ApartmentState.STA);
                m_thread.Start();
                started.WaitOne();
            }
            if (failure != null)
            {
                m_thread.Join();
                throw new InvalidOperationException(failure.ToString());
            }
            return sTitle;
        }

        public Outlook.Application Application => m_application;

        /// <summary>
        /// The add-in's ribbons; null if it has none.
        /// </summary>
        public IRibbonExtensibility Ribbons { get; private set; }

        /// <summary>
        /// What the add-in gives Outlook for its form regions; null if it has none.
        /// </summary>
        public Outlook.FormRegionStartup FormRegions { get; private set; }

        public void Shutdown()
        {
            // Outlook's windows close at its exit: a dialog the add-in left open (a message box) first, so its loop ends.
            m_explorer.Invoke(new MethodInvoker(() =>
            {
                foreach (Form dialog in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToArray())
                {
                    dialog.Close();
                }
            }));
            m_explorer.Invoke(new MethodInvoker(() =>
            {
                m_explorer.CloseInspectors();
                m_addIn.OnShutdown();
                m_explorer.CloseForShutdown();
            }));
            // Under Mono the explorer's closing now and then leaves this thread's loop running, idle (seen after the
            // conference add-in's settings dialog): then the loop is ended as Outlook's would end at its exit.
            while (!m_thread.Join(2000))
            {
                m_ui.Post(state => System.Windows.Forms.Application.ExitThread(), null);
            }
        }

        private void Inspectors_NewInspector(Outlook.Inspector inspector)
        {
            inspector.Displayed += (sender, e) => m_explorer.ShowInspector(inspector);
        }

        #region The host's services
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IHostItemProvider) ? this : null;
        }

        public int GetHostObject(string primaryType, string primaryCookie, out object hostObject)
        {
            hostObject = primaryCookie == "Application" && primaryType == typeof(Outlook.Application).FullName ? m_application : null;
            return hostObject != null ? 0 : unchecked((int)0x80004005);
        }
        #endregion
    }
}
