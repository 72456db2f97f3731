/*
 * Stand-in for DevExpress.XtraEditors.Controls' editor parts (DevExpress is not served): the
 * buttons of a button editor, the items of a combo box and of a radio group, and the styles they
 * take. A collection tells its owner (Changed) when it is added to or changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
        Close,
        Right,
        Left,
        Up,
        Down,
        Ellipsis,
        Combo,
        Plus,
        Minus
    }

    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }

    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat
    }

    public class EditorButton
    {
        private ButtonPredefines m_eKind;
        private string m_strCaption = string.Empty;
        private int m_nWidth = -1;
        private bool m_bEnabled = true;
        private bool m_bVisible = true;
        private Image m_image;
        private string m_strToolTip = string.Empty;

        internal event EventHandler Changed;

        public EditorButton()
            : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            m_eKind = kind;
        }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image)
            : this(kind)
        {
            m_strCaption = caption ?? string.Empty;
            m_nWidth = width;
            m_bEnabled = enabled;
            m_bVisible = visible;
            m_image = image;
        }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, string toolTip)
            : this(kind, caption, width, enabled, visible, isLeft, imageLocation, image)
        {
            m_strToolTip = toolTip ?? string.Empty;
        }

        public ButtonPredefines Kind { get { return m_eKind; } set { m_eKind = value; OnChanged(); } }
        public string Caption { get { return m_strCaption; } set { m_strCaption = value; OnChanged(); } }
        public int Width { get { return m_nWidth; } set { m_nWidth = value; OnChanged(); } }
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; OnChanged(); } }
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; OnChanged(); } }
        public Image Image { get { return m_image; } set { m_image = value; OnChanged(); } }
        public string ToolTip { get { return m_strToolTip; } set { m_strToolTip = value; OnChanged(); } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton button in buttons)
                Add(button);
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Changed += Item_Changed;
            Item_Changed(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed -= Item_Changed;
            base.RemoveItem(index);
            Item_Changed(this, EventArgs.Empty);
        }

        private void Item_Changed(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class ComboBoxItemCollection : Collection<object>
    {
        public void AddRange(object[] items)
        {
            foreach (object o in items)
                Add(o);
        }
    }

    public class RadioGroupItem
    {
        private object m_oValue;
        private string m_strDescription;

        internal event EventHandler Changed;

        public RadioGroupItem()
        {
        }

        public RadioGroupItem(object value, string description)
        {
            m_oValue = value;
            m_strDescription = description;
        }

        public object Value { get { return m_oValue; } set { m_oValue = value; OnChanged(); } }
        public string Description { get { return m_strDescription; } set { m_strDescription = value; OnChanged(); } }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class RadioGroupItemCollection : Collection<RadioGroupItem>
    {
        internal event EventHandler Changed;

        public void AddRange(RadioGroupItem[] items)
        {
            foreach (RadioGroupItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, RadioGroupItem item)
        {
            base.InsertItem(index, item);
            item.Changed += Item_Changed;
            Item_Changed(this, EventArgs.Empty);
        }

        private void Item_Changed(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
