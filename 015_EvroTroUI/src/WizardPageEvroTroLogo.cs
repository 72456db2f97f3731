/*
 * A wizard page with a sidebar picture, a bold caption and a bottom label prompting the user how
 * to go on. Derived pages pick the prompt through protected setters, which record its kind and
 * refresh the label. Loading applies the recorded kind again, so a prompt chosen before the page
 * loads still shows. NextText writes the label directly without changing the recorded kind, so the
 * next refresh or load replaces that text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace EvroTro.UI
{
    public class WizardPageEvroTroLogo : EvroTro.UI.WizardPage
    {
        #region Private enum
        protected enum NextPrompt
        {
            NextToBegin,
            Next,
            Finish,
            Custom
        }
        #endregion
        #region Private members variables
        /// <summary>
        /// Starts as Next, so a page that never calls a setter shows the plain continue prompt once
        /// loaded.
        /// </summary>
        private NextPrompt m_eNextStep = NextPrompt.Next;
        private string m_strCustomPrompt;        
        private IContainer components;
        private PictureBox m_wndPixBoxEvroTro;
        private LabelControl m_wndLabelCaption;
        private LabelControl m_wndLabelClickNext;
        #endregion
        #region Constructor
        public WizardPageEvroTroLogo()
        {
            InitializeComponent();
        }
        #endregion
        #region Private methods
        protected void SetNextToBeginPrompt()
        {
            m_eNextStep = NextPrompt.NextToBegin;
            UpdateLabel();
        }

        protected void SetFinishPrompt()
        {
            m_eNextStep = NextPrompt.Finish;
            UpdateLabel();
        }

        protected void SetCustomPrompt( string s )
        {
            m_eNextStep = NextPrompt.Custom;
            m_strCustomPrompt = s;
            UpdateLabel();
        }

        /// <summary>
        /// Custom reaches the default branch and shows m_strCustomPrompt, which stays null until
        /// SetCustomPrompt is called.
        /// </summary>
        private void UpdateLabel()
        {
            switch( m_eNextStep )
            {
                case NextPrompt.Finish:
                    m_wndLabelClickNext.Text = Properties.LocalizableStrings.LabelFinish;
                    break;
                case NextPrompt.Next:
                    m_wndLabelClickNext.Text = Properties.LocalizableStrings.LabelClickNext;
                    break;
                case NextPrompt.NextToBegin:
                    m_wndLabelClickNext.Text = Properties.LocalizableStrings.LabelClickNextBegin;
                    break;
                default:
                    m_wndLabelClickNext.Text = m_strCustomPrompt;
                    break;
            }
        }

        /// <summary>
        /// Changes only visibility; the text and recorded kind stay, so showing the label again
        /// brings back the same prompt.
        /// </summary>
        protected void ShowPrompt( bool b )
        {
            m_wndLabelClickNext.Visible = b;
        }
        #endregion
        #region Public and Protected methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Replaces the designer's placeholder text with the prompt for the recorded kind.
            UpdateLabel();
        }

        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit dispose, not from the finalizer
            // path.
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }
        #endregion
        #region Public properties
        public string Caption { get { return m_wndLabelCaption.Text; } set { m_wndLabelCaption.Text = value; } }
        public string NextText { set { m_wndLabelClickNext.Text = value; } }
        #endregion
        #region Designer
        private void InitializeComponent()
        {
            m_wndPixBoxEvroTro = new PictureBox();
            m_wndLabelCaption = new LabelControl();
            m_wndLabelClickNext = new LabelControl();
            ( (ISupportInitialize)m_wndPixBoxEvroTro ).BeginInit();
            SuspendLayout();

            m_wndPixBoxEvroTro.Image = Properties.Resources.wizard_sidebar;
            m_wndPixBoxEvroTro.Location = new Point( 0, 0 );
            m_wndPixBoxEvroTro.Name = "m_wndPixBoxEvroTro";
            m_wndPixBoxEvroTro.Size = new Size( 190, 350 );
            m_wndPixBoxEvroTro.SizeMode = PictureBoxSizeMode.AutoSize;
            m_wndPixBoxEvroTro.TabIndex = 0;
            m_wndPixBoxEvroTro.TabStop = false;

            m_wndLabelCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_wndLabelCaption.Appearance.Font = new Font( "Tahoma", 8.25f, FontStyle.Bold );
            m_wndLabelCaption.Appearance.Options.UseFont = true;
            m_wndLabelCaption.AutoSizeMode = LabelAutoSizeMode.Vertical;
            m_wndLabelCaption.Location = new Point( 196, 3 );
            m_wndLabelCaption.Name = "m_wndLabelCaption";
            m_wndLabelCaption.Size = new Size( 285, 13 );
            m_wndLabelCaption.TabIndex = 1;
            m_wndLabelCaption.Text = "Caption";

            m_wndLabelClickNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_wndLabelClickNext.Appearance.Options.UseTextOptions = true;
            m_wndLabelClickNext.Appearance.TextOptions.VAlignment = VertAlignment.Bottom;
            m_wndLabelClickNext.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
            m_wndLabelClickNext.AutoSizeMode = LabelAutoSizeMode.None;
            m_wndLabelClickNext.Location = new Point( 196, 309 );
            m_wndLabelClickNext.Name = "m_wndLabelClickNext";
            m_wndLabelClickNext.Size = new Size( 282, 35 );
            m_wndLabelClickNext.TabIndex = 99;
            m_wndLabelClickNext.Text = "Click \"Next\" to continue.";

            AutoScaleDimensions = new SizeF( 6f, 13f );
            Controls.Add( m_wndLabelClickNext );
            Controls.Add( m_wndLabelCaption );
            Controls.Add( m_wndPixBoxEvroTro );
            Name = "WizardPageEvroTroLogo";
            Size = new Size( 481, 350 );
            ( (ISupportInitialize)m_wndPixBoxEvroTro ).EndInit();
            ResumeLayout( false );
            PerformLayout();
        }
        #endregion
    }
}
