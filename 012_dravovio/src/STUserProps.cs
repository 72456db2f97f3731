/*
 * Stores and reads meeting settings as named user properties on an Outlook appointment item.
 * Static helpers look a property up by name and read its value as text, yes/no or integer. On
 * write they create the property if it is absent and delete it when given null (or empty text).
 * Each instance property wraps one fixed property name on the appointment held by the instance,
 * and the enum properties go through the integer helpers. The callback number is stored under the
 * current Outlook user's name and falls back to a value in the current user's registry when no
 * entry for that user is stored.
 */
namespace dravovio
{
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Win32;
    using System;

    public class STUserProps
    {
        private const string _separator = ":";
        /// <summary>
        /// The appointment whose UserProperties every instance property reads and writes; only the
        /// item-taking constructor sets it.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.AppointmentItem _item;
        /// <summary>
        /// Outlook application object created with each instance; here it is used only to get the
        /// current user's name for the callback number prefix.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application m_app = new Microsoft.Office.Interop.Outlook.Application();
        /// <summary>
        /// Names of the stored user properties. The accessors below repeat these names as literals,
        /// so changing a constant here does not change the name that is read or written.
        /// </summary>
        public const string PropAdditionalCallingInfo = "STAdditionalCallingInfo";
        public const string PropAudioFeedback = "STAudioFeedback";
        public const string PropCallbackNumber = "STCallbackNumber";
        public const string PropCanMessageOthers = "STCanMessageOthers";
        public const string PropCanSeeOthers = "STCanSeeOthers";
        public const string PropDialInExtension = "STDialInExtension";
        public const string PropDuration = "STDuration";
        public const string PropiosDevicesNumber = "STiosDevicesNumber";
        public const string PropLeaderCode = "STLeaderCode";
        public const string PropLeaderURL = "STLeaderURL";
        public const string PropLocalDialIn = "STLocalDialIn";
        public const string PropMeetingCreator = "STMeetingCreator";
        public const string PropMeetingId = "STMeetingId";
        public const string PropMeetingPwd = "STMeetingPassword";
        public const string PropMeetingType = "STMeetingType";
        public const string PropMuteOnEntry = "STMuteOnEntry";
        public const string PropMustPress1 = "STMustPress1";
        public const string PropOtherDevicesNumber = "STOtherDevicesNumber";
        public const string PropParticipantCode = "STParticipantCode";
        public const string PropParticipantURL = "STParticipantURL";
        public const string PropRecurrence = "STRecurrence";
        public const string PropStart = "STStart";
        public const string PropSubject = "STSubject";
        public const string PropVoipNumber = "STVoipNumber";
        public const string EvroTroConferencing = "EvroTroConferencingInformation";
        public const string propAttendees = "STAttendees";

        /// <summary>
        /// Leaves _item null, while every instance property passes _item to the helpers, so those
        /// properties need an instance built with the other constructor.
        /// </summary>
        public STUserProps()
        {
        }

        public STUserProps(Microsoft.Office.Interop.Outlook.AppointmentItem item)
        {
            this._item = item;
        }

        /// <summary>
        /// Returns the value only if it is a string, so a missing property, or one holding another
        /// type, gives null.
        /// </summary>
        public static string GetUserProperty(Microsoft.Office.Interop.Outlook.AppointmentItem item, string propName)
        {
            string userProperty = null;
            // A null result from the lookup means the property is absent, and the null check
            // relies on that.
            Microsoft.Office.Interop.Outlook.UserProperty property = item.UserProperties[propName];
            if (property != null)
            {
                userProperty = property.Value as string;
            }
            return userProperty;
        }

        /// <summary>
        /// The as bool? cast yields null when the stored value is not a boxed bool, so a property
        /// of another type reads as unset instead of throwing.
        /// </summary>
        public static bool? GetUserPropertyBool(Microsoft.Office.Interop.Outlook.AppointmentItem item, string propName)
        {
            bool? userPropertyBool = null;
            Microsoft.Office.Interop.Outlook.UserProperty property = item.UserProperties[propName];
            if (property != null)
            {
                userPropertyBool = property.Value as bool?;
            }
            return userPropertyBool;
        }

