/*
 * Lets the user pick a day range on a month calendar and, when Next is pressed, turns it into a
 * space-separated list of yyMMdd day codes. The constructor sets the thread culture from the
 * CLIENTLANGUAGE process variable, then builds the controls and hooks the Next handler. The result
 * is kept in static fields so later pages can read it through Dates and SelectedDates without a
 * reference to this page, and both stay empty or null until Next has run.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.SystemCenter.Zeus.CustomUI.Wizards;
using SendClientLogs.Properties;

namespace SendClientLogs
{
    public class SendClientLogsDatePage : SetupWizardPage
    {
        #region Class variables

        /// <summary>
        /// These fields are shared by all instances and are overwritten on every Next press, so a
        /// later page sees only the most recent selection.
        /// </summary>
        public static string m_sDates = string.Empty;
        public static SelectionRange m_selectedDates = null;
        private System.ComponentModel.IContainer components;
        Label m_lblIntroMsg;
        MonthCalendar dateNavigator;

        #endregion

        #region Constructors

        const string DefaultLanguage = "en";

        public SendClientLogsDatePage()
        {
			// An unset or empty variable falls back to English, while a name CultureInfo does not
			// recognise makes its constructor throw, so the page cannot be created.
			var envCulture = Environment.GetEnvironmentVariable("CLIENTLANGUAGE", EnvironmentVariableTarget.Process);
			var cultureName = !string.IsNullOrEmpty(envCulture) ? envCulture : DefaultLanguage;
			System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);

			InitializeComponent();
            WizardNext += new WizardEventHandler(SendClientLogsDatePage_WizardNext);
            LocalizeDialogText();
        }

        #endregion

        #region Call back functions

        private void LocalizeDialogText()
        {
        }
        private void SendClientLogsDatePage_WizardNext(object sender, WizardEventArgs e)
        {
            // Clear Previous Dates
            m_sDates = string.Empty;
            m_selectedDates = null;
            
            //Store the Dates
            SelectionRange sr = dateNavigator.SelectionRange;

            //Get time span string to collect logs
            string dates = FormatDatesCollection(sr);

            //check if valid selections
            if (dates.Length > 0)
            {
                // The text and the range are stored together, so Dates and SelectedDates always
                // describe the same selection, and an empty string leaves both cleared.
                m_sDates = dates;
                m_selectedDates = sr;
            }
        }

        public static string FormatDatesCollection(SelectionRange selectedDates)
        {
            StringBuilder sDates = new StringBuilder();

            // Steps one day at a time from Start to End inclusive, and each day adds six digits
            // and a space, so a three-day range gives 21 characters ending in a space. If Start is
            // after End, the loop never runs and the result is empty.
            for (DateTime dt = selectedDates.Start; dt <= selectedDates.End; dt = dt.AddDays(1))
            {
                sDates.Append(dt.ToString("yyMMdd"));
                sDates.Append(" ");
            }

            return sDates.ToString();
        }
        public static string Dates
        {
            get
            { 
                return m_sDates;
            }
        }

        public static SelectionRange SelectedDates
        {
            get 
            {
                return m_selectedDates;
            }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Caption = LocalizableStrings.CaptionSelectDates;
            this.SetCustomPrompt(LocalizableStrings.CaptionClickNext);
            m_lblIntroMsg.Text = LocalizableStrings.DatesText;
        }

        private void SendClientLogsDatePage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SetWizardButtons(WizardButtons.Back |
                WizardButtons.Next);
        }

        #region Implimentation

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_lblIntroMsg = new System.Windows.Forms.Label();
            this.dateNavigator = new System.Windows.Forms.MonthCalendar();
            this.SuspendLayout();
            // 
            // m_lblIntroMsg
            // 
            this.m_lblIntroMsg.Location = new System.Drawing.Point(202, 75);
            this.m_lblIntroMsg.Name = "m_lblIntroMsg";
            this.m_lblIntroMsg.Size = new System.Drawing.Size(257, 57);
            this.m_lblIntroMsg.TabIndex = 2;
            this.m_lblIntroMsg.Text = "introduction message";
            // 
            // dateNavigator
            // 
            this.dateNavigator.Location = new System.Drawing.Point(202, 144);
            this.dateNavigator.Name = "dateNavigator";
            this.dateNavigator.ShowWeekNumbers = false;
            this.dateNavigator.Size = new System.Drawing.Size(179, 165);
            this.dateNavigator.TabIndex = 0;
            // 
            // SendClientLogsDatePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.dateNavigator);
            this.Controls.Add(this.m_lblIntroMsg);
            this.Name = "SendClientLogsDatePage";
            this.Size = new System.Drawing.Size(475, 350);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.SendClientLogsDatePage_SetActive);
            this.Controls.SetChildIndex(this.m_lblIntroMsg, 0);
            this.Controls.SetChildIndex(this.dateNavigator, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
