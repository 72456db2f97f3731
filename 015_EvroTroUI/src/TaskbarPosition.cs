/*
 * Names the screen edges a taskbar can occupy and the placements of a title bar.
 */
using System.Windows.Forms;

namespace EvroTro.UI
{
    #region Public enum
    public enum TaskbarPosition
    {
        Bottom,
        Right,
        Left,
        Top
    }

    public enum TitlebarPosition
    {
        Normal,
        Left,
        Right
    }
    #endregion
}
