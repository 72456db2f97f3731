/*
 * Shows a dialog asking the user whether to upgrade. The constructor stores whether the upgrade is
 * optional or required. When the form loads, its handler replaces the designer's placeholder texts
 * with localized strings, so the cancel button reads as skip or exit. The caller learns the choice
 * from ShowDialog: the designer sets the upgrade button to return Yes and the other button to
 * return Cancel.
 */
using System;
using System.Windows.Forms;
using ScreenshotCaptureWithMouse;

namespace ScreenshotCaptureWithMouse.Forms
{
    public partial class UpgradeDialogBox : Form
    {
        #region Options
        /// <summary>
        /// Chooses the wording of the dialog; the buttons and their results stay the same in both
        /// cases.
        /// </summary>
        public enum Option
        {
            Optional,
            Required
        }
        private Option _option;
        #endregion

        #region Constructor
        /// <summary>
        /// The option is only stored here and applied on Load, because the controls get their final
        /// text after InitializeComponent has run.
        /// </summary>
        public UpgradeDialogBox(UpgradeDialogBox.Option e)
        {
            InitializeComponent();
            _option = e;
        }
        #endregion

        #region Event Handlers
        private void UpgradeDialogBox_Load(object sender, EventArgs e)
        {
            this.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.PresenterUpdate;
            // Any value outside the two cases leaves the designer's placeholder texts on the
            // buttons and label, though the title is already replaced.
            switch (_option)
            {
                case Option.Optional:
                    _btnCancel.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.ButtonSkip;
                    _btnUpgrade.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.ButtonUpgrade;
                    _labMessage.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UpdateOptionalMessage;
                    break;
                case Option.Required:
                    _btnCancel.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.ButtonExit;
                    _btnUpgrade.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.ButtonUpgrade;
                    _labMessage.Text = global::ScreenshotCaptureWithMouse.Properties.LocalizableStrings.UpdateRequiredMessage;
                    break;
            }
        }
        #endregion
    }
}
