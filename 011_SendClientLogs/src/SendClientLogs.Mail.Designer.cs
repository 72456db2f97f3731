using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SendClientLogs
{
    partial class SendClientLogsMailPage
    {
        private IContainer components = null;
        private Label m_lblIntroMsg;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private ProgressBar m_progressBar;
        private Label m_labelProgress;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {           
            this.m_lblIntroMsg = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_labelProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_lblIntroMsg
            // 
            this.m_lblIntroMsg.Location = new System.Drawing.Point(202, 31);
            this.m_lblIntroMsg.Name = "m_lblIntroMsg";
            this.m_lblIntroMsg.Size = new System.Drawing.Size(257, 101);
            this.m_lblIntroMsg.TabIndex = 2;
            this.m_lblIntroMsg.Text = "introduction message";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(170, 128);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(200, 43);
            this.radioButton1.TabIndex = 100;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = Properties.LocalizableStrings.OptionManualSendLogText;
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(170, 176);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(179, 30);
            this.radioButton2.TabIndex = 101;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = Properties.LocalizableStrings.OptionMailLogsText;
            this.radioButton2.UseVisualStyleBackColor = true;    
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new System.Drawing.Point(239, 264);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(176, 23);
            this.m_progressBar.TabIndex = 102;
            this.m_progressBar.Visible = false;
            // 
            // m_labelProgress
            // 
            this.m_labelProgress.AutoSize = true;
            this.m_labelProgress.Location = new System.Drawing.Point(236, 293);
            this.m_labelProgress.Name = "m_labelProgress";
            this.m_labelProgress.Size = new System.Drawing.Size(35, 13);
            this.m_labelProgress.TabIndex = 103;
            this.m_labelProgress.Text = "label1";            
            // 
            // SendClientLogsMailPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_labelProgress);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);            
            this.Controls.Add(this.m_lblIntroMsg);
            this.Name = "SendClientLogsMailPage";
            this.Size = new System.Drawing.Size(475, 350);
            SetActive += SendClientLogsMailPage_SetActive;
            this.Controls.SetChildIndex(this.m_lblIntroMsg, 0);
            this.Controls.SetChildIndex(this.radioButton1, 0);
            this.Controls.SetChildIndex(this.radioButton2, 0);
            this.Controls.SetChildIndex(this.m_progressBar, 0);
            this.Controls.SetChildIndex(this.m_labelProgress, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
