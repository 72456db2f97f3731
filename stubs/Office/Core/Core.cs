// Stand-in for Office's shared type library (office.dll, namespace Microsoft.Office.Core), which is not
// served: only the types and members the add-ins and their host call. The language settings are the
// running user's; the ribbon interfaces are those that an add-in's ribbon and its host talk through.
using System.Globalization;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2,
        msoLanguageIDHelp = 3
    }

    /// <summary>
    /// The languages Office runs in: there is no Office installation here, so each is the user's own
    /// (the process's UI culture).
    /// </summary>
    public class LanguageSettings
    {
        /// <summary>
        /// The language's locale id.
        /// </summary>
        public int this[MsoAppLanguageID Id] => CultureInfo.CurrentUICulture.LCID;
    }

    /// <summary>
    /// What an add-in gives its host for its ribbons: the customUI XML of a kind of window (ribbonID, e.g.
    /// Microsoft.Outlook.Explorer), whose callbacks are public methods of the same object.
    /// </summary>
    [ComVisible(true)]
    [Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>
    /// A control of a ribbon, as the host passes it to a callback: its id and tag from the XML, and the
    /// window (Explorer or Inspector) whose ribbon it is on.
    /// </summary>
    [ComVisible(true)]
    [Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        string Id { get; }

        object Context { get; }

        string Tag { get; }
    }

    /// <summary>
    /// The ribbon of a customUI, as the host passes it to the onLoad callback: the add-in asks it to query
    /// the callbacks again.
    /// </summary>
    [ComVisible(true)]
    [Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        void Invalidate();

        void InvalidateControl(string ControlID);
    }
}
