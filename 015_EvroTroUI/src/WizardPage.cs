using System;
using System.Windows.Forms;

namespace EvroTro.UI
{
    public delegate void WizardEventHandler( object sender, WizardEventArgs e );

    [Flags]
    public enum WizardButtons
    {
        None = 0,
        Back = 1,
        Next = 2,
        Finish = 4,
        Disabled = 0x10
    }

    /// <summary>
    /// The data of a wizard's page event.
    /// </summary>
    public class WizardEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A page of a wizard: a user control that the wizard's form shows in its page area.
    /// </summary>
    public class WizardPage : UserControl
    {
    }
}
