/*
 * Groups user preference values into one UserSettings object, with most values wrapped in a small
 * class so that a null field stands for an absent value. IsModified uses reflection over the
 * public instance fields of UserSettings to report whether anything has been set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using EvroTro.CAS.Api;
using EvroTro.CAS.Definitions;

using System.Windows.Forms;

namespace EvroTro.PCM.Utils
{
    /// <summary>
    /// Wrapping the value lets a UserSettings field be null when absent, while the wrapped value
    /// itself can be anything, including false.
    /// </summary>
    public class BooleanSetting
    {
        public Boolean Value;
    }

    public class IntegerSetting
    {
        public int Value;
    }

    public class StringSetting
    {
        public String Value;
    }

    public class AudioPathSetting
    {
        public AudioPath Value;
    }

    public class RingMeSettings
    {
        public int m_nRingAllDestID1;
        public int m_nRingAllDestID2;
        public int m_nFindMeDestID1;
        public int m_nFindMeDestID2;
        public Boolean SendCallerID;
        public Boolean UseFindMe;
        public Boolean EnableRecordName;
        public Boolean RecordNameAlways;
    }

    public class PasswordSettings
    {
        public String Password;
        public Boolean Remember;
    }

    public class BridgeSettings
    {
        public String User;
        public String Password;
    }

    public class InstantMessagingSettings
    {
        public String Uri;
        public PrivacySettings mode;
        public String NTLoginName;
        
        public Boolean bUriChange;
        public Boolean bModeChange;
        public Boolean bNTLoginNameChange;
   }

    public class VMLanguageSettings
    {
        public String MailBoxID;
        public int LanguageID;

        public VMLanguageSettings(String mailboxID, int languageID)
        {
            MailBoxID = mailboxID;
            LanguageID = languageID;
        }
    }

    public class CallHandlingModeSetting
    {
        public CallHandlingMode Value;
    }

    public class UserSettings
    {
        public BooleanSetting AutoCHMMasterSwitch;
        public BooleanSetting CallWaitingTone;
        public BooleanSetting HandsfreeMode;
        public BooleanSetting PlayEnvelope;
        public NotifHandlerInfo VMNotifyHandler;
        public BooleanSetting NotifyForEachNewMessage;
        public IntegerSetting CallStack;
        public IntegerSetting DefAccessCode;
        public IntegerSetting WPId;
        public IntegerSetting RingtoneId;
        public AudioPathSetting DefAudioPath;
        public RingMeSettings RingMeSettings;
        public PasswordSettings GuiPwdSettings;
        public PasswordSettings TuiPwdSettings;
        public BridgeSettings ConfBridgeSettings;
        public VMLanguageSettings VMLanguageSettings;
        public InstantMessagingSettings IMSettings;

        /// <summary>
        /// Created empty rather than null, which is why IsModified judges this field by its count
        /// instead of by null.
        /// </summary>
        public Dictionary<CallHandlingMode, CallHandlerInfo> CHMSettings = new Dictionary<CallHandlingMode, CallHandlerInfo>();

        /// <summary>
        /// Returns true as soon as any public instance field of UserSettings is non-null, or
        /// CHMSettings holds at least one entry; a new object with nothing assigned returns false.
        /// A public field added later is covered automatically, but a field initialized the way
        /// CHMSettings is would make this always true unless it gets the same exception.
        /// </summary>
        public Boolean IsModified
        {
            get
            {
                foreach(FieldInfo field in typeof(UserSettings).GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if(field.GetValue(this)!=null && (field.Name != "CHMSettings" || CHMSettings.Count > 0))
                        return true;
                }
                return false;
            }
        }

    }
}
