/*
 * Network helpers: look up the local host name and IPv4 address, validate IPv4 text, and send an
 * ICMP echo (ping) through the Windows icmp.dll functions. sendPing opens an ICMP handle, sends
 * one echo with a short payload and waits up to one second, then closes the handle. The nested
 * structs use sequential layout so they marshal to the native address and reply structures that
 * IcmpSendEcho reads and fills.
 */
namespace DraneRa.U9Lib
{
    using System;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Net.Sockets;

    public class PingUtil
    {
        /// <summary>
        /// Returns the handle that is later passed to IcmpSendEcho and IcmpCloseHandle.
        /// </summary>
        [DllImport("icmp.dll")]
        public static extern int IcmpCreateFile();
        /// <summary>
        /// Returns the number of replies written into replyBuffer, or zero when none arrive within
        /// timeout milliseconds.
        /// </summary>
        [DllImport("icmp.dll")]
        public static extern uint IcmpSendEcho(int icmpHandle, PingUtil.byteIP ipAddr, string requestData, ushort requestSize, int optionInfo, ref PingUtil.ICMPEchoReply replyBuffer, uint replySize, int timeout);
        [DllImport("icmp.dll")]
        public static extern bool IcmpCloseHandle(int icmpHandle);
        /// <summary>
        /// Returns the first IPv4 address of this host whose text does not start with "169". If
        /// none qualifies it returns the last address tried, whatever its family, and an empty
        /// string only when the host has no addresses.
        /// </summary>
        public static string getLocalIP()
        {
            string hostName = Dns.GetHostName();
            IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
            string address = "";
            foreach (IPAddress hostAddress in hostEntry.AddressList)
            {
                address = hostAddress.ToString();
                if (checkIPAddress(address) && !address.StartsWith("169"))
                {
                    return address;
                }
            }
            return address;
        }

        public static string getLocalHostName()
        {
            return Dns.GetHostName();
        }
        public bool sendPing(string sHostIP)
        {
            try
            {
                bool flag = false;
                // GetAddressBytes gives four bytes for an IPv4 address, and they are copied octet
                // by octet into byteIP in network order.
                byte[] addressBytes = IPAddress.Parse(sHostIP).GetAddressBytes();
                byteIP ipAddress;
                int icmpHandle = IcmpCreateFile();
                ipAddress.Octet1 = addressBytes[0];
                ipAddress.Octet2 = addressBytes[1];
                ipAddress.Octet3 = addressBytes[2];
                ipAddress.Octet4 = addressBytes[3];
                // Nine characters marshal as an ANSI string plus its terminating zero, which is
                // the 10 passed as requestSize.
                string requestData = "123456789";
                ICMPEchoReply replyBuffer = new ICMPEchoReply();
                // The reply size comes from the managed struct, including its 18 spare bytes, and
                // 1000 is the timeout in milliseconds.
                uint replyCount = IcmpSendEcho(icmpHandle, ipAddress, requestData, 10, 0, ref replyBuffer, (uint)Marshal.SizeOf(typeof(ICMPEchoReply)), 1000);
                // Success needs at least one reply with a Status of zero; any other status, such
                // as an unreachable destination, counts as failure.
                if ((replyCount != 0) && (replyBuffer.Status == 0))
                {
                    flag = true;
                }
                IcmpCloseHandle(icmpHandle);
                return flag;
            }
            catch (Exception)
            {
                // Any exception, such as from an unparsable address, is reported as an unreachable
                // host.
                return false;
            }
        }

        /// <summary>
        /// Returns true only for text that IPAddress.Parse accepts and that yields an IPv4 address;
        /// IPv6 and bad input give false.
        /// </summary>
        public static bool checkIPAddress(string sIP)
        {
            try
            {
                IPAddress address = IPAddress.Parse(sIP);
                if (address.AddressFamily != AddressFamily.InterNetwork)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct ICMPEchoReply
        {
            public uint Address;
            public uint Status;
            public uint RoundTripTime;
            public ushort DataSize;
            public ushort Reserved;
            /// <summary>
            /// Pointer into the reply buffer where the echoed request data was placed.
            /// </summary>
            public IntPtr Data;
            public PingUtil.IPOptionInfo Options;
            // 응답 버퍼 여유 : 돌려받는 요청 데이터(10) + ICMP 오류 메시지(8)
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public byte[] ReplyData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct IPOptionInfo
        {
            public byte TTL;
            public byte TOS;
            public byte Flags;
            public byte OptionsSize;
            public IntPtr OptionsData;
            public int RealOptionData;
        }

        /// <summary>
        /// Four address bytes passed by value. In sequential layout they form the 32-bit address
        /// IcmpSendEcho expects, with the first octet lowest in memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct byteIP
        {
            public byte Octet1;
            public byte Octet2;
            public byte Octet3;
            public byte Octet4;
        }
    }
}
