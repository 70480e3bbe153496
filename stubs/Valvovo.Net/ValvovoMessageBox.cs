// Stand-in for the host program's framework: the host's dialogs, as plain WPF message boxes.
using System.Windows;

namespace Valvovo.Net.Interop
{
    public static class ValvovoMessageBox
    {
        public static void ErrOk(string text)
        {
            MessageBox.Show(text, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult WarnNoYes(string text)
        {
            return MessageBox.Show(text, "", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
        }

        /// <summary>
        /// True when the user confirms the deletion.
        /// </summary>
        public static bool CheckDelete()
        {
            return MessageBox.Show("Delete the selected record?", "", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// True when the user agrees to close and lose the unsaved changes.
        /// </summary>
        public static bool CheckCancel()
        {
            return MessageBox.Show("Close without saving the changes?", "", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes;
        }
    }
}
