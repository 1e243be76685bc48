using System;
using System.Net;

namespace Zallanex.Electric.Unity
{
    /// <summary>
    /// Orders IP addresses by their numeric value rather than by their text, so that 192.168.1.9
    /// comes before 192.168.1.10.
    /// </summary>
    internal static class IPCompare
    {
        /// <summary>
        /// Both strings must be well-formed IP addresses. The sign of the result orders them, and 0
        /// means they are equal. An IPv4 address comes before an IPv6 address.
        /// </summary>
        public static int Compare(string sAd1, string sAd2)
        {
            byte[] bytes1 = IPAddress.Parse(sAd1).GetAddressBytes();
            byte[] bytes2 = IPAddress.Parse(sAd2).GetAddressBytes();

            if (bytes1.Length != bytes2.Length)
                return bytes1.Length.CompareTo(bytes2.Length);

            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                    return bytes1[i].CompareTo(bytes2[i]);
            }
            return 0;
        }
    }
}
