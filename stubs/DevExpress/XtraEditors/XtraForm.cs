/*
 * Stand-in for DevExpress.XtraEditors.XtraForm (DevExpress is not served): a plain form whose
 * Appearance sets its back colour and font.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        private readonly AppearanceObject m_appearance = new AppearanceObject();

        public XtraForm()
        {
            m_appearance.Changed += Appearance_Changed;
        }

        public AppearanceObject Appearance { get { return m_appearance; } }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (m_appearance.Options.UseBackColor)
                BackColor = m_appearance.BackColor;
            if (m_appearance.Options.UseFont && m_appearance.Font != null)
                Font = m_appearance.Font;
        }
    }
}
