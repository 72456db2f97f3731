/*
 * Builds a contact named by the localized new-contact string, holding one plain email contact
 * point with empty address, label and prefix at work priority.
 */
using EvroTro.PCM.Utils.Properties;

namespace EvroTro.PCM.Utils
{
    public class NewContactItem : ContactItem
    {
        public NewContactItem() : 
            base(LocalizableStrings.NewContact)        
        {
            AddContactPoint(ContactPointType.Email, 
                string.Empty, 
                string.Empty, 
                string.Empty, 
                EvroTro.CAS.Definitions.FieldPriorityEnum.uiLabelPreference_WORK);
        }
    }
}