        /// <summary>
        /// Same lookup as the text reader; a value that is not a boxed int reads as null.
        /// </summary>
        public static int? GetUserPropertyInt(Microsoft.Office.Interop.Outlook.AppointmentItem item, string propName)
        {
            int? userPropertyInt = null;
            Microsoft.Office.Interop.Outlook.UserProperty property = item.UserProperties[propName];
            if (property != null)
            {
                userPropertyInt = property.Value as int?;
            }
            return userPropertyInt;
        }

        /// <summary>
        /// Creates the property as olText when absent, without adding it to folder fields. It then
        /// deletes the property again if val is null or empty, so null and empty text both leave no
        /// property behind.
        /// </summary>
        public static void SetUserProperty(Microsoft.Office.Interop.Outlook.AppointmentItem item, string propName, string val)
        {
            Microsoft.Office.Interop.Outlook.UserProperty property = item.UserProperties[propName];
            if (property == null)
            {
                property = item.UserProperties.Add(propName, Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, false, null);
            }
            if (string.IsNullOrEmpty(val))
            {
                property.Delete();
            }
            else
            {
                property.Value = val;
            }
        }

        /// <summary>
        /// A value is stored as olYesNo. Null removes the property, even one that was added a
        /// moment earlier by this same call.
        /// </summary>
        public static void SetUserProperty(Microsoft.Office.Interop.Outlook.AppointmentItem item, string propName, bool? val)
        {
            Microsoft.Office.Interop.Outlook.UserProperty property = item.UserProperties[propName];
            if (property == null)
            {
                property = item.UserProperties.Add(propName, Microsoft.Office.Interop.Outlook.OlUserPropertyType.olYesNo, false, null);
            }
            if (val.HasValue)
            {
                property.Value = val.Value;
            }
            else
            {
                property.Delete();
            }
        }

        /// <summary>
        /// Integer counterpart of the setters above; the enum properties route through here, so an
        /// enum's numeric value is what gets stored.
        /// </summary>
        public static void SetUserProperty(Microsoft.Office.Interop.Outlook.AppointmentItem item, string propName, int? val)
        {
            Microsoft.Office.Interop.Outlook.UserProperty property = item.UserProperties[propName];
            if (property == null)
            {
                property = item.UserProperties.Add(propName, Microsoft.Office.Interop.Outlook.OlUserPropertyType.olInteger, false, null);
            }
            if (val.HasValue)
            {
                property.Value = val.Value;
            }
            else
            {
                property.Delete();
            }
        }

        public string additionalCallingInfo
        {
            get
            {
                return GetUserProperty(this._item, "STAdditionalCallingInfo");
            }
            set
            {
                SetUserProperty(this._item, "STAdditionalCallingInfo", value);
            }
        }

        public EnumAudioFeedback? AudioFeedback
        {
            get
            {
                // Any stored integer is cast, even one with no named member: a stored 7 gives
                // (EnumAudioFeedback)7.
                int? nullable = GetUserPropertyInt(this._item, "STAudioFeedback");
                if (nullable.HasValue)
                {
                    return new EnumAudioFeedback?((EnumAudioFeedback)nullable.Value);
                }
                return null;
            }
            set
            {
                int? nullable = null;
                // Null deletes the property; otherwise the enum is stored as its number, for
                // example PlayNames as 2.
                if (value.HasValue)
                {
                    nullable = new int?((int)value.Value);
                }
                SetUserProperty(this._item, "STAudioFeedback", nullable);
            }
        }

