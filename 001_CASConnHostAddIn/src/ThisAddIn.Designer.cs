namespace CASConnHostAddIn
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        /// <summary>
        /// Initializes generated code and other initializations for the application host item.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void Initialize() 
        {
            base.Initialize();
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.Outlook.Application>(typeof(global::Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            global::System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FinishInitialization() 
        { 
            this.InternalStartup();
            this.OnStartup();
        }
        
        /// <summary>
        /// Initializes the data bindings for the application host item.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        protected override void InitializeDataBindings() 
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        /// <summary>
        /// Fills the available cached data into the appropriate members.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeCachedData() 
        {
            if (this.DataHost == null)
            {
                return;
            }
            if (((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).IsCacheInitialized)
            {
                ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).FillCachedData(this);
            }
        }        
        
        /// <summary>
        /// Initializes runtime data.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeData()
        {
        }
        
        /// <summary>
        /// Binds the host items and controls to runtime data.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void BindToData()
        {
        }
        
        /// <summary>
        /// Starts caching the specified member.
        /// </summary>
        /// <param name="MemberName">The member name.</param>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).StartCaching(this, MemberName);
        }
        
        /// <summary>
        /// Stops caching the specified member.
        /// </summary>
        /// <param name="MemberName">The member name.</param>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).StopCaching(this, MemberName);
        }
        
        /// <summary>
        /// Determines whether the specified member is cached.
        /// </summary>
        /// <param name="MemberName">The member name.</param>
        /// <returns>true if the specified member is cached; otherwise, false.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).IsCached(this, MemberName);
        }
        
        /// <summary>
        /// Begins the initialization of the data cache and controls.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void BeginInitialization() 
        {
            this.BeginInit();
            this.CustomTaskPanes.BeginInit();
        }

        /// <summary>
        /// Indicates the end of initialization for the data cache and controls. 
        /// All data bindings are activated. 
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void EndInitialization() 
        {
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeControls() 
        {
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        private void InitializeComponents()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        protected override void OnShutdown()
        {
            ((System.IDisposable)(this.CustomTaskPanes)).Dispose();
            base.OnShutdown();
        }
        
        /// <summary>
        /// Determines whether the specified member is in need of being filled.
        /// </summary>
        /// <param name="MemberName">The member name.</param>
        /// <returns>true if the specified member is in need of being filled; otherwise, false.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).NeedsFill(this, MemberName);
        }        
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector);
            }
        }

        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get
            {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer);
            }
        }
    }
}
