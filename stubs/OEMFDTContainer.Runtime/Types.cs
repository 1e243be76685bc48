// Stand-in for the FDT container runtime (OEMFDTContainer.Runtime): the plain data objects that
// the factory creates and hands on, with only the members that its callers use.
using System;

namespace OEMFDTContainer.Runtime
{
    public enum DTMStateEnum { }
    public enum CommunicationError { }

    public class DTMImportExportData { }
    public class ScanRequest { }
    public class BusAddress { }
    public class UserInformation { }
    public class ProgressEventArgs { }
    public class FoundDtmDeviceTypesEventArgs { }
    public class FoundDtmEventArgs { }
    public class FoundDtmLoadedEventArgs { }

    public class DTMDeviceTypeInfo
    {
        /// <summary>
        /// The protocols that this DTM's communication channel supports.
        /// </summary>
        public BusProtocolInfo[] SupportedProtocols { get; set; }
    }

    public class BusProtocolInfo
    {
        /// <summary>
        /// The bus category of the protocol.
        /// </summary>
        public string FdtUUID { get; set; }
    }

    public class ChildBusAddress
    {
        public ChildBusAddress(string busAddress, string dtmId)
        {
            BusAddress = busAddress;
            DtmId = dtmId;
        }

        public string BusAddress { get; }
        public string DtmId { get; }
    }

    public class ModbusTcpBusAddress
    {
        public ModbusTcpBusAddress(string dtmId, string tcpAddress, string tcpPort, string slaveAddress)
        {
            DtmId = dtmId;
            TcpAddress = tcpAddress;
            TcpPort = tcpPort;
            SlaveAddress = slaveAddress;
        }

        public string DtmId { get; }
        public string TcpAddress { get; }
        public string TcpPort { get; }
        public string SlaveAddress { get; }
    }

    /// <summary>
    /// An FDT version of four parts, ordered by its parts from the first to the last.
    /// </summary>
    public class FDTVersion
    {
        private int[] parts = new int[4];

        public void Init(int major, int minor, int release, int build)
        {
            parts = new int[] { major, minor, release, build };
        }

        private static int Compare(FDTVersion left, FDTVersion right)
        {
            for (int i = 0; i < 4; i++)
            {
                if (left.parts[i] != right.parts[i])
                    return left.parts[i].CompareTo(right.parts[i]);
            }
            return 0;
        }

        public static bool operator ==(FDTVersion left, FDTVersion right) => Compare(left, right) == 0;
        public static bool operator !=(FDTVersion left, FDTVersion right) => Compare(left, right) != 0;
        public static bool operator >(FDTVersion left, FDTVersion right) => Compare(left, right) > 0;
        public static bool operator <(FDTVersion left, FDTVersion right) => Compare(left, right) < 0;

        public override bool Equals(object obj) => obj is FDTVersion other && Compare(this, other) == 0;
        public override int GetHashCode() => (parts[0] << 24) ^ (parts[1] << 16) ^ (parts[2] << 8) ^ parts[3];
    }
}

namespace OEMFDTContainer.Runtime.Callbacks
{
    public class DBRecordEvents { }
}

namespace OEMFDTContainer.Runtime.Exceptions
{
    public class RuntimeFrameException : Exception { }
}
