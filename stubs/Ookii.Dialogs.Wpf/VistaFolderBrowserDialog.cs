// Stand-in for the Ookii.Dialogs.Wpf folder dialog, which the package registry here does not serve.
// Only the members that MainWindow calls; it hands on to WPF's own OpenFolderDialog, so the user
// really picks the folders.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        private readonly OpenFolderDialog dialog = new();

        public bool Multiselect
        {
            get { return dialog.Multiselect; }
            set { dialog.Multiselect = value; }
        }

        public string[] SelectedPaths
        {
            get { return dialog.FolderNames; }
        }

        public bool? ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }
}
