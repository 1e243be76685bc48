// Stand-in for the FDT container runtime (OEMFDTContainer.Runtime): the event sources that the
// factory registers clients on, each a plain object holding its events, and the communication
// channel that answers a scan with the devices of its bus.
using System;

namespace OEMFDTContainer.Runtime
{
    public interface IRuntimeFrame { RuntimeFrameEvents Events { get; } }
    public interface IFrameProject { FrameProjectEvents Events { get; } }
    public interface IDTMCatalog { DTMCatalogEvents Events { get; } }
    public interface ITopology { TopologyEvents Events { get; } }
    public interface IDTMList { DTMListEvents Events { get; } }
    public interface IDTMProxy { DTMProxyEvents Events { get; } }
    public interface ICustomAttributes { CustomAttributeEvents Events { get; } }
    public interface IXMLTopologyFormatter { XMLTopologyFormatterEvents Events { get; } }

    public interface ICommChannelProxy
    {
        CommChannelProxyEvents Events { get; }
        void Scan(ScanRequest scanRequest, DTMScanResultHandler progressHandler, DTMScanResultHandler finishedHandler);
    }

    /// <summary>
    /// The configuration is taken as given: the stand-in starts no DTM from it.
    /// </summary>
    public class RuntimeFrame : IRuntimeFrame, IDisposable
    {
        public RuntimeFrame(string xmlConfiguration) { }

        public RuntimeFrameEvents Events { get; } = new RuntimeFrameEvents();

        public void Dispose()
        {
            Events.Disposed?.Invoke(this);
        }
    }

    public class FrameProject : IFrameProject { public FrameProjectEvents Events { get; } = new FrameProjectEvents(); }
    public class DTMCatalog : IDTMCatalog { public DTMCatalogEvents Events { get; } = new DTMCatalogEvents(); }
    public class Topology : ITopology { public TopologyEvents Events { get; } = new TopologyEvents(); }
    public class DTMList : IDTMList { public DTMListEvents Events { get; } = new DTMListEvents(); }
    public class DTMProxy : IDTMProxy { public DTMProxyEvents Events { get; } = new DTMProxyEvents(); }
    public class CustomAttributes : ICustomAttributes { public CustomAttributeEvents Events { get; } = new CustomAttributeEvents(); }
    public class XMLTopologyFormatter : IXMLTopologyFormatter { public XMLTopologyFormatterEvents Events { get; } = new XMLTopologyFormatterEvents(); }

    /// <summary>
    /// Stands in for the communication channel of a DTM and the bus behind it: the bus holds the
    /// devices of the given scan result, and a scan reports them.
    /// </summary>
    public class CommChannelProxy : ICommChannelProxy
    {
        private readonly string dtmId;
        private readonly ScanResult busDevices;

        public CommChannelProxy(string dtmId, ScanResult busDevices)
        {
            this.dtmId = dtmId;
            this.busDevices = busDevices;
        }

        public CommChannelProxyEvents Events { get; } = new CommChannelProxyEvents();

        public void Scan(ScanRequest scanRequest, DTMScanResultHandler progressHandler, DTMScanResultHandler finishedHandler)
        {
            progressHandler?.Invoke(this, dtmId, busDevices);
            finishedHandler(this, dtmId, busDevices);
        }
    }
}
