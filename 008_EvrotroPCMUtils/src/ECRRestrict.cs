/*
 * Holds the validation result codes and the fixed limits used by the call-routing rule and its
 * criteria when they check themselves.
 */
namespace EvroTro.PCM.Utils
{
	public class ECRRestrict
	{
		public enum ValidationCode
		{
			Success = 0,
			Error,
			InvalidPhoneNumber,
			NumericValuesOnly,
			ForwardToVMNotSupported,
			ForwardToFindMeNotSupported,
			FowardToExternalNotSupported,
			ForwardToNumberNotSupported
		}

		public static int MaxRuleCount { get { return 10; } }
		public static int MaxRuleNameLength { get { return 50; } }
		public static int MaxCallerIDNumberCount { get { return 10; } }
		/// <summary>
		/// EnhancedCallRoutingRule.IsValid rejects a rule name that contains any of these
		/// characters. In the verbatim string, "" is a single quote mark.
		/// </summary>
		public static string IllegalRuleNameChars { get { return @"`~!@#$%^&*()_+=|\}{[]:;""'<>,.?/"; } }
	}
}
