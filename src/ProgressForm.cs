using System;
using System.Drawing;
using System.Windows.Forms;

namespace CloudDictionaries
{
    /// <summary>
    /// Shows the progress of obtaining, uploading and downloading dictionaries.
    /// </summary>
    public class ProgressForm : Form
    {
        private ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee };

        public ProgressForm()
        {
            ClientSize = new Size(320, 24);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(progressBar);
        }

        public void SetStyleMarquee()
        {
            progressBar.Style = ProgressBarStyle.Marquee;
        }

        public void SetStyleContinuous()
        {
            progressBar.Style = ProgressBarStyle.Continuous;
        }

        public void RefreshText()
        {
            Refresh();
        }

        /// <summary>
        /// Called from the transfer threads: the bar is changed on the form's own thread.
        /// </summary>
        public void SetProgress(int percent)
        {
            BeginInvoke(new Action(() => progressBar.Value = Math.Min(percent, progressBar.Maximum)));
        }
    }
}
