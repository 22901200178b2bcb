using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace EnterpriseApplications.Tests
{
    /// <summary>socat 가 만든 pty (가상 시리얼 포트)</summary>
    public sealed class Socat : IDisposable
    {
        private readonly Process process;

        public string PortA { get; }
        public string PortB { get; }

        /// <summary>두 pty 를 잇는다. target 을 주면 PortA 를 그 주소 (예: tcp:127.0.0.1:3501) 에 잇는다</summary>
        public Socat(string target = null)
        {
            string strBase = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
            PortA = strBase + "A";
            PortB = strBase + "B";
            string strOther = target ?? "pty,raw,echo=0,link=" + PortB;
            process = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + PortA + " " + strOther) { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(PortA) && (target != null || File.Exists(PortB))); i++)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
