/*
 * Runs xUnit tests of CIxvizaLib against an in-process Reader on a loopback TCP port, and through
 * a socat pty for the serial path. The Reader is given two tags, E2000001 on antenna 1 and
 * E2000002 on antenna 2. Each test builds a fresh class instance: the constructor starts the
 * Reader and opens a library instance, and Dispose disconnects it and stops the Reader. The handle
 * nPSNo goes to every CIxvizaLib call. The Connect and ReadTags helpers fix the call order of
 * connecting, waiting for the version reply, then clearing and reading tags. Event callbacks are
 * checked against strReadInfo, the "ip:port" text of the TCP connection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DraneRa.U9.NET;
using DraneRa.U9Lib;
using ReaderStandIn;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>CIxvizaLib (U9CtrlLib) 과 리더기 stand-in</summary>
    public class ReaderTests : IDisposable
    {
        /// <summary>
        /// Each entry is a UID and an antenna number; GetTagUIDAnt later returns 1 and 2 for these
        /// two tags.
        /// </summary>
        private readonly Reader reader = new Reader(new[] { "E2000001:1", "E2000002:2" });
        private readonly CIxvizaLib ixviza = new CIxvizaLib();
        /// <summary>
        /// Handle returned by InstanceOpen; every library call in these tests passes it.
        /// </summary>
        private readonly int nPSNo;
        private readonly string strReadInfo;

        public ReaderTests()
        {
            // Start must run before Port is read on the next lines.
            reader.Start(0);
            nPSNo = ixviza.InstanceOpen();
            strReadInfo = "127.0.0.1:" + reader.Port;
        }

        /// <summary>
        /// Runs after every test, including tests that already disconnected or never connected.
        /// </summary>
        public void Dispose()
        {
            ixviza.EtherDisconnect(nPSNo);
            reader.Stop();
        }

        /// <summary>
        /// Polls up to 150 times at 20 ms, about 3 seconds, and returns silently on timeout; the
        /// assertion that follows reports the failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++)
                Thread.Sleep(20);
        }

        /// <summary>
        /// The version reply is awaited last so that trigger and input events sent afterwards reach
        /// this connection.
        /// </summary>
        private void Connect()
        {
            Assert.True(ixviza.EtherConnect(nPSNo, "127.0.0.1", reader.Port));
            Assert.True(ixviza.IsConnectedReader(nPSNo));
            // 답이 오면 stand-in 이 이 연결을 등록한 뒤다 (TRG, IN 을 받을 수 있다)
            Assert.Equal("STANDIN-1.0", ixviza.GetReaderVersion(nPSNo));
        }

        /// <summary>
        /// Clears the list and starts reading, then waits for at least nExpected UIDs with the
        /// first tag read twice. It stops reading and requires exactly nExpected, so an extra tag
        /// fails.
        /// </summary>
        private void ReadTags(int nExpected)
        {
            Assert.True(ixviza.DeleteAllDB(nPSNo));
            Assert.True(ixviza.BeginReadTag(nPSNo));
            WaitFor(() => ixviza.GetTagUIDCount(nPSNo) >= nExpected && ixviza.GetTagReadCount(nPSNo, 0) >= 2);
            Assert.True(ixviza.FinishReadTag(nPSNo));
            Assert.Equal(nExpected, ixviza.GetTagUIDCount(nPSNo));
        }

        [Fact]
        public void EtherConnect_VersionAndSettings()
        {
            Connect();
            // The version reply in Connect has arrived, so a receive time is recorded.
            Assert.NotEqual("", ixviza.GetLastTimeDataReceive(nPSNo));

            Assert.True(ixviza.SetRfPowerAttenuation(nPSNo, 12));
            Assert.Equal(12, ixviza.GetRfPowerAttenuation(nPSNo));
            Assert.True(ixviza.SetAntenna(nPSNo, "1,2"));
            Assert.Equal("1,2", ixviza.GetAntenna(nPSNo));
            // The three values come back in the same order: lower and upper frequency, then the
            // third argument.
            Assert.True(ixviza.SetFrequency(nPSNo, 917.3, 920.5, 200));
            double[] lpFreq = new double[3];
            Assert.True(ixviza.GetFrequency(nPSNo, lpFreq));
            Assert.Equal(new[] { 917.3, 920.5, 200 }, lpFreq);

            // 범위 밖 : CIxvizaLib 이 막거나 리더기가 NG
            Assert.False(ixviza.SetReaderTagProtocol(nPSNo, 3));
            // Bank 4 is refused, while banks 0 and 3 are accepted in the tag memory test.
            Assert.False(ixviza.SetMemoryBank(nPSNo, 4));
            Assert.True(ixviza.SetReaderTagProtocol(nPSNo, 2));
            Assert.Equal(2, ixviza.GetReaderTagProtocol(nPSNo));

            // The factory default resets attenuation from 12 back to 0.
            Assert.True(ixviza.RegisterFactoryDefault(nPSNo));
            Assert.Equal(0, ixviza.GetRfPowerAttenuation(nPSNo));
        }

        [Fact]
        public void ReadTags_ListAndTagEvents()
        {
            List<string> listEvent = new List<string>();
            // The handler can run on another thread, so every access to listEvent takes the lock.
            ixviza.OnTagUIDEvent += delegate (string readInfo, string TagUIDs) { lock (listEvent) listEvent.Add(readInfo + " " + TagUIDs); };
            Connect();
            Assert.True(ixviza.BeginTagEvent(nPSNo));
            ReadTags(2);

            Assert.Equal("E2000001", ixviza.GetTagUIDString(nPSNo, 0));
            Assert.Equal("E2000002", ixviza.GetTagUIDString(nPSNo, 1));
            Assert.Equal(1, ixviza.GetTagUIDAnt(nPSNo, 0));
            Assert.Equal(2, ixviza.GetTagUIDAnt(nPSNo, 1));
            Assert.True(ixviza.GetTagReadCount(nPSNo, 0) >= 2);
            lock (listEvent)
                Assert.Contains(strReadInfo + " E2000002", listEvent);

            // 읽기를 멈추면 목록이 그대로, DeleteAllDB 는 비운다
            Thread.Sleep(300);
            // Two samples 300 ms apart after FinishReadTag must match, which shows the read count
            // stops growing.
            int nReadCount = ixviza.GetTagReadCount(nPSNo, 0);
            Thread.Sleep(300);
            Assert.Equal(nReadCount, ixviza.GetTagReadCount(nPSNo, 0));
            Assert.True(ixviza.DeleteAllDB(nPSNo));
            Assert.Equal(0, ixviza.GetTagUIDCount(nPSNo));
            // An index past the end of an empty list yields "" rather than throwing.
            Assert.Equal("", ixviza.GetTagUIDString(nPSNo, 0));

            // 태그 이벤트를 끄면 목록에만 쌓인다
            Assert.True(ixviza.FinishTagEvent(nPSNo));
            // Clearing after FinishTagEvent keeps events from the first read out of the Empty
            // check.
            lock (listEvent)
                listEvent.Clear();
            ReadTags(2);
            lock (listEvent)
                Assert.Empty(listEvent);
        }

        [Fact]
        public void TriggerAndInputEvents()
        {
            List<string> listEvent = new List<string>();
            // Prefixes and arrival order let the exact sequence check below catch missing, extra
            // or reordered events.
            ixviza.OnTriggerEvent += delegate (string info, bool TriggerStatus) { lock (listEvent) listEvent.Add("TRG " + info + " " + TriggerStatus); };
            ixviza.OnInputIOEvent += delegate (string readInfo, int ExternalInfo) { lock (listEvent) listEvent.Add("IN " + readInfo + " " + ExternalInfo); };
            Connect();

            reader.PressTrigger(true);
            WaitFor(() => listEvent.Count >= 1);
            Assert.True(ixviza.GetTriggerStatus(nPSNo));
            // Input 7 is set while input events are off, 5 while on, and 6 after reset. Only 5
            // should produce an IN event; 0 is the success return of both calls.
            reader.SetInput(7);
            Assert.Equal(0, ixviza.SetExternalInputEvent(nPSNo));
            reader.SetInput(5);
            WaitFor(() => listEvent.Count >= 2);
            Assert.Equal(0, ixviza.ResetExternalInputEvent(nPSNo));
            reader.SetInput(6);
            reader.PressTrigger(false);
            WaitFor(() => listEvent.Count >= 3);
            // The extra sleep gives any unexpected fourth event time to arrive before the exact
            // comparison.
            Thread.Sleep(100);

            lock (listEvent)
                Assert.Equal(new[] { "TRG " + strReadInfo + " True", "IN " + strReadInfo + " 5", "TRG " + strReadInfo + " False" }, listEvent);
            Assert.False(ixviza.GetTriggerStatus(nPSNo));
        }

        [Fact]
        public void TagMemory_WriteRead_LockRefusesWrite_Kill()
        {
            Connect();
            Assert.True(ixviza.SetMemoryBank(nPSNo, 3));
            Assert.True(ixviza.WriteTagMemory(nPSNo, 4, 2, new byte[] { 0xAB, 0xCD }));
            // Addressing is per byte: reading address 3 for 3 bytes yields byte 3 (never written,
            // 00), then AB and CD at 4 and 5.
            Assert.Equal("ABCD", ixviza.ReadTagMemory(nPSNo, 4, 2));
            Assert.Equal("00ABCD", ixviza.ReadTagMemory(nPSNo, 3, 3, 1000));
            // Address 60 for 8 bytes gives the failure value "".
            Assert.Equal("", ixviza.ReadTagMemory(nPSNo, 60, 8));

            // 뱅크 0 : kill password 0..3, access password 4..7
            Assert.True(ixviza.SetMemoryBank(nPSNo, 0));
            // Bytes 0..3 hold kill password 0x1234 and bytes 4..7 access password 0x99, which the
            // lock and kill calls below must match.
            Assert.True(ixviza.WriteTagMemory(nPSNo, 0, 8, new byte[] { 0, 0, 0x12, 0x34, 0, 0, 0, 0x99 }));
            Assert.True(ixviza.SetMemoryBank(nPSNo, 3));
            Assert.False(ixviza.LockTag(nPSNo, new byte[] { 0x00, 0x08 }, 0x98));
            Assert.True(ixviza.LockTag(nPSNo, new byte[] { 0x00, 0x08 }, 0x99));
            // After the lock, the write is refused and the next read shows the old ABCD.
            Assert.False(ixviza.WriteTagMemory(nPSNo, 4, 2, new byte[] { 0x11, 0x22 }));
            Assert.Equal("ABCD", ixviza.ReadTagMemory(nPSNo, 4, 2));

            // 0x1233 differs from the stored 0x1234 and fails; after the kill only E2000002 is
            // still read.
            Assert.False(ixviza.KillTag(nPSNo, 0x99, 0x1233));
            Assert.True(ixviza.KillTag(nPSNo, 0x99, 0x1234));
            ReadTags(1);
            Assert.Equal("E2000002", ixviza.GetTagUIDString(nPSNo, 0));
        }

        [Fact]
        public void Disconnect_ThenRequestsFailAtOnce()
        {
            Connect();
            Assert.True(ixviza.EtherDisconnect(nPSNo));
            Assert.False(ixviza.IsConnectedReader(nPSNo));
            // After disconnect the calls fail at once, with "" and false.
            Assert.Equal("", ixviza.GetReaderVersion(nPSNo));
            Assert.False(ixviza.BeginReadTag(nPSNo));
        }

        [Fact]
        public void RefusedConnectAndNoReply_GiveFailureValues()
        {
            // A host name is refused; only an address string connects here.
            Assert.False(ixviza.EtherConnect(nPSNo, "reader", reader.Port));
            // Binding port 0 yields a free port, and stopping the listener leaves nothing on it,
            // so the connect is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int nClosedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Assert.False(ixviza.EtherConnect(nPSNo, "127.0.0.1", nClosedPort));

            // 연결은 되지만 답이 없는 리더기 : 정해진 시간 뒤 실패
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            // The listener accepts the TCP connection but never answers, so the connect succeeds
            // and only requests fail.
            Assert.True(ixviza.EtherConnect(nPSNo, "127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port));
            DateTime dtStart = DateTime.Now;
            // A missing reply gives -1 here and "" for ReadTagMemory, both well within 10 seconds.
            Assert.Equal(-1, ixviza.GetGen2QValue(nPSNo));
            Assert.Equal("", ixviza.ReadTagMemory(nPSNo, 0, 4, 500));
            Assert.True((DateTime.Now - dtStart).TotalSeconds < 10);
            silent.Stop();
        }

        [Fact]
        public void SerialConnect_ThroughSocatPty()
        {
            // Given a target, socat links PortA to the Reader's TCP port, so the serial connection
            // reaches the same Reader.
            using (Socat socat = new Socat("tcp:127.0.0.1:" + reader.Port))
            {
                List<string> listEvent = new List<string>();
                // Only readInfo is stored, which over serial is the pty path checked below.
                ixviza.OnTagUIDEvent += delegate (string readInfo, string TagUIDs) { lock (listEvent) listEvent.Add(readInfo); };
                Assert.True(ixviza.SerialConnect(nPSNo, socat.PortA, "115200"));
                Assert.True(ixviza.IsConnectedReader(nPSNo));
                Assert.Equal("STANDIN-1.0", ixviza.GetReaderVersion(nPSNo));
                // Turns tag events on through SetTagUIDEvent rather than BeginTagEvent.
                Assert.True(ixviza.SetTagUIDEvent(nPSNo, true));
                ReadTags(2);
                lock (listEvent)
                    Assert.Contains(socat.PortA, listEvent);
                Assert.True(ixviza.SerialDisconnect(nPSNo));
                Assert.False(ixviza.IsConnectedReader(nPSNo));
            }
        }

        [Fact]
        public void PingUtil_CheckIPAddress_AcceptsIPv4Only()
        {
            // Only the dotted IPv4 form passes; the IPv6 loopback and a host name both fail.
            Assert.True(PingUtil.checkIPAddress("127.0.0.1"));
            Assert.False(PingUtil.checkIPAddress("::1"));
            Assert.False(PingUtil.checkIPAddress("reader.local"));
        }
    }
}
