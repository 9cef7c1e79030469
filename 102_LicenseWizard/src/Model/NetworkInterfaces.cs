/*
 * Builds the list of host ids offered for licensing from the MAC addresses of local network
 * adapters plus the id reported by a license provider, which is moved or inserted to the front.
 * MAC addresses come from a WMI query of PCI adapters that have a connection id. If that query
 * throws, they come from the .NET NetworkInterface list instead, filtered to wireless adapters
 * followed by active Ethernet ones and formatted as hyphenated pairs. The cached interface list
 * and the provider are static and created once per process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Management;

using Valbeza;
using PtcLicensePlpf;

namespace LicenseWizard.Model
{
    public class NetworkInterfaces
    {
        /// <summary>
        /// Filled on the first read of Interfaces and never refreshed, so adapters that appear
        /// later in the process are not seen by the fallback path.
        /// </summary>
        private static List<NetworkInterface> _networks;

        private static IEnumerable<NetworkInterface> Interfaces => 
            _networks ?? (_networks = new List<NetworkInterface>(NetworkInterface.GetAllNetworkInterfaces()));

        static NetworkInterfaces()
        {
            _licenseProvider = new LicenseImpl();
        }

        private static readonly global::Valbeza.License.ILicenseProvider _licenseProvider;

        public static IList<String> GetHostIds()
        {
            // Both the MAC lookup and the provider's GetHostId run again on each call.
            return GetHostIds(GetMACs(), _licenseProvider.GetHostId());
        }

        internal static IList<string> GetHostIds(IEnumerable<string> macIds, string ptcHostId)
        {
            // If IsNotEmpty reports no MACs, hostIds starts as a new empty list so the provider id
            // can still be added.
            if (!macIds.IsNotEmpty(out IList<string> hostIds))
            {
                hostIds = new List<string>();
            }

            // An invalid provider id leaves the MAC list unchanged. Otherwise MACs [A, P, B] with
            // id P become [P, A, B], and MACs [A, B] with id P become [P, A, B]; index 0 means it
            // is already first.
            if (IsValidHostId(ptcHostId))
            {
                int indexOfHostId = hostIds.IndexOf(ptcHostId);
                if (indexOfHostId != 0)
                {
                    if (indexOfHostId > 0)
                    {
                        hostIds.RemoveAt(indexOfHostId);
                    }

                    hostIds.Insert(0, ptcHostId);
                }
            }

            return hostIds;
        }

        public static bool IsValidHostId(string hostId)
        {
            // Rejects empty ids and the literal "00-00-00-00-00-00".
            return hostId.IsNotEmpty() &&
                   hostId != "00-00-00-00-00-00";
        }

        private static IEnumerable<String> GetMACs()
        {
            try
            {
                // ToList forces the WMI query inside the try, so query failures fall back to
                // GetMACs2; the Select projection runs later, when the caller enumerates. Colons
                // become hyphens, e.g. "00:1A:2B:3C:4D:5E" becomes "00-1A-2B-3C-4D-5E".
                return new ManagementObjectSearcher("Select * FROM Win32_NetworkAdapter " +
                                                    "WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL " +
                                                    "AND PNPDeviceID LIKE '%PCI%' AND NetConnectionID IS NOT NULL")
                    .Get()
                    .Cast<ManagementObject>()
                    .ToList()
                    .Select(m => m["MACAddress"].ToString().Replace(":", "-"));
            }
            catch (Exception /*ignore*/)
            {
                return GetMACs2();
            }
        }

        private static IEnumerable<String> GetMACs2()
        {
            IList<String> macAddresses = new List<String>();
            // An address seen on more than one interface is kept once, at its first position in
            // wireless-then-Ethernet order.
            foreach (NetworkInterface network in EligibleInterfaces)
            {
                String macAddress = FormatMACAddress(network.GetPhysicalAddress());
                if (!macAddresses.Contains(macAddress))
                {
                    macAddresses.Add(macAddress);
                }
            }

            return macAddresses;
        }

        /// <summary>
        /// Get a list of the wireless and active ethernet interfaces
        /// </summary>
        /// <returns>The wireless interfaces followed by the active ethernet interfaces</returns>
        private static IEnumerable<NetworkInterface> EligibleInterfaces =>
            Interfaces
                .Where(IsWireless)
                .Union(Interfaces.Where(IsEthernet))
                .ToList();

        private static bool IsEthernet(NetworkInterface nic)
        {
            // An adapter counts only when it has a non-empty physical address, an operational
            // status other than Down, Dormant, NotPresent or Unknown, and one of five Ethernet
            // interface types.
            return nic.GetPhysicalAddress().ToString().Length > 0
                && (nic.OperationalStatus != OperationalStatus.Down
                    && nic.OperationalStatus != OperationalStatus.Dormant
                    && nic.OperationalStatus != OperationalStatus.NotPresent
                    && nic.OperationalStatus != OperationalStatus.Unknown)
                && (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    || nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit
                    || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT
                    || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                    || nic.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet)
                ;
        }

        private static bool IsWireless(NetworkInterface nic)
        {
            // Unlike IsEthernet, this excludes only NotPresent, so a wireless adapter that is down
            // still qualifies.
            return nic.GetPhysicalAddress().ToString().Length > 0 
                && nic.OperationalStatus != OperationalStatus.NotPresent
                && nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
        }

        /// <summary>
        /// Format a MAC address string into hyphenated pairs.
        /// </summary>
        /// <param name="address">The MAC address</param>
        /// <returns>The same MAC address in two-character hyphenated groups.</returns>
        private static String FormatMACAddress(PhysicalAddress address)
        {
            // PhysicalAddress.ToString gives the hex digits with no separators, e.g.
            // "001A2B3C4D5E".
            return FormatMACAddress(address.ToString());
        }

        /// <summary>
        /// Format a MAC address string into hyphenated pairs.
        /// </summary>
        /// <param name="address">The MAC address</param>
        /// <returns>The same MAC address in two-character hyphenated groups.</returns>
        private static String FormatMACAddress(String address)
        {
            // A capacity of 17 fits six pairs plus five hyphens.
            StringBuilder hostId = new StringBuilder(17);
            for (int idx = 0; idx < address.Length; idx++)
            {
                // A hyphen goes before every even index after 0, so "001A2B3C4D5E" becomes
                // "00-1A-2B-3C-4D-5E". An empty address yields an empty string, and an odd length
                // leaves a single trailing character.
                if (idx > 0 && idx%2 == 0)
                {
                    hostId.Append("-");
                }
                hostId.Append(address[idx]);
            }

            return hostId.ToString();
        }
    }
}
