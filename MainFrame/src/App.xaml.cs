using System;
using System.Windows;

namespace MainFrame
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 데이터 파일이 없으면 GPR_Login 이 생성자에서 스스로 닫힌다. 닫힌 창은 Show 에서
            // 예외를 내므로 그때는 조용히 끝낸다.
            GPR_Login gpr_Login = new GPR_Login();
            try
            {
                gpr_Login.Show();
            }
            catch (InvalidOperationException)
            {
                Shutdown();
            }
        }
    }
}
