/*
 * Turns server return codes and HTTP responses into exceptions with localized messages. VerifyCode
 * returns normally for success codes and otherwise throws, using subclasses for not-logged-in,
 * access-code and meeting-not-found cases so callers can catch them separately; VerifyResponse
 * rejects a missing, non-OK or empty response.
 */
using System;
using System.Net;

using UCBUtils.Properties;

namespace EvroTro.PCM.UCBUtils
{
	public class UCBException : System.Exception
	{
		public static void VerifyCode(int nCode)
		{
			// Negative values are errors; positive are UCB codes.
			// See documentation for list of meanings.
			switch (nCode) {
			case -100: throw new UCBNotLoggedInException (LocalizableStrings.ErrorNotLoggedIn);
			// -106 is grouped with -101 and returns without throwing.
			case -101:
			case -106: break; // Success.
			case -102: throw new UCBException (LocalizableStrings.ErrorAuthenticationFailed);
			case -103:
			case -104:
			case -105:
			// Four codes collapse into one exception type, so callers cannot tell them apart by
			// type.
			case -107: throw new UCBMeetingNotFoundException (LocalizableStrings.ErrorMeetingNotFound);
			case -112:
			case -113: throw new UCBException (LocalizableStrings.ErrorServerNotAvailable);
			// Not a UCBException, so a catch on UCBException will miss it.
			case -114: throw new ArgumentException (LocalizableStrings.ErrorInvalidMeetingType);
			case -115: throw new UCBException (LocalizableStrings.ErrorRESTFailed);
			case -116: throw new UCBAccessCodeException (LocalizableStrings.ErrorAccessCodeUnavailable);
			case -117: throw new UCBException (LocalizableStrings.ErrorMeetingPast);
			case -118: throw new UCBAccessCodeException (LocalizableStrings.ErrorCannotUpdateAccessCode);
			case -119: throw new UCBException (LocalizableStrings.ErrorTooManyMeetings);
			case -120: throw new UCBException (LocalizableStrings.ErrorLiveMeetingNoExceededHost);
			default:
				// Unlisted codes from zero up pass, e.g. 101; unlisted negatives such as -108
				// throw the generic unknown error.
				if (nCode >= 0) {
					break; // Positive return codes are successful.
				} else {
					throw new UCBException (LocalizableStrings.ErrorUnknown);
				}
			}
		}
		
		// Check the mixi response code.
		public static void VerifyResponse(HttpWebResponse response)
		{
			if (response == null) throw new UCBException (LocalizableStrings.ErrorServerNotAvailable);
			if (response.StatusCode != HttpStatusCode.OK)
			{
				throw new UCBException (String.Format (LocalizableStrings.ErrorBadResponse, response.StatusDescription));
			}
			
			// Response length must be > 0 (we need JSON data)
			if (response.ContentLength == 0)
			{
				// Only a stated length of zero fails; an unknown length (ContentLength -1) passes.
				throw new UCBException(LocalizableStrings.ErrorServerNotAvailable);
			}
		}
		
		public UCBException (string message) : base(message) {}
	}


	public class UCBNotLoggedInException : UCBException
	{
		public UCBNotLoggedInException (string message) : base (message) { }
	}

	public class UCBAccessCodeException : UCBException
	{
		public UCBAccessCodeException (string message) : base (message) { }
	}

	public class UCBMeetingNotFoundException : UCBException
	{
		public UCBMeetingNotFoundException (string message) : base (message) { }
	}
}
