// Replacement for the BetterFolderBrowser folder dialog, which no registry here serves: only the
// members that DatabaseCreator calls, handing on to WinForms' FolderBrowserDialog.
using System.Windows.Forms;

namespace WK.Libraries.BetterFolderBrowserNS
{
    public class BetterFolderBrowser
    {
        public string SelectedFolder { get; private set; }

        public DialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                var result = dialog.ShowDialog();
                SelectedFolder = dialog.SelectedPath;
                return result;
            }
        }
    }
}
