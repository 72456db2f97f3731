/*
 * Stand-in for DevExpress.XtraEditors.SimpleButton (DevExpress is not served): a plain button
 * whose ImageLocation places its image beside the text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation
    {
        Default,
        MiddleLeft
    }

    public class SimpleButton : Button
    {
        private ImageLocation m_eImageLocation = ImageLocation.Default;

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
