// Stand-in for Outlook's interop assembly (see Application.cs): what an add-in reaches through its host
// application: the session and its MAPI object, the language settings, and the inspectors, the windows
// that show one item each.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_ActivateEventHandler();

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public partial interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;

        event InspectorEvents_10_ActivateEventHandler Activate;
    }

    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1,
        olPromptForSave = 2
    }

    public partial class Application
    {
        public LanguageSettings LanguageSettings { get; } = new LanguageSettings();

        /// <summary>
        /// The inspectors this application opened.
        /// </summary>
        public Inspectors Inspectors { get; } = new Inspectors();
    }

    public partial class NameSpace
    {
        /// <summary>
        /// The session as MAPI knows it: here its store file's path, which Redemption's stand-in opens.
        /// </summary>
        public object MAPIOBJECT => m_sFile;
    }

    public class Inspectors : InspectorsEvents_Event
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        /// <summary>
        /// A new inspector of the item, which the application's listeners learn of before it shows.
        /// </summary>
        public Inspector Add(object Item)
        {
            Inspector inspector = new Inspector(Item);
            ComEvents.Raise(NewInspector, inspector);
            return inspector;
        }
    }

    /// <summary>
    /// An item's window. There is no window here: the program that hosts the add-ins shows the item when
    /// Display is called (Displayed), and Close tells the inspector's listeners that it closed (olDiscard:
    /// the item's changes that weren't saved are lost).
    /// </summary>
    public partial class Inspector : InspectorEvents_10_Event
    {
        private InspectorEvents_10_CloseEventHandler m_close;

        internal Inspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; }

        public event System.EventHandler Displayed;

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { m_close += value; }
            remove { m_close -= value; }
        }

        public void Display(object Modal = null)
        {
            Opened(true);
            Displayed?.Invoke(this, System.EventArgs.Empty);
            OnActivate();
        }

        public void Close(OlInspectorClose SaveMode)
        {
            if (SaveMode == OlInspectorClose.olDiscard)
            {
                (CurrentItem as StoreItem)?.Discard();
            }
            Opened(false);
            m_close?.Invoke();
        }
    }
}
