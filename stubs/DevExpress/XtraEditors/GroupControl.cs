/*
 * Stand-in for DevExpress.XtraEditors.GroupControl (DevExpress is not served): a plain group box
 * with a caption.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
