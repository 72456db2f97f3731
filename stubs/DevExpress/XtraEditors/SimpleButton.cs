/*
 * Stand-in for DevExpress.XtraEditors.SimpleButton (DevExpress is not served): a plain button
 * whose ImageLocation places its image beside the text, with a hint (ToolTip); its Click handlers run
 * before its form takes its DialogResult, as on Windows.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation
    {
        Default,
        MiddleLeft,
        MiddleCenter
    }

    public class SimpleButton : Button
    {
        private ImageLocation m_eImageLocation = ImageLocation.Default;
        private ToolTip m_toolTip;
        private string m_strToolTip = string.Empty;

        /// <summary>The hint shown while the mouse rests on the button.</summary>
        public string ToolTip
        {
            get { return m_strToolTip; }
            set
            {
                m_strToolTip = value ?? string.Empty;
                if (m_toolTip == null)
                    m_toolTip = new ToolTip();
                m_toolTip.SetToolTip(this, m_strToolTip);
            }
        }

        public ImageLocation ImageLocation
        {
            get { return m_eImageLocation; }
            set
            {
                m_eImageLocation = value;
                if (value == ImageLocation.MiddleLeft)
                {
                    ImageAlign = ContentAlignment.MiddleLeft;
                    TextImageRelation = TextImageRelation.ImageBeforeText;
                }
                else
                {
                    ImageAlign = ContentAlignment.MiddleCenter;
                    TextImageRelation = TextImageRelation.Overlay;
                }
            }
        }

        /// <summary>
        /// On Windows a modal form closes with the button's DialogResult only after the Click handlers ran;
        /// Mono closes it as the result is set, before them, so they run first here.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            DialogResult result = DialogResult;
            DialogResult = DialogResult.None;
            try
            {
                base.OnClick(e);
            }
            finally
            {
                DialogResult = result;
            }
            Form form = FindForm();
            if (form != null && result != DialogResult.None && form.DialogResult == DialogResult.None)
                form.DialogResult = result;
        }
    }
}
