/*
 * Stand-in for DevExpress.XtraEditors.Registrator (DevExpress is not served): the editors known by
 * name, each with the type of its settings (repository item); an editor makes its settings from
 * the class registered under its EditorTypeName, the last one registered under a name counting.
 * The view-info and painter types a registration names are kept but not used: the stand-in's
 * editors are plain WinForms controls that draw themselves.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Registrator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        private readonly string m_strRegisterMethodName;

        public UserRepositoryItemAttribute(string registerMethodName)
        {
            m_strRegisterMethodName = registerMethodName;
        }

        public string RegisterMethodName { get { return m_strRegisterMethodName; } }
    }

    public class EditorClassInfo
    {
        private readonly string m_strName;
        private readonly Type m_typeEditor;
        private readonly Type m_typePropertiesType;

        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible)
        {
            m_strName = name;
            m_typeEditor = editorType;
            m_typePropertiesType = propertiesType;
        }

        public string Name { get { return m_strName; } }
        public Type EditorType { get { return m_typeEditor; } }
        public Type PropertiesType { get { return m_typePropertiesType; } }
    }

    public class EditorClassInfoCollection : Collection<EditorClassInfo>
    {
        public EditorClassInfo this[string name]
        {
            get
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].Name == name)
                        return this[i];
                }
                return null;
            }
        }
    }

    public class EditorRegistrationInfo
    {
        private static readonly EditorRegistrationInfo ms_default = new EditorRegistrationInfo();
        private readonly EditorClassInfoCollection m_editors = new EditorClassInfoCollection();

        private EditorRegistrationInfo()
        {
            Register("BaseEdit", typeof(BaseEdit), typeof(RepositoryItem));
            Register("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit));
            Register("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit));
            Register("PopupContainerEdit", typeof(PopupContainerEdit), typeof(RepositoryItemPopupContainerEdit));
            Register("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox));
            Register("CheckEdit", typeof(CheckEdit), typeof(RepositoryItemCheckEdit));
            Register("RadioGroup", typeof(RadioGroup), typeof(RepositoryItemRadioGroup));
            Register("PictureEdit", typeof(PictureEdit), typeof(RepositoryItemPictureEdit));
        }

        private void Register(string name, Type editorType, Type propertiesType)
        {
            m_editors.Add(new EditorClassInfo(name, editorType, propertiesType, null, null, true));
        }

        public static EditorRegistrationInfo Default { get { return ms_default; } }

        public EditorClassInfoCollection Editors { get { return m_editors; } }

        /// <summary>New settings for the editor registered under the name.</summary>
        public RepositoryItem CreateRepositoryItem(string name)
        {
            EditorClassInfo info = m_editors[name];
            if (info == null)
                throw new ArgumentException("No editor is registered as " + name);
            return (RepositoryItem)Activator.CreateInstance(info.PropertiesType);
        }
    }
}
