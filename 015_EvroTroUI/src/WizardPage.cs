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
}
