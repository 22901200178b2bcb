/*
 * Reads the MAC address of the first active, non-loopback network interface and formats it as hex
 * bytes.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace Utillity
{
    /// <summary>
    /// 단말기 정보 (MAC 주소)
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// "AA-BB-CC-DD-EE-FF" : 동작 중인, 루프백이 아닌 첫 네트워크 장치
        /// </summary>
        public static string GetMACAddress()
        {
            byte[] btAddress = GetAddressBytes();
            // Six bytes 00 1A 2B 3C 4D 5E give "00-1A-2B-3C-4D-5E"; with no address found the
            // result is an empty string.
            return string.Join("-", btAddress.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// "AABBCCDDEEFF"
        /// </summary>
        public static string GetMACAddressNoHyphen()
        {
            return GetMACAddress().Replace("-", "");
        }

        private static byte[] GetAddressBytes()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up
                    && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    byte[] btAddress = nic.GetPhysicalAddress().GetAddressBytes();
                    // Skips interfaces that report an empty physical address and goes on to the
                    // next one.
                    if (btAddress.Length > 0)
                        return btAddress;
                }
            }
            return new byte[0];
        }
    }
}
