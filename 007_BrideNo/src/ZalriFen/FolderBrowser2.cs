namespace ZalriFen
{
    using System.Windows.Forms;

    /// <summary>
    /// Folder picker. The framework's FolderBrowserDialog does the work; it starts at
    /// DirectoryPath and leaves the choice there.
    /// </summary>
    public class FolderBrowser2
    {
        /// <summary>
        /// Options of the shell's file dialog; only folder picking is offered here.
        /// </summary>
        public enum FOS : uint
        {
            FOS_PICKFOLDERS = 0x20
        }

        public string DirectoryPath { get; set; }

        /// <summary>
        /// The dialog only offers file-system folders, so forceFileSystem changes nothing here.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, FOS options, bool forceFileSystem)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = this.DirectoryPath;
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                    this.DirectoryPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
