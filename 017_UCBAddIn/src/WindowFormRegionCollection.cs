/*
 * Typed wrapper over a list of form regions, which the per-window explorer and inspector lookups
 * return.
 */
namespace UCBAddIn
{
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools.Outlook;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class WindowFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {
        
        /// <summary>
        /// The list goes to the base class unchanged and adds no state of its own.
        /// </summary>
        public WindowFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list) {
        }
    }
}
