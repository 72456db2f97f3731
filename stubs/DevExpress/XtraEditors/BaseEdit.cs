/*
 * Stand-in for DevExpress.XtraEditors' editors (DevExpress is not served), as plain WinForms
 * controls: an editor keeps its value (EditValue) and its settings (Properties, a repository item
 * made by name from EditorRegistrationInfo); a text editor edits in a child TextBoxMaskBox whose
 * keys, focus and text reach the editor as its own; a button editor shows its Properties.Buttons
 * at its right, and a mouse-down on one presses and clicks it; a popup editor opens and closes its
 * popup from its drop-down button, and its popup is open only while it shows content of its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum PopupCloseMode
    {
        Normal,
        Cancel,
        Immediate,
        ButtonClick,
        CloseUpKey
    }

    public class BaseEdit : Control
    {
        private RepositoryItem m_properties;
        private object m_oEditValue;
        private bool m_bLoaded;

        public event EventHandler EditValueChanged;

        public BaseEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            m_properties = EditorRegistrationInfo.Default.CreateRepositoryItem(EditorTypeName);
            m_properties.SetOwnerEdit(this);
        }

        /// <summary>The name the editor's settings are registered under.</summary>
        public virtual string EditorTypeName { get { return "BaseEdit"; } }

        public RepositoryItem Properties { get { return m_properties; } }

        public virtual object EditValue
        {
            get { return m_oEditValue; }
            set
            {
                if (Equals(m_oEditValue, value))
                    return;
                m_oEditValue = value;
                OnEditValueChanged();
            }
        }

        protected virtual void OnEditValueChanged()
        {
            if (EditValueChanged != null)
                EditValueChanged(this, EventArgs.Empty);
        }

        /// <summary>Called once, when the editor is first created on screen.</summary>
        protected virtual void OnLoaded()
        {
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (!m_bLoaded)
            {
                m_bLoaded = true;
                OnLoaded();
            }
        }

        /// <summary>Called by the editor's settings when they change.</summary>
        internal virtual void OnPropertiesChanged()
        {
        }

        internal bool IsInputKeyOf(Keys keyData)
        {
            return IsInputKey(keyData);
        }
    }

    /// <summary>The text box inside a text editor, in which the user types.</summary>
    public class TextBoxMaskBox : TextBox
    {
        private readonly TextEdit m_owner;

        internal TextBoxMaskBox(TextEdit owner)
        {
            m_owner = owner;
            BorderStyle = BorderStyle.None;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return m_owner.IsInputKeyOf(keyData) || base.IsInputKey(keyData);
        }
    }

    public class TextEdit : BaseEdit
    {
        private readonly TextBoxMaskBox m_maskBox;
        private bool m_bSettingText;

        public TextEdit()
        {
            SetStyle(ControlStyles.Selectable, false);
            m_maskBox = new TextBoxMaskBox(this);
            m_maskBox.Dock = DockStyle.Fill;
            m_maskBox.TextChanged += MaskBox_TextChanged;
            m_maskBox.KeyDown += delegate (object sender, KeyEventArgs e) { OnKeyDown(e); };
            m_maskBox.KeyPress += delegate (object sender, KeyPressEventArgs e) { OnKeyPress(e); };
            m_maskBox.KeyUp += delegate (object sender, KeyEventArgs e) { OnKeyUp(e); };
            m_maskBox.GotFocus += delegate (object sender, EventArgs e) { OnGotFocus(e); };
            m_maskBox.LostFocus += delegate (object sender, EventArgs e) { OnLostFocus(e); };
            m_maskBox.MouseWheel += delegate (object sender, MouseEventArgs e) { OnMouseWheel(e); };
            Controls.Add(m_maskBox);
            Size = new Size(100, 20);
        }

        public override string EditorTypeName { get { return "TextEdit"; } }

        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }

        /// <summary>The text box the user types in.</summary>
        public TextBoxMaskBox MaskBox { get { return m_maskBox; } }

        public override string Text
        {
            get { return m_maskBox.Text; }
            set { EditValue = value; }
        }

        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                base.EditValue = value;
                string sText = value == null ? string.Empty : value.ToString();
                if (m_maskBox.Text != sText)
                {
                    m_bSettingText = true;
                    try
                    {
                        m_maskBox.Text = sText;
                        m_maskBox.SelectionStart = sText.Length;
                    }
                    finally
                    {
                        m_bSettingText = false;
                    }
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        private void MaskBox_TextChanged(object sender, EventArgs e)
        {
            if (m_bSettingText)
                return;
            base.EditValue = m_maskBox.Text;
            OnTextChanged(EventArgs.Empty);
        }

        public int SelectionStart
        {
            get { return m_maskBox.SelectionStart; }
            set { m_maskBox.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return m_maskBox.SelectionLength; }
            set { m_maskBox.SelectionLength = value; }
        }

        public void SelectAll()
        {
            m_maskBox.SelectAll();
        }

        protected override void Select(bool directed, bool forward)
        {
            m_maskBox.Select();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            m_maskBox.ForeColor = ForeColor;
        }

        internal override void OnPropertiesChanged()
        {
            m_maskBox.ReadOnly = Properties.TextEditStyle != TextEditStyles.Standard;
            if (Properties.Appearance.Options.UseForeColor)
                ForeColor = Properties.Appearance.ForeColor;
        }

        /// <summary>
        /// Types a key into the editor as the user would: the editor's KeyPress first, then (unless
        /// handled) the character replaces the selection, or a backspace takes the character before it.
        /// </summary>
        public void SendKey(object message, KeyPressEventArgs e)
        {
            OnKeyPress(e);
            if (e.Handled || m_maskBox.ReadOnly)
                return;
            string sText = m_maskBox.Text;
            int nStart = m_maskBox.SelectionStart;
            int nLength = m_maskBox.SelectionLength;
            if (e.KeyChar == '\b')
            {
                if (nLength == 0 && nStart > 0)
                {
                    nStart--;
                    nLength = 1;
                }
                m_maskBox.Text = sText.Remove(nStart, nLength);
            }
            else if (!char.IsControl(e.KeyChar))
            {
                m_maskBox.Text = sText.Remove(nStart, nLength).Insert(nStart, e.KeyChar.ToString());
                nStart++;
            }
            m_maskBox.SelectionStart = nStart;
            m_maskBox.SelectionLength = 0;
        }
    }

    public class ButtonEdit : TextEdit
    {
        private readonly FlowLayoutPanel m_panelButtons;

        public ButtonEdit()
        {
            m_panelButtons = new FlowLayoutPanel();
            m_panelButtons.Dock = DockStyle.Right;
            m_panelButtons.AutoSize = true;
            m_panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_panelButtons.WrapContents = false;
            m_panelButtons.Margin = Padding.Empty;
            m_panelButtons.Padding = Padding.Empty;
            Controls.Add(m_panelButtons);
            m_panelButtons.SendToBack();
            OnPropertiesChanged();
        }

        public override string EditorTypeName { get { return "ButtonEdit"; } }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            if (m_panelButtons == null)
                return;
            m_panelButtons.Controls.Clear();
            foreach (EditorButton button in Properties.Buttons)
            {
                EditorButton editorButton = button;
                Button wndButton = new EditorButtonControl();
                wndButton.Margin = Padding.Empty;
                wndButton.Size = new Size(editorButton.Width > 0 ? editorButton.Width : 18, 18);
                wndButton.Text = editorButton.Kind == ButtonPredefines.Glyph ? editorButton.Caption : ButtonText(editorButton.Kind);
                wndButton.Image = editorButton.Image;
                wndButton.Visible = editorButton.Visible;
                wndButton.Enabled = editorButton.Enabled;
                wndButton.TabStop = false;
                wndButton.Tag = editorButton;
                wndButton.Click += delegate
                {
                    EditorButtonObjectInfoArgs args = new EditorButtonObjectInfoArgs(editorButton);
                    OnPressButton(args);
                    OnClickButton(args);
                };
                m_panelButtons.Controls.Add(wndButton);
            }
        }

        /// <summary>
        /// A button of the editor, which does not take the focus from the editor's text (DevExpress draws its buttons in it).
        /// </summary>
        private sealed class EditorButtonControl : Button
        {
            public EditorButtonControl()
            {
                SetStyle(ControlStyles.Selectable, false);
            }

            /// <summary>Clicks the button, which PerformClick doesn't do for a button that can't be selected.</summary>
            public void Press()
            {
                OnClick(EventArgs.Empty);
            }
        }

        static ButtonEdit()
        {
            Application.AddMessageFilter(new ButtonPressFilter());
        }

        /// <summary>
        /// DevExpress presses an editor's button as the mouse goes down on it, and, as it draws the button in the editor,
        /// the application's message filters don't see a mouse-down on a child control there (the quick dialer's closes
        /// its redial list on one): the press comes first here, and the filters after it don't see the mouse-down.
        /// </summary>
        private sealed class ButtonPressFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                const int WM_LBUTTONDOWN = 0x0201;
                EditorButtonControl button = m.Msg == WM_LBUTTONDOWN ? Control.FromHandle(m.HWnd) as EditorButtonControl : null;
                if (button == null || !button.Enabled)
                    return false;
                button.Press();
                return true;
            }
        }

        private static string ButtonText(ButtonPredefines eKind)
        {
            switch (eKind)
            {
                case ButtonPredefines.Combo: return "\u25BE";
                case ButtonPredefines.Close: return "\u00D7";
                case ButtonPredefines.Plus: return "+";
                case ButtonPredefines.Minus: return "-";
                default: return "...";
            }
        }

        protected virtual void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
        }

        protected virtual void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
        {
        }
    }

    public class PopupBaseEdit : ButtonEdit
    {
        private bool m_bPopupOpen;

        public event EventHandler Popup;
        public event EventHandler Closed;

        public PopupBaseEdit()
        {
            Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        public bool IsPopupOpen { get { return m_bPopupOpen; } }

        protected override void OnPressButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            base.OnPressButton(buttonInfo);
            if (buttonInfo.Button.Kind != ButtonPredefines.Combo)
                return;
            if (IsPopupOpen)
                ClosePopup(PopupCloseMode.ButtonClick);
            else
                ShowPopup();
        }

        /// <summary>The control the popup shows; null shows none.</summary>
        internal virtual Control PopupContent { get { return null; } }

        private ToolStripDropDown m_dropDown;

        /// <summary>Shows the popup's content; without content the popup isn't open.</summary>
        public virtual void ShowPopup()
        {
            Control content = PopupContent;
            m_bPopupOpen = content != null;
            if (content != null)
            {
                ToolStripControlHost host = new ToolStripControlHost(content);
                host.Margin = Padding.Empty;
                m_dropDown = new ToolStripDropDown();
                m_dropDown.Padding = Padding.Empty;
                m_dropDown.Items.Add(host);
                m_dropDown.Closed += delegate (object sender, ToolStripDropDownClosedEventArgs e)
                {
                    if (m_bPopupOpen)
                        ClosePopup(PopupCloseMode.Cancel);
                };
                m_dropDown.Show(this, new Point(0, Height));
            }
            if (Popup != null)
                Popup(this, EventArgs.Empty);
        }

        public virtual void ClosePopup()
        {
            ClosePopup(PopupCloseMode.Normal);
        }

        public virtual void CancelPopup()
        {
            ClosePopup(PopupCloseMode.Cancel);
        }

        protected virtual void ClosePopup(PopupCloseMode closeMode)
        {
            if (!m_bPopupOpen)
                return;
            m_bPopupOpen = false;
            if (m_dropDown != null)
            {
                ToolStripDropDown dropDown = m_dropDown;
                m_dropDown = null;
                dropDown.Close();
                dropDown.Items.Clear();
                dropDown.Dispose();
            }
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }
    }

    /// <summary>The control a PopupContainerEdit shows in its popup.</summary>
    public class PopupContainerControl : Panel
    {
    }

    public class PopupContainerEdit : PopupBaseEdit
    {
        public override string EditorTypeName { get { return "PopupContainerEdit"; } }

        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }

        internal override Control PopupContent { get { return Properties.PopupControl; } }
    }

    public class ComboBoxEdit : PopupBaseEdit
    {
        private readonly ListBox m_listBox = new ListBox();
        private int m_nSelectedIndex = -1;

        public event EventHandler SelectedIndexChanged;

        public ComboBoxEdit()
        {
            m_listBox.BorderStyle = BorderStyle.None;
            m_listBox.MouseClick += delegate
            {
                if (m_listBox.SelectedIndex >= 0)
                    SelectedIndex = m_listBox.SelectedIndex;
                ClosePopup(PopupCloseMode.Normal);
            };
        }

        public override string EditorTypeName { get { return "ComboBoxEdit"; } }

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        internal override Control PopupContent
        {
            get
            {
                m_listBox.Items.Clear();
                foreach (object o in Properties.Items)
                    m_listBox.Items.Add(o);
                m_listBox.SelectedIndex = m_nSelectedIndex < m_listBox.Items.Count ? m_nSelectedIndex : -1;
                m_listBox.Size = new Size(Math.Max(Width, 100), Math.Max(1, Math.Min(Properties.Items.Count, 8)) * m_listBox.ItemHeight + 4);
                return m_listBox;
            }
        }

        /// <summary>The chosen item's index in Properties.Items; -1 when the text is not one of them.</summary>
        public int SelectedIndex
        {
            get { return m_nSelectedIndex < Properties.Items.Count && m_nSelectedIndex >= 0 && Equals(Properties.Items[m_nSelectedIndex], EditValue) ? m_nSelectedIndex : Properties.Items.IndexOf(EditValue); }
            set
            {
                if (value < -1 || value >= Properties.Items.Count)
                    throw new ArgumentOutOfRangeException("value");
                m_nSelectedIndex = value;
                EditValue = value < 0 ? null : Properties.Items[value];
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        public object SelectedItem
        {
            get
            {
                int nIndex = SelectedIndex;
                return nIndex < 0 ? null : Properties.Items[nIndex];
            }
            set { SelectedIndex = Properties.Items.IndexOf(value); }
        }
    }

    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox m_checkBox = new CheckBox();

        public event EventHandler CheckedChanged;

        public CheckEdit()
        {
            m_checkBox.Dock = DockStyle.Fill;
            m_checkBox.CheckedChanged += delegate
            {
                EditValue = m_checkBox.Checked;
                if (CheckedChanged != null)
                    CheckedChanged(this, EventArgs.Empty);
            };
            Controls.Add(m_checkBox);
            Size = new Size(100, 19);
        }

        public override string EditorTypeName { get { return "CheckEdit"; } }

        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }

        public bool Checked
        {
            get { return m_checkBox.Checked; }
            set { m_checkBox.Checked = value; }
        }

        public override string Text
        {
            get { return Properties.Caption; }
            set { Properties.Caption = value; }
        }

        internal override void OnPropertiesChanged()
        {
            m_checkBox.Text = Properties.Caption;
        }
    }

    public class RadioGroup : BaseEdit
    {
        private readonly FlowLayoutPanel m_panel = new FlowLayoutPanel();

        public event EventHandler SelectedIndexChanged;

        public RadioGroup()
        {
            m_panel.Dock = DockStyle.Fill;
            m_panel.FlowDirection = FlowDirection.TopDown;
            m_panel.WrapContents = false;
            Controls.Add(m_panel);
        }

        public override string EditorTypeName { get { return "RadioGroup"; } }

        public new RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)base.Properties; } }

        /// <summary>The index of the item whose value is the edit value; -1 for none.</summary>
        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Properties.Items.Count; i++)
                {
                    if (Equals(Properties.Items[i].Value, EditValue))
                        return i;
                }
                return -1;
            }
            set { EditValue = value < 0 ? null : Properties.Items[value].Value; }
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int nIndex = SelectedIndex;
            for (int i = 0; i < m_panel.Controls.Count; i++)
                ((RadioButton)m_panel.Controls[i]).Checked = i == nIndex;
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, EventArgs.Empty);
        }

        internal override void OnPropertiesChanged()
        {
            if (m_panel == null)
                return;
            m_panel.Controls.Clear();
            int nSelected = SelectedIndex;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                RadioGroupItem item = Properties.Items[i];
                RadioButton wndRadio = new RadioButton();
                wndRadio.AutoSize = true;
                wndRadio.Text = item.Description;
                wndRadio.Checked = i == nSelected;
                wndRadio.CheckedChanged += delegate (object sender, EventArgs e)
                {
                    if (((RadioButton)sender).Checked)
                        EditValue = item.Value;
                };
                m_panel.Controls.Add(wndRadio);
            }
        }
    }

    public class PictureEdit : BaseEdit
    {
        private readonly PictureBox m_pictureBox = new PictureBox();

        public PictureEdit()
        {
            m_pictureBox.Dock = DockStyle.Fill;
            m_pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            Controls.Add(m_pictureBox);
        }

        public override string EditorTypeName { get { return "PictureEdit"; } }

        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }

        public Image Image
        {
            get { return m_pictureBox.Image; }
            set { m_pictureBox.Image = value; EditValue = value; }
        }

        internal override void OnPropertiesChanged()
        {
            if (Properties.Appearance.Options.UseBackColor)
                BackColor = Properties.Appearance.BackColor;
            m_pictureBox.BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? BorderStyle.None : BorderStyle.FixedSingle;
        }
    }

    public class XtraUserControl : UserControl
    {
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(owner, text, caption, buttons);
        }
    }
}
