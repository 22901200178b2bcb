/*
 * Tests two serial classes against each other over a socat pty pair, with Rs232Comm on PortA and
 * clsSerial on PortB. Rs232Comm sends with SendBin and hands received bytes to OnRecvEvent.
 * clsSerial.ReceiveMsg waits up to a timeout and returns the number of bytes it got.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using DraneRa.talleTor;
using Xunit;

namespace EnterpriseApplications.Tests
{
    public class SerialTests
    {
        [Fact]
        public void Rs232CommAndClsSerial_SendAndReceiveOverPtyPair()
        {
            // Without a target, socat links two ptys, and bytes written to one come out of the
            // other.
            using (Socat socat = new Socat())
            {
                Rs232Comm rs232Comm = new Rs232Comm();
                List<byte> listRecv = new List<byte>();
                // 메시지 이벤트 구독 없이도 보내고 받는다
                rs232Comm.OnRecvEvent += delegate (int nSize, byte[] btData) { lock (listRecv) listRecv.AddRange(btData); };
                rs232Comm.SerialOpen(socat.PortA, 115200, Parity.None, 8, StopBits.One);
                Assert.True(rs232Comm.IsOpen());

                clsSerial serial = new clsSerial();
                Assert.True(serial.Connect(socat.PortB, 115200));

                byte[] btSend = Encoding.ASCII.GetBytes("READ ON\r\n");
                Assert.True(rs232Comm.SendBin(btSend.Length, btSend));
                byte[] btRecv = new byte[btSend.Length];
                // Returns the full length once all 9 bytes arrive within 2000 ms.
                Assert.Equal(btSend.Length, serial.ReceiveMsg(btRecv, btSend.Length, 2000));
                Assert.Equal(btSend, btRecv);

                byte[] btReply = Encoding.ASCII.GetBytes("OK\r\n");
                serial.SendMsg(btReply, btReply.Length);
                // Polls up to 100 times at 20 ms, about 2 seconds, until the whole reply has
                // arrived.
                for (int i = 0; i < 100 && listRecv.Count < btReply.Length; i++)
                    Thread.Sleep(20);
                lock (listRecv)
                    Assert.Equal(btReply, listRecv.ToArray());

                // 시간 초과 : 그때까지 받은 만큼 돌려준다
                rs232Comm.SendBin(3, Encoding.ASCII.GetBytes("abc"));
                byte[] btPart = new byte[10];
                // 10 bytes are asked for but only 3 are sent, so after 1000 ms the count is 3.
                Assert.Equal(3, serial.ReceiveMsg(btPart, 10, 1000));
                Assert.Equal("abc", Encoding.ASCII.GetString(btPart, 0, 3));

                serial.DisConnect();
                rs232Comm.SerialClose();
                Assert.False(rs232Comm.IsOpen());
                // Once the port is closed, SendBin reports false.
                Assert.False(rs232Comm.SendBin(3, btPart));
            }
        }
    }
}