        /// <summary>
        /// Per-user callback number stored as text of the form name, colon, number, so a reader
        /// sees a stored number only when the name matches their own.
        /// </summary>
        public string CallbackNumber
        {
            get
            {
                string userProperty = null;
                string storedValue = GetUserProperty(this._item, "STCallbackNumber");
                if (!string.IsNullOrEmpty(storedValue))
                {
                    // The first colon splits name from number. For example, "UserA:12345" gives
                    // index 5 and prefix "UserA", and if that is the current user's name the
                    // result is "12345". An index of 0 (leading colon) or -1 (no colon) skips the
                    // stored value.
                    int index = storedValue.IndexOf(":");
                    if ((index > 0) && (storedValue.Substring(0, index) == this.m_app.Session.CurrentUser.Name))
                    {
                        userProperty = storedValue.Substring(index + 1);
                    }
                }
                // When nothing matched, or the matched number is empty, the fallback comes from
                // the current user's registry key.
                if (string.IsNullOrEmpty(userProperty))
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\EvroTro\Client\Outlook\");
                    if (key != null)
                    {
                        // The using block disposes the opened key once the value has been read.
                        using (key)
                        {
                            // The default passed is the current null or empty result, so a missing
                            // value keeps it; a value that is not a string becomes null through
                            // the as cast.
                            userProperty = key.GetValue("STCallbackNumber", userProperty) as string;
                        }
                    }
                }
                return userProperty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Overwrites the whole property, so a number stored under another user's name
                    // is replaced by this user's entry.
                    SetUserProperty(this._item, "STCallbackNumber", this.m_app.Session.CurrentUser.Name + ":" + value);
                }
                else
                {
                    // The cast selects the string overload, which deletes the property when the
                    // value is null.
                    SetUserProperty(this._item, "STCallbackNumber", (string)null);
                }
            }
        }

        public bool? CanMessageOthers
        {
            get
            {
                return GetUserPropertyBool(this._item, "STCanMessageOthers");
            }
            set
            {
                SetUserProperty(this._item, "STCanMessageOthers", value);
            }
        }

        public bool? CanSeeOthers
        {
            get
            {
                return GetUserPropertyBool(this._item, "STCanSeeOthers");
            }
            set
            {
                SetUserProperty(this._item, "STCanSeeOthers", value);
            }
        }

        public string dialInExtension
        {
            get
            {
                return GetUserProperty(this._item, "STDialInExtension");
            }
            set
            {
                SetUserProperty(this._item, "STDialInExtension", value);
            }
        }

        public int? Duration
        {
            get
            {
                return GetUserPropertyInt(this._item, "STDuration");
            }
            set
            {
                SetUserProperty(this._item, "STDuration", value);
            }
        }

        public string iosDevicesNumber
        {
            get
            {
                return GetUserProperty(this._item, "STiosDevicesNumber");
            }
            set
            {
                SetUserProperty(this._item, "STiosDevicesNumber", value);
            }
        }

        /// <summary>
        /// Backed by the STRecurrence property; it holds a stored flag only and does not read the
        /// appointment's own recurrence.
        /// </summary>
        public bool? IsRecurring
        {
            get
            {
                return GetUserPropertyBool(this._item, "STRecurrence");
            }
            set
            {
                SetUserProperty(this._item, "STRecurrence", value);
            }
        }

        public string LeaderCode
        {
            get
            {
                return GetUserProperty(this._item, "STLeaderCode");
            }
            set
            {
                SetUserProperty(this._item, "STLeaderCode", value);
            }
        }

        public string LeaderURL
        {
            get
            {
                return GetUserProperty(this._item, "STLeaderURL");
            }
            set
            {
                SetUserProperty(this._item, "STLeaderURL", value);
            }
        }

        public string LocalDialIn
        {
            get
            {
                return GetUserProperty(this._item, "STLocalDialIn");
            }
            set
            {
                SetUserProperty(this._item, "STLocalDialIn", value);
            }
        }

        public string MeetingCreator
        {
            get
            {
                // When no creator is stored, or the stored text is empty, the appointment's
                // Organizer is returned instead.
                string userProperty = GetUserProperty(this._item, "STMeetingCreator");
                if (string.IsNullOrEmpty(userProperty))
                {
                    userProperty = this._item.Organizer;
                }
                return userProperty;
            }
            set
            {
                // Setting null or empty removes the stored creator, so later reads return the
                // Organizer.
                SetUserProperty(this._item, "STMeetingCreator", value);
            }
        }

        public string MeetingId
        {
            get
            {
                return GetUserProperty(this._item, "STMeetingId");
            }
            set
            {
                SetUserProperty(this._item, "STMeetingId", value);
            }
        }

        public string MeetingPassword
        {
            get
            {
                return GetUserProperty(this._item, "STMeetingPassword");
            }
            set
            {
                SetUserProperty(this._item, "STMeetingPassword", value);
            }
        }

        public EnumMeetingType? MeetingType
        {
            get
            {
                // As with AudioFeedback, an undefined stored number still casts to an
                // EnumMeetingType value.
                int? nullable = GetUserPropertyInt(this._item, "STMeetingType");
                if (nullable.HasValue)
                {
                    return new EnumMeetingType?((EnumMeetingType)nullable.Value);
                }
                return null;
            }
            set
            {
                // Null deletes the property; otherwise the enum is stored as its number, for
                // example Panel as 2.
                int? nullable = null;
                if (value.HasValue)
                {
                    nullable = new int?((int)value.Value);
                }
                SetUserProperty(this._item, "STMeetingType", nullable);
            }
        }

        public bool? MuteOnEntry
        {
            get
            {
                return GetUserPropertyBool(this._item, "STMuteOnEntry");
            }
            set
            {
                SetUserProperty(this._item, "STMuteOnEntry", value);
            }
        }

        public bool? MustPress1
        {
            get
            {
                return GetUserPropertyBool(this._item, "STMustPress1");
            }
            set
            {
                SetUserProperty(this._item, "STMustPress1", value);
            }
        }

        public string otherDevicesNumber
        {
            get
            {
                return GetUserProperty(this._item, "STOtherDevicesNumber");
            }
            set
            {
                SetUserProperty(this._item, "STOtherDevicesNumber", value);
            }
        }

        public string ParticipantCode
        {
            get
            {
                return GetUserProperty(this._item, "STParticipantCode");
            }
            set
            {
                SetUserProperty(this._item, "STParticipantCode", value);
            }
        }

        public string ParticipantURL
        {
            get
            {
                return GetUserProperty(this._item, "STParticipantURL");
            }
            set
            {
                SetUserProperty(this._item, "STParticipantURL", value);
            }
        }

        /// <summary>
        /// Start is kept as plain text in its own user property, separate from the appointment's
        /// start time; nothing here parses or checks its format.
        /// </summary>
        public string Start
        {
            get
            {
                return GetUserProperty(this._item, "STStart");
            }
            set
            {
                SetUserProperty(this._item, "STStart", value);
            }
        }

        /// <summary>
        /// Subject is a separate stored text value, not the appointment's own subject.
        /// </summary>
        public string Subject
        {
            get
            {
                return GetUserProperty(this._item, "STSubject");
            }
            set
            {
                SetUserProperty(this._item, "STSubject", value);
            }
        }

        public string voipNumber
        {
            get
            {
                return GetUserProperty(this._item, "STVoipNumber");
            }
            set
            {
                SetUserProperty(this._item, "STVoipNumber", value);
            }
        }

        /// <summary>
        /// Attendees are kept as one text value; nothing here splits or validates it.
        /// </summary>
        public string Attendees
        {
            get
            {
                return GetUserProperty(this._item, "STAttendees");
            }
            set
            {
                SetUserProperty(this._item, "STAttendees", value);
            }
        }

        /// <summary>
        /// These numbers are what the STAudioFeedback integer holds on saved items, so changing
        /// them changes how existing items read back.
        /// </summary>
        public enum EnumAudioFeedback
        {
            PlayNames = 2,
            PlayTone = 1,
            None = 0
        }

        /// <summary>
        /// The numbers are stored in STMeetingType, so existing items read back by these values.
        /// </summary>
        public enum EnumMeetingType
        {
            Normal = 0,
            Open = 1,
            Panel = 2
        }
    }
}
