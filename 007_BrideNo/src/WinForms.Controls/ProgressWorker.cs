namespace WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// A progress bar with a background worker behind it. DoWork runs on a worker thread;
    /// ReportProgress may be called from any thread and raises ProgressChanged on the UI thread,
    /// as RunCompleted is raised there too.
    /// </summary>
    public class ProgressWorker : UserControl
    {
        private readonly ProgressBar progressBar;
        private readonly BackgroundWorker worker;
        private bool starting;

        public ProgressWorker()
        {
            this.progressBar = new ProgressBar();
            this.progressBar.Dock = DockStyle.Fill;
            this.Controls.Add(this.progressBar);
            this.worker = new BackgroundWorker();
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += (sender, e) => this.DoWork?.Invoke(this, e);
            this.worker.RunWorkerCompleted += (sender, e) => this.OnUIThread(() => this.RunCompleted?.Invoke(this, e));
        }

        public event DoWorkEventHandler DoWork;

        public event ProgressChangedEventHandler ProgressChanged;

        public event RunWorkerCompletedEventHandler RunCompleted;

        public bool IsBusy => this.starting || this.worker.IsBusy;

        /// <summary>
        /// The worker starts from the message loop, so what the caller does after RunAsync on the
        /// UI thread (such as the rest of the window's Load) is done before DoWork runs.
        /// </summary>
        public void RunAsync()
        {
            if (!this.IsHandleCreated)
            {
                this.worker.RunWorkerAsync();
                return;
            }
            this.starting = true;
            this.BeginInvoke((Action)(() =>
            {
                this.starting = false;
                this.worker.RunWorkerAsync();
            }));
        }

        public void CancelAsync() => this.worker.CancelAsync();

        public void Reset() => this.OnUIThread(() => this.progressBar.Value = 0);

        public void ReportProgress(int percentProgress, object userState)
        {
            this.OnUIThread(() =>
            {
                this.progressBar.Value = Math.Max(this.progressBar.Minimum, Math.Min(this.progressBar.Maximum, percentProgress));
                this.ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percentProgress, userState));
            });
        }

        /// <summary>
        /// Calls from other threads are queued to the UI thread in the order they arrive.
        /// </summary>
        private void OnUIThread(Action action)
        {
            if (this.InvokeRequired)
                this.BeginInvoke(action);
            else
                action();
        }
    }
}
