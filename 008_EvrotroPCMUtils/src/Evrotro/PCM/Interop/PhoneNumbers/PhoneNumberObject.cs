namespace EvroTro.PCM.Interop.PhoneNumbers
{
    using System;
    using System.Threading;

    using CAS;
    using CAS.Api;
    using CAS.Api.PhoneNumbers;
    using CAS.Connection;
    using CAS.Definitions;
    using EvroTro.PCM.Utils;
    using Tapi;

    // Marshaled by reference: the parse's callback, run in the domain of a shared connection's host, fills in
    // this object rather than a copy of it.
    [Serializable]
    public class PhoneNumberObject : MarshalByRefObject
    {

        public static void InitInstance(CASClient client) => m_oClient = client;

        public static void InitInstance(CASSharedClient client) => m_oSharedClient = client;

        public static PhoneNumberObject ParsePhoneNumber(string strPhoneNumber, bool bExternOnly = false)
        {
            PhoneNumberObject tempObj = new PhoneNumberObject();
            tempObj.Execute(CASPhoneNumbers.GetParsePhoneNumberJson(strPhoneNumber, nResultFlags: 255, nOtherFlags: bExternOnly ? 1 : 0));
            if (!tempObj.SucessResult)
            {
                return null;
            }
            return tempObj;
        }

        /// <summary>
        /// The sucess result.
        /// </summary>
        public bool SucessResult { get; set; }

        private void Execute(string strCmd)
        {
            if (m_oClient == null && m_oSharedClient == null)
            {
                EvroTro.Tracing.ShoreTrace.TraceLn("Phone numner parser is not initialized");
                return;
            }

            ManualResetEvent oDone = new ManualResetEvent(false);
            if (m_oClient != null)
            {
                m_oClient.PostRequest(strCmd, new CASResponseCallback(this.ParserCallBack), oDone);
            }
            else if (m_oSharedClient != null)
            {
                m_oSharedClient.PostRequest(strCmd, new CASResponseCallback(this.ParserCallBack), oDone);
            }
            oDone.WaitOne(5000);
        }

        public void ParserCallBack(ICASResponse response, Object cntx)
        {
            ManualResetEvent done = cntx as ManualResetEvent;
            SucessResult = response.Success;
            if (SucessResult)
            {
                var newObj = JsonUtilities.ParseJsonObject(response.JsonStr);
                if (newObj != null)
                {
                    DirectorDisplayable = JsonUtilities.JString(newObj, "alt-displayable");
                    Displayable = JsonUtilities.JString(newObj, "displayable");
                    Extension = JsonUtilities.JString(newObj, "extension");
                    TACPlusCanonical = JsonUtilities.JString(newObj, "tac-plus-canonical");
                    this.Basic = JsonUtilities.JString(newObj, "basic");
                    this.Canonical = JsonUtilities.JString(newObj, "canonical");
                    this.Formatted = JsonUtilities.JString(newObj, "formatted");
                    this.FormattedSimple = JsonUtilities.JString(newObj, "formatted-simple");
                    this.Dialable = JsonUtilities.JString(newObj, "dialable");
                    this._type = (PhoneNumberType)JsonUtilities.JInt(newObj, "number-type");
                    this.isVoiceMailBox = JsonUtilities.JBool(newObj, "is-mailbox");
                }
                else
                    SucessResult = false;
            }
            done.Set();
        }

        public void Dispose()
        {

        }

        public enum PhoneNumberType
        {
            None = 0,
            External = 1,
            LongFormExtension = 2,
            ShortFormExtension = 3,
            ExternalInputTruncated = 4,
            LiteralDialable = 5,
            SpecialNumber = 6
        }
        
        /// <summary>
        /// The country code.
        /// </summary>
        public static int CountryCode { get; set; }
        /// <summary>
        /// The area code.
        /// </summary>
        public static int AreaCode { get; set; }
        /// <summary>
        /// The default trunk access code.
        /// </summary>
        public static int DefaultTrunkAccessCode { get; set; }


        /// <summary>
        /// The basic.
        /// </summary>
        public string Basic { get; set; }
        public string Dialable { get; set; }
        /// <summary>
        /// The formatted.
        /// </summary>
        public string Formatted { get; set; }
        /// <summary>
        /// The formatted simple.
        /// </summary>
        public string FormattedSimple { get; set; }
        /// <summary>
        /// The displayable.
        /// </summary>
        public string Displayable { get; set; }
        /// <summary>
        /// The director displayable.
        /// </summary>
        public string DirectorDisplayable { get; set; }
        /// <summary>
        /// The tacplus canonical.
        /// </summary>
        public string TACPlusCanonical { get; set; }
        /// <summary>
        /// The ext prefix.
        /// </summary>
        public string ExtPrefix { get; set; }
        /// <summary>
        /// The extension.
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// The canonical.
        /// </summary>
        public string Canonical { get; set; }
        /// <summary>
        /// The canonical or extension.
        /// </summary>
        public string CanonicalOrExtension { get { return (string.IsNullOrEmpty(Extension)) ? Canonical : Extension; } }
        /// <summary>
        /// Gets a value indicating whether is literal dialable.
        /// </summary>
        public bool IsLiteralDialable { get { return _type == PhoneNumberType.LiteralDialable; } }
        /// <summary>
        /// Gets a value indicating whether is extension short form.
        /// </summary>
        public bool IsExtensionShortForm { get { return _type == PhoneNumberType.ShortFormExtension; } }
        /// <summary>
        /// Gets a value indicating whether is extension long form.
        /// </summary>
        public bool IsExtensionLongForm { get { return _type == PhoneNumberType.LongFormExtension; } }

        /// <summary>
        /// Gets a value indicating whether is system extension.
        /// </summary>
        public bool IsSystemExtension { get { return false; } }
        /// <summary>
        /// Gets a value indicating whether is extension.
        /// </summary>
        public bool IsExtension { get { return !string.IsNullOrEmpty(Extension); } }
        /// <summary>
        /// Gets or sets a value indicating whether is voice mail box.
        /// </summary>
        public bool isVoiceMailBox { get; set; }
        /// <summary>
        /// The is canonical.
        /// </summary>
        public bool IsCanonical { get { return !string.IsNullOrEmpty(Canonical); } }

        /// <summary>
        /// The get property.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string GetProperty(string propertyName, string strRaw)
        {
            PhoneNumberObject parser = ParsePhoneNumber(strRaw);
            return parser != null ? parser.GetType().GetProperty(propertyName).GetValue(parser, null).ToString() : null;
        }

        /// <summary>
        /// The as extension.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsExtension(string strRaw) => GetProperty("Extension", strRaw);

        /// <summary>
        /// The as canonical.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsCanonical(string strRaw) => GetProperty("Canonical", strRaw);

        /// <summary>
        /// The as canonical or extension.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsCanonicalOrExtension(string strRaw) => GetProperty("CanonicalOrExtension", strRaw);

        /// <summary>
        /// The as basic.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsBasic(string strRaw) => GetProperty("Basic", strRaw);

        /// <summary>
        /// The as dialable.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsDialable(string strRaw) => GetProperty("Dialable", strRaw);

        /// <summary>
        /// The as displayable.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsDisplayable(string strRaw) => GetProperty("Displayable", strRaw);

        /// <summary>
        /// The as formatted.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsFormatted(string strRaw) => GetProperty("Formatted", strRaw);

        /// <summary>
        /// The as formatted simple.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsFormattedSimple(string strRaw) => GetProperty("FormattedSimple", strRaw);

        /// <summary>
        /// The as director displayable.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsDirectorDisplayable(string strRaw) => GetProperty("DirectorDisplayable", strRaw);

        /// <summary>
        /// The as tacplus canonical.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string AsTACPlusCanonical(string strRaw) => GetProperty("TACPlusCanonical", strRaw);

        /// <summary>
        /// The is extension phone number.
        /// </summary>
        /// <param name="strRaw">
        /// The str raw.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsExtensionPhoneNumber(string strRaw)
        {
            PhoneNumberObject parser = ParsePhoneNumber(strRaw);
            return parser != null && parser.IsExtension;
        }

        /// <summary>
        /// The are same phone number.
        /// </summary>
        /// <param name="str1">
        /// The str 1.
        /// </param>
        /// <param name="str2">
        /// The str 2.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool AreSamePhoneNumber(string str1, string str2)
        {
            PhoneNumberObject parser1 = ParsePhoneNumber(str1);
            PhoneNumberObject parser2 = ParsePhoneNumber(str2);

            if (parser1 != null
                && parser2 != null
                && parser1.Canonical == parser2.Canonical)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The strip all punctuation.
        /// </summary>
        /// <param name="str">The str.</param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string StripAllPunctuation(string str)
        {
            return str;
        }

        //----------------------------------------------------------------------
        private static CASClient m_oClient;
        private static CASSharedClient m_oSharedClient;

        private PhoneNumberType _type;
    }
}
