/*
 * Parses a server response string into an error state. A response containing "ERROR&" is marked as
 * an error. Its remaining "&"-separated name=value pairs are collected, and the "code" value is
 * mapped to a localized message. The close-presenter text is appended, and the result is stored as
 * an exception for the caller to use. Empty or non-error responses leave IsError false and
 * exception null. Malformed pairs fall back to a generic unknown-error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScreenshotCaptureWithMouse.utils;

namespace ScreenshotCaptureWithMouse.UCB
{
    class UCBFrameResponseException:Exception
    {
        public UCBFrameResponseException(string message)
            : base(message)
        {

        }
    }
    class UCBFrameResponse
    {
        public bool IsError = false;
        public int errorCode;
        public UCBFrameResponseException exception = null;

        /// <summary>
        /// Example: "ERROR&amp;code=800&amp;from_name=host" becomes "code=800&amp;from_name=host".
        /// That gives the pairs code→800 and from_name→host, and the message "host " plus
        /// StartSharing, followed by ", " and ClosePresenter.
        /// </summary>
        public UCBFrameResponse(string response)
        {
            try
            {
                 if (String.IsNullOrEmpty(response)) return;

                // The check matches "ERROR&" anywhere in the text, and Replace removes every
                // occurrence. Any text before the marker ends up in the first pair.
                if (!response.Contains("ERROR&")) return;
                IsError = true;
                String errorMessage = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UnKnown;
                string[] err = response.Replace("ERROR&", "").Split('&');
                Dictionary<string, string> dicNV = new Dictionary<string, string>();
                foreach (string s in err)
                {
                    string[] list = s.Split('=');
                    // A pair without '=' throws IndexOutOfRangeException, and a repeated name
                    // makes Add throw. Anything after a second '=' is dropped, so "a=b=c" stores
                    // "b". Each of these failures goes to the catch.
                    dicNV.Add(list[0], list[1]);
                }
                errorMessage = GetErrorMessageString(dicNV);
                errorMessage = errorMessage + ", " + ScreenshotCaptureWithMouse.Properties.LocalizableStrings.ClosePresenter;
                exception = new UCBFrameResponseException(errorMessage);
            }
            catch
            {
                // IsError is already true once the marker was found, so any failure after that
                // point gets the generic unknown message instead of a null exception.
                if (IsError && exception == null)
                    exception = new UCBFrameResponseException(ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UnKnown + ", " + ScreenshotCaptureWithMouse.Properties.LocalizableStrings.ClosePresenter);
            }
        }

        /// <summary>
        /// A missing "code" key throws KeyNotFoundException, which the constructor catches. An
        /// unlisted code is returned as its raw text. Code 800 uses the sender's name when
        /// from_name is present.
        /// </summary>
        private string GetErrorMessageString(Dictionary<string,string> dicNV)
        {
            string strCode = dicNV["code"];
            String strErr = "";
            switch (strCode)
            {
                case "100":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage100;
                        break;
                    }
                case "200":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage200;
                        break;
                    }
                case "300":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage300;
                        break;
                    }
                case "400":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage400;
                        break;
                    }
                case "500":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage500;
                        break;
                    }
                case "600":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage600;
                        break;
                    }
                case "700":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage700;
                        break;
                    }
                case "800":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage800;
                        if (dicNV.ContainsKey("from_name"))
                            strErr = dicNV["from_name"] + " " + ScreenshotCaptureWithMouse.Properties.LocalizableStrings.StartSharing;
                        break;
                    }
                case "900":
                    {
                        strErr = ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UCBErrorMessage900;
                        break;
                    }
                default:
                    {
                        strErr = strCode;
                        break;
                    }
            }
            return strErr;
        }     
          
    }
}
