// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult (Windows API Code
// Pack), how a CommonOpenFileDialog was closed.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        /// <summary>
        /// The user chose a file or folder.
        /// </summary>
        Ok,

        /// <summary>
        /// The user closed the dialog without choosing.
        /// </summary>
        Cancel
    }
}
