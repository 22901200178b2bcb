/*
 * WPF window code-behind that builds its XAML layout on construction and closes itself through the
 * End_Click handler.
 */
using System.Windows;
using System.Windows.Controls;
using Utillity;

namespace MainFrame
{
    /// <summary>
    /// EnvironmentSetting.xaml 的互動邏輯
    /// </summary>
    public partial class EnvironmentSetting : Window
    {
        public EnvironmentSetting()
        {
            // Builds the controls declared in XAML.
            InitializeComponent();
        }
         private void End_Click(object sender, RoutedEventArgs e)
        {
         Close();
        }
    }
}
