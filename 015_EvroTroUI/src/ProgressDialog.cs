/*
 * Shows a progress bar in a small dialog. The range is set by the three-argument constructor or by
 * InitProgressBar, StepCompleted advances it one step, and callers poll Finished to learn when the
 * position has reached the maximum. DecrementMaximum shrinks the range when fewer steps remain,
 * and the Close button ends the dialog.
 */
using System;
using System.Windows.Forms;


namespace EvroTro.UI
{
    public partial class ProgressDialog :DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Leaves the progress bar's range and step as the designer set them, so InitProgressBar
        /// must set them later.
        /// </summary>
        public ProgressDialog(string strTitle)
        {
            InitializeComponent();
            Text = strTitle;
        }

        public ProgressDialog(string strTitle, int minimum, int maximum)
        {
            InitializeComponent();
            Text = strTitle;
            m_progressBarControl.Properties.Minimum = minimum;
            m_progressBarControl.Properties.Maximum = maximum;
            m_progressBarControl.Properties.Step = 1;
            m_progressBarControl.Position = minimum;
        }

        public DevExpress.XtraEditors.ProgressBarControl ProgressBarControl
        {
            get { return m_progressBarControl; }
            
        }
        public void InitProgressBar(int minimum, int maximum)
        {
            m_progressBarControl.Properties.Minimum = minimum;
            m_progressBarControl.Properties.Maximum = maximum;
            m_progressBarControl.Properties.Step = 1;
            m_progressBarControl.Position = minimum;
        }

        void m_cancelButton_Click(object sender, EventArgs e)
        {
            // A ShowDialog caller receives OK from this button.
            DialogResult = DialogResult.OK;
            this.Close ();
        }

        public void StepCompleted ()
        {
            Tracing.ShoreTrace.TraceLn (Tracing.ShoreTrace.Flags.Verbose, "[ProgressDialog]StepCompleted");
            m_progressBarControl.PerformStep ();
            m_progressBarControl.Update();
        }

        public bool Finished
        {
            get
            {
                // Only exact equality counts: with range 0 to 3, three StepCompleted calls give
                // position 3 and true.
                if (m_progressBarControl.Position == m_progressBarControl.Properties.Maximum)
                {
                    return true;
                }
                return false;
            }
        }

        public void DecrementMaximum(int Delta)
        {
            // Lowers Maximum only if it stays at or above Minimum: range 0 to 10 with Delta 4
            // gives Maximum 6, while Delta 11 leaves it at 10.
            if (m_progressBarControl.Properties.Maximum >= m_progressBarControl.Properties.Minimum + Delta)
            {
                m_progressBarControl.Properties.Maximum -= Delta;
            }
        }
    }
}
