/*
 * Builds a fixed-size About dialog in code. One label shows the application title, the assembly
 * version and the file version, with an OK button below it. The dialog appears where the caller
 * puts FormLocation.
 */
namespace ZalriFen
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the program's name and versions at FormLocation.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Assembly assembly = typeof(AboutBox).Assembly;
            // Null when the assembly has no file version attribute; the line then ends after "File
            // version ".
            AssemblyFileVersionAttribute fileVersion = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = global::BrideNo.Program.ApplicationTitle + Environment.NewLine + "Version " + assembly.GetName().Version + Environment.NewLine + "File version " + fileVersion?.Version;
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Dock = DockStyle.Bottom;
            // With ShowDialog, clicking the button closes the dialog and returns OK; AcceptButton
            // lets Enter do the same.
            okButton.DialogResult = DialogResult.OK;
            // The label is added first, so it is docked last and fills only the space the bottom
            // button leaves.
            this.Controls.Add(label);
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            // Manual positioning is what makes a FormLocation set before showing take effect.
            this.StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(360, 140);
            this.Text = "About";
        }

        /// <summary>
        /// A plain alias of Location, to be set before the dialog is shown.
        /// </summary>
        public Point FormLocation
        {
            get => this.Location;
            set => this.Location = value;
        }
    }
}
