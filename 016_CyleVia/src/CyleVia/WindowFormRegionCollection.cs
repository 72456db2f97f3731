/*
 * Scans the form regions open in one window and returns the first that is a VMForm, so callers get
 * it typed without casting each item themselves.
 */
namespace CyleVia
{
    using Microsoft.Office.Tools;
    using Microsoft.Office.Tools.Outlook;
    using Outlook = Microsoft.Office.Interop.Outlook;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class WindowFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
    {
        internal VMForm VMForm
        {
            get
            {
                foreach (var item in this)
                {
                    var form = item as VMForm;
                    if (form != null)
                    {
                        return form;
                    }
                }
                // Reached when no region in this window is a VMForm, including an empty
                // collection, so callers must check for null.
                return null;
            }
        }
    }
}
