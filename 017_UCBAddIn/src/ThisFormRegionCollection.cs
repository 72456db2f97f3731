/*
 * Holds a list of Outlook form regions and lets callers fetch the regions of one explorer or
 * inspector window. Each lookup goes to the add-in's GetFormRegions and is cast to
 * WindowFormRegionCollection.
 */
namespace UCBAddIn
{
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools.Outlook;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {
        
        public ThisFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list) {
        }
        
        internal WindowFormRegionCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer] {
            get {
                // The type argument and the cast name the same class, so they must change
                // together; any other returned type would throw InvalidCastException here.
                return ((WindowFormRegionCollection)(Globals.ThisAddIn.GetFormRegions(explorer, typeof(WindowFormRegionCollection))));
            }
        }
        
        internal WindowFormRegionCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector] {
            get {
                // Mirrors the explorer indexer for inspector windows, with the same type-and-cast
                // pairing.
                return ((WindowFormRegionCollection)(Globals.ThisAddIn.GetFormRegions(inspector, typeof(WindowFormRegionCollection))));
            }
        }
    }
}
