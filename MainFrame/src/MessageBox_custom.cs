/*
 * Shows an OK/Cancel box, attached to its owner when one is given, and maps every result other
 * than OK to Cancel.
 */
using System.Windows;

namespace MainFrame
{
    /// <summary>
    /// 확인/취소 메시지 창. 확인이면 MessageBoxResult.OK, 아니면 Cancel
    /// </summary>
    public static class MessageBox_custom
    {
        public static MessageBoxResult ShowDialog(Window owner, string title, string text)
        {
            MessageBoxResult result;
            if (owner == null)
                result = MessageBox.Show(text, title, MessageBoxButton.OKCancel);
            else
                result = MessageBox.Show(owner, text, title, MessageBoxButton.OKCancel);

            return result == MessageBoxResult.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}
