using System.Windows;

namespace MainFrame
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리 : 로그인 후 메인 메뉴(GPR_Mobile_CEDlg)를 보여준다
    /// </summary>
    public partial class MainWindow : Window
    {
        public GPR_Login gpr_Login;

        public MainWindow(GPR_Login inputLogin)
        {
            InitializeComponent();
            gpr_Login = inputLogin;

            this.Content = new GPR_Mobile_CEDlg(this);
        }
    }
}
