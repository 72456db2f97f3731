/*
 * Stand-in for DevExpress.XtraEditors' drawing and view-info types (DevExpress is not served):
 * what a button editor tells about the button pressed or clicked, and the painter and view-info
 * types an editor registration names (the stand-in's editors draw as plain WinForms controls).
 */
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Drawing
{
    public class EditorButtonObjectInfoArgs
    {
        private readonly EditorButton m_button;

        public EditorButtonObjectInfoArgs(EditorButton button)
        {
            m_button = button;
        }

        public EditorButton Button { get { return m_button; } }
    }

    public class BaseEditPainter
    {
    }

    public class TextEditPainter : BaseEditPainter
    {
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
    }

    public class TextEditViewInfo : BaseEditViewInfo
    {
    }
}
