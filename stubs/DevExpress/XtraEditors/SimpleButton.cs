/*
 * Stand-in for DevExpress.XtraEditors.SimpleButton (DevExpress is not served): a plain button
 * whose ImageLocation places its image beside the text, with a hint (ToolTip).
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
    }
}
