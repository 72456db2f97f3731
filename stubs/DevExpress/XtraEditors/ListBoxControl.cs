/*
 * Stand-in for DevExpress.XtraEditors.ListBoxControl (DevExpress is not served): a plain list box
 * that counts its items.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public int ItemCount { get { return Items.Count; } }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
