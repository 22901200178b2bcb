/*
 * A WPF detail window that closes only after the user confirms in a custom dialog, and uses stylus
 * gestures to show or hide a tooltip panel. Holding the stylus on a button makes grdTooltip
 * visible and fills its text, and a tap anywhere on the page hides it again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Threading;

namespace MainFrame
{
    public partial class GPR_ItemDetail : Window
    {
        public GPR_ItemDetail()
        {
            InitializeComponent();
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {

            // The window closes only when the dialog returns OK; any other result leaves it open.
            MessageBoxResult res = MessageBox_custom.ShowDialog(null, "종료", "현재창을 종료합니다.");

            if (res == MessageBoxResult.OK)
                this.Close();

        }

        private void Page_PreviewStylusSystemGesture(object sender, System.Windows.Input.StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == System.Windows.Input.SystemGesture.Tap)
            {
                grdTooltip.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void ToolTip_PreviewStylusSystemGesture(object sender,System.Windows.Input.StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == System.Windows.Input.SystemGesture.HoldEnter) 
            {
                // This is an exact type match, so types derived from Button do not show the panel.
                if (sender.GetType() == typeof(System.Windows.Controls.Button))
                {

                    grdTooltip.Visibility = System.Windows.Visibility.Visible;

                    // The panel is already visible here, so other buttons show it with the text it
                    // last held.
                    if ((sender as System.Windows.Controls.Button).Content.ToString() == "닫기")
                    {
                        txbTitle_Tooltip.Text = "닫기";
                        txbContent_Tooltip.Text = "이전 화면으로 돌아갑니다.";
                    }
                }
            }
        }
    }
}
