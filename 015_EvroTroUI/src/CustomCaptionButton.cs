/*
 * Models one title-bar button as a type plus a visual state and maps the type to the Win32
 * hit-test code returned for WM_NCHITTEST. Both fields are independent and set only by callers;
 * HitTest is recomputed from the type on every read, so changing CaptionButton changes it at once,
 * while State never affects it.
 */
using System.Windows.Forms;

namespace EvroTro.UI
{
    /// <summary>
    /// Class to represent a caption button 
    /// </summary>
    public class CustomCaptionButton
    {
        /// <summary>
        /// Used to indicate button is disabled
        /// </summary>
        public enum CustomCaptionButtonState
        {
            /// <summary>
            /// Button is disabled
            /// </summary>
            Disabled,

            /// <summary>
            /// Button is normal
            /// </summary>
            Normal,

            /// <summary>
            /// Button is pressed
            /// </summary>
            Pressed,

            /// <summary>
            /// Button is hot
            /// </summary>
            Hot
        }

        /// <summary>
        /// Specifies the caption button
        /// </summary>
        public enum CustomCaptionButtonType
        {
            /// <summary>
            /// Close button
            /// </summary>
            Close,

            /// <summary>
            /// Help button
            /// </summary>
            Help,

            /// <summary>
            /// Maximize button
            /// </summary>
            Maximize,

            /// <summary>
            /// Minimize button
            /// </summary>
            Minimize,

            /// <summary>
            /// Restore button
            /// </summary>
            Restore
        }

        private CustomCaptionButtonType m_eCaptionButton;
        /// <summary>
        /// Every button starts as Normal; nothing here updates the state from mouse input, so
        /// callers must set State.
        /// </summary>
        private CustomCaptionButtonState m_eState = CustomCaptionButtonState.Normal;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eButton">Button for which to create an object</param>
        public CustomCaptionButton(CustomCaptionButtonType eButton)
        {
            // The type can be changed later through CaptionButton; State stays Normal.
            m_eCaptionButton = eButton;
        }

        /// <summary>
        /// Caption button type
        /// </summary>
        public CustomCaptionButtonType CaptionButton
        {
            get { return m_eCaptionButton; }
            set { m_eCaptionButton = value; }
        }

        /// <summary>
        /// Caption button state
        /// </summary>
        public CustomCaptionButtonState State
        {
            get { return m_eState; }
            set { m_eState = value; }
        }

        /// <summary>
        /// Caption button hit test
        /// </summary>
        public Win32.HitTestCodes HitTest
        {
            get
            {
                // Maximize and Restore both map to HTMAXBUTTON, so a caller handling that code
                // reads CaptionButton to know which one is shown.
                switch (m_eCaptionButton)
                {
                    case CustomCaptionButtonType.Close :
                        return Win32.HitTestCodes.HTCLOSE;
                    case CustomCaptionButtonType.Help:
                        return Win32.HitTestCodes.HTHELP;
                    case CustomCaptionButtonType.Maximize :
                    case CustomCaptionButtonType.Restore :
                        return Win32.HitTestCodes.HTMAXBUTTON;
                    case CustomCaptionButtonType.Minimize:
                        return Win32.HitTestCodes.HTMINBUTTON;
                }
                // Reached only for a value outside the named members, such as an integer cast to
                // the enum, which is then treated as plain caption area.
                return Win32.HitTestCodes.HTCAPTION;
            }
        }
    }
}
