/*
 * Stand-in for DevExpress.XtraEditors.ProgressBarControl and its RepositoryItemProgressBar
 * (DevExpress is not served): a plain progress bar whose Properties hold its range and step, and
 * whose Position is its value, kept within the range.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ProgressBarControl : ProgressBar
    {
        private readonly RepositoryItemProgressBar m_properties;

        public ProgressBarControl()
        {
            m_properties = new RepositoryItemProgressBar(this);
        }

        public RepositoryItemProgressBar Properties { get { return m_properties; } }

        public int Position
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemProgressBar : ISupportInitialize
    {
        private readonly ProgressBar m_owner;

        internal RepositoryItemProgressBar(ProgressBar owner)
        {
            m_owner = owner;
        }

        public int Minimum { get { return m_owner.Minimum; } set { m_owner.Minimum = value; } }
        public int Maximum { get { return m_owner.Maximum; } set { m_owner.Maximum = value; } }
        public int Step { get { return m_owner.Step; } set { m_owner.Step = value; } }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
