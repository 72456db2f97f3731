/*
 * Stand-in for DevExpress.Utils.KeyShortcut (DevExpress is not served): the keys that work a
 * button or item.
 */
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class KeyShortcut
    {
        private readonly Keys m_eKey;

        public KeyShortcut(Keys key)
        {
            m_eKey = key;
        }

        public Keys Key { get { return m_eKey; } }
    }
}
