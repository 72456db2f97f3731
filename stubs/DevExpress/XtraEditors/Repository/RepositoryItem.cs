/*
 * Stand-in for DevExpress.XtraEditors.Repository's repository items (DevExpress is not served): the
 * settings of an editor, kept apart from it so that a grid column can share them. A change of a
 * setting is applied to the editor that owns them at once, or at EndUpdate/EndInit when changes
 * are batched.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private BaseEdit m_ownerEdit;
        private int m_nLockUpdate;
        private string m_strName = string.Empty;
        private bool m_bAutoHeight = true;
        private BorderStyles m_eBorderStyle = BorderStyles.Default;
        private readonly AppearanceObject m_appearance = new AppearanceObject();

        public RepositoryItem()
        {
            m_appearance.Changed += delegate { OnPropertiesChanged(); };
        }

        /// <summary>The name of the editor these settings are for.</summary>
        public virtual string EditorTypeName { get { return string.Empty; } }

        public BaseEdit OwnerEdit { get { return m_ownerEdit; } }

        internal void SetOwnerEdit(BaseEdit edit)
        {
            m_ownerEdit = edit;
        }

        public string Name { get { return m_strName; } set { m_strName = value; } }

        public bool AutoHeight { get { return m_bAutoHeight; } set { m_bAutoHeight = value; OnPropertiesChanged(); } }

        public BorderStyles BorderStyle { get { return m_eBorderStyle; } set { m_eBorderStyle = value; OnPropertiesChanged(); } }

        public AppearanceObject Appearance { get { return m_appearance; } }

        public void BeginUpdate()
        {
            m_nLockUpdate++;
        }

        public void EndUpdate()
        {
            if (--m_nLockUpdate == 0)
                OnPropertiesChanged();
        }

        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            EndUpdate();
        }

        /// <summary>Takes the settings of another item.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            BeginUpdate();
            try
            {
                m_bAutoHeight = item.m_bAutoHeight;
                m_eBorderStyle = item.m_eBorderStyle;
            }
            finally
            {
                EndUpdate();
            }
        }

        protected internal void OnPropertiesChanged()
        {
            if (m_nLockUpdate == 0 && m_ownerEdit != null)
                m_ownerEdit.OnPropertiesChanged();
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private string m_strNullText = string.Empty;
        private TextEditStyles m_eTextEditStyle = TextEditStyles.Standard;

        public override string EditorTypeName { get { return "TextEdit"; } }

        /// <summary>The text shown while the editor has no value.</summary>
        public string NullText { get { return m_strNullText; } set { m_strNullText = value ?? string.Empty; OnPropertiesChanged(); } }

        public TextEditStyles TextEditStyle { get { return m_eTextEditStyle; } set { m_eTextEditStyle = value; OnPropertiesChanged(); } }

        public override void Assign(RepositoryItem item)
        {
            BeginUpdate();
            try
            {
                base.Assign(item);
                RepositoryItemTextEdit source = item as RepositoryItemTextEdit;
                if (source != null)
                {
                    m_strNullText = source.m_strNullText;
                    m_eTextEditStyle = source.m_eTextEditStyle;
                }
            }
            finally
            {
                EndUpdate();
            }
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection m_buttons = new EditorButtonCollection();

        public RepositoryItemButtonEdit()
        {
            m_buttons.Changed += delegate { OnPropertiesChanged(); };
        }

        public override string EditorTypeName { get { return "ButtonEdit"; } }

        public EditorButtonCollection Buttons { get { return m_buttons; } }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        private PopupContainerControl m_popupControl;

        public override string EditorTypeName { get { return "PopupContainerEdit"; } }

        public PopupContainerControl PopupControl { get { return m_popupControl; } set { m_popupControl = value; } }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        private readonly ComboBoxItemCollection m_items = new ComboBoxItemCollection();
        private bool m_bAutoComplete = true;

        public override string EditorTypeName { get { return "ComboBoxEdit"; } }

        public ComboBoxItemCollection Items { get { return m_items; } }

        /// <summary>Whether typing completes the text to the first item that starts with it.</summary>
        public bool AutoComplete { get { return m_bAutoComplete; } set { m_bAutoComplete = value; } }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string m_strCaption = string.Empty;

        public override string EditorTypeName { get { return "CheckEdit"; } }

        public string Caption { get { return m_strCaption; } set { m_strCaption = value ?? string.Empty; OnPropertiesChanged(); } }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private readonly RadioGroupItemCollection m_items = new RadioGroupItemCollection();

        public RepositoryItemRadioGroup()
        {
            m_items.Changed += delegate { OnPropertiesChanged(); };
        }

        public override string EditorTypeName { get { return "RadioGroup"; } }

        public RadioGroupItemCollection Items { get { return m_items; } }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public override string EditorTypeName { get { return "PictureEdit"; } }
    }
}
