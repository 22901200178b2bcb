/*
 * Tests the socket client ClientSock against a TcpListener on a loopback port, with each test
 * playing the server through the stream it accepts. The constructor starts the listener and hooks
 * the receive event, which copies each delivered chunk into listRecv under a lock. A test calls
 * Connect before any server-side read or write. ServerRead then checks what the client sent, and
 * WaitReceived polls for what the client passed back through its event. Dispose disconnects the
 * client and stops the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraneRa.SocketClient;
using Xunit;

namespace EnterpriseApplications.Tests
{
    public class ClientSockTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, so the Port property reads the real one back
        /// from LocalEndpoint rather than using a constant.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly ClientSock clientSock = new ClientSock();
        private readonly List<byte> listRecv = new List<byte>();
        private NetworkStream server;

        public ClientSockTests()
        {
            listener.Start();
            // Only the first nSize bytes of btData are copied, because the event gives a count
            // along with the buffer. The lock is there because callbacks may run on pool threads
            // while WaitReceived reads the list.
            clientSock.OnRecvEvent += delegate (byte[] btData, int nSize)
            {
                Thread.Sleep(1); // a reader's handler parses lines before it returns
                lock (listRecv)
                    for (int i = 0; i < nSize; i++)
                        listRecv.Add(btData[i]);
            };
        }

        public void Dispose()
        {
            clientSock.Disconnet();
            listener.Stop();
        }

        private int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private void Connect()
        {
            Assert.True(clientSock.Connect("127.0.0.1", Port));
            // AcceptTcpClient takes the connection the client has just opened. The 3000 ms
            // ReadTimeout makes ServerRead throw an IOException instead of hanging when the client
            // sends fewer bytes than expected.
            server = listener.AcceptTcpClient().GetStream();
            server.ReadTimeout = 3000;
        }

        /// <summary>
        /// Loops because one Read may return only part of the requested bytes. It stops once
        /// exactly nSize bytes have been gathered.
        /// </summary>
        private string ServerRead(int nSize)
        {
            byte[] btRead = new byte[nSize];
            int nTotal = 0;
            while (nTotal < nSize)
                nTotal += server.Read(btRead, nTotal, nSize - nTotal);
            return Encoding.ASCII.GetString(btRead);
        }

        private string WaitReceived(int nSize)
        {
            // Polls at most 250 times at 20 ms, about 5 seconds, then returns whatever has
            // arrived, so a shortfall shows up as a mismatch in the caller's assert.
            for (int i = 0; i < 250 && listRecv.Count < nSize; i++)
                Thread.Sleep(20);
            lock (listRecv)
                return Encoding.ASCII.GetString(listRecv.ToArray());
        }

        [Fact]
        public void Connect_SendTextAndBytes_ReceiveEvent()
        {
            Connect();
            Assert.True(clientSock.IsConnectedServer());

            // "VER\r\n" is 5 bytes and "CLEAR\r\n" is 7, so each ServerRead asks for exactly one
            // message.
            Assert.True(clientSock.SendMsgToServer("VER\r\n"));
            Assert.Equal("VER\r\n", ServerRead(5));
            Assert.True(clientSock.SendByteToServer(Encoding.ASCII.GetBytes("CLEAR\r\n")));
            Assert.Equal("CLEAR\r\n", ServerRead(7));

            // This checks the other direction: 8 bytes written by the server must come back whole
            // through the receive event.
            server.Write(Encoding.ASCII.GetBytes("OK 1.0\r\n"));
            Assert.Equal("OK 1.0\r\n", WaitReceived(8));
        }

        [Fact]
        public void SendBytesLongerThanLastText_StaysConnected()
        {
            Connect();
            clientSock.SendMsgToServer("A");
            Assert.Equal("A", ServerRead(1));

            string strLong = new string('B', 100);
            Assert.True(clientSock.SendByteToServer(Encoding.ASCII.GetBytes(strLong)));
            Assert.Equal(strLong, ServerRead(100));
            // Gives any failure after the 100-byte send time to surface before IsConnectedServer
            // and the next send are checked.
            Thread.Sleep(200);

            Assert.True(clientSock.IsConnectedServer());
            Assert.True(clientSock.SendMsgToServer("C"));
            Assert.Equal("C", ServerRead(1));
        }

        [Fact]
        public void ManyLinesAfterManySends_ArriveWholeAndInOrder()
        {
            // Free pool threads let receive callbacks run side by side, as on a device with more cores.
            ThreadPool.SetMinThreads(8, 8);
            Connect();
            // Each 7-byte "GET Q\r\n" is read by the server before the next one is sent, so the
            // 300 requests go out one at a time.
            for (int i = 0; i < 300; i++)
            {
                clientSock.SendMsgToServer("GET Q\r\n");
                ServerRead(7);
            }

            StringBuilder sbSent = new StringBuilder();
            // Each line is 20 bytes and is written in two pieces, the first 10 bytes and then the
            // rest. For i = 7 that is "TAG E20000" and then "000007 1\r\n", so lines reach the
            // client split in the middle. 30000 lines make 600000 bytes.
            for (int i = 0; i < 30000; i++)
            {
                string strLine = "TAG E200000" + i.ToString("D5") + " 1\r\n";
                sbSent.Append(strLine);
                server.Write(Encoding.ASCII.GetBytes(strLine, 0, 10));
                server.Write(Encoding.ASCII.GetBytes(strLine, 10, strLine.Length - 10));
                // A 1 ms pause every 100 lines spreads the data over time instead of sending it in
                // one burst.
                if (i % 100 == 0)
                    Thread.Sleep(1);
            }

            // Comparing the whole text byte for byte catches any chunk that is lost, repeated or
            // delivered out of order.
            Assert.Equal(sbSent.ToString(), WaitReceived(sbSent.Length));
        }

        [Fact]
        public void RefusedConnectAndSendWhileNotConnected_ReturnFalse()
        {
            // The listener is stopped first so the connect is refused. After that the client must
            // report itself not connected and reject both kinds of send.
            listener.Stop();
            Assert.False(clientSock.Connect("127.0.0.1", Port));
            Assert.False(clientSock.IsConnectedServer());
            Assert.False(clientSock.SendMsgToServer("VER\r\n"));
            Assert.False(clientSock.SendByteToServer(new byte[] { 0x41 }));
        }
    }
}
