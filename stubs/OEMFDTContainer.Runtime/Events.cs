// Stand-in for the FDT container runtime (OEMFDTContainer.Runtime): the events objects of its
// sources. Each event is a public field, so that the factory can add and remove client handlers
// and the source that holds it can raise it.
namespace OEMFDTContainer.Runtime
{
    public class RuntimeFrameEvents
    {
        public DisposedEventHandler Disposed;
        public ProgressEventHandler Progress;
    }

    public class FrameProjectEvents
    {
        public FrameProjectDataChangedEventHandler DataChanged;
        public DisposedEventHandler Disposed;
        public FrameProjectLockChangedEventHandler LockChanged;
        public ProgressEventHandler Progress;
    }

    public class DTMCatalogEvents
    {
        public DTMCatalogBeforeUpdatedEventHandler BeforeUpdated;
        public DTMCatalogChangedEventHandler Changed;
        public DisposedEventHandler Disposed;
        public DTMErrorEventHandler DtmError;
        public DTMCatalogFoundDtmEventHandler FoundDtm;
        public DTMCatalogFoundDtmLoadedEventHandler FoundDtmLoaded;
        public ProgressEventHandler Progress;
        public DTMCatalogUpdatedEventHandler Updated;
    }

    public class TopologyEvents
    {
        public TopologyNodeAddedEventHandler NodeAdded;
        public TopologyNodeMovedEventHandler NodeMoved;
        public TopologyNodeRemovedEventHandler NodeRemoved;
        public ProgressEventHandler Progress;
    }

    /// <summary>
    /// The events of one DTM. The DTM list raises the same set for its DTMs, see DTMListEvents.
    /// </summary>
    public class DTMProxyEvents
    {
        public DisposedEventHandler Disposed;
        public DTMAuditTrailEventHandler DTMAuditTrail;
        public DTMAuditTrailEndEventHandler DTMAuditTrailEnd;
        public DTMAuditTrailStartEventHandler DTMAuditTrailStart;
        public DTMChangedEventHandler DTMChanged;
        public DTMChannelFunctionChangedEventHandler DTMChannelFunctionChanged;
        public DTMDataListChangedEventHandler DTMDeviceDataListChanged;
        public DTMDeviceTypeInfoChangedEventHandler DTMDeviceTypeInfoChanged;
        public DTMDownloadFinishedEventHandler DTMDownloadFinished;
        public DTMErrorEventHandler DTMError;
        public DTMFunctionChangedEventHandler DTMFunctionChanged;
        public DTMFunctionFinishedEventHandler DTMFunctionFinished;
        public DTMDataListChangedEventHandler DTMInstanceDataListChanged;
        public DTMLockChangedEventHandler DTMLockChanged;
        public DTMNavigationEventHandler DTMNavigation;
        public DTMParameterChangedEventHandler DTMParameterChanged;
        public DTMPrintEventHandler DTMPrint;
        public DTMProgressEventHandler DTMProgress;
        public DTMStateChangedEventHandler DTMStateChanged;
        public DTMUploadFinishedEventHandler DTMUploadFinished;
        public RedundantDTMAddedEventHandler RedundantDTMAdded;
        public RedundantDTMRemovedEventHandler RedundantDTMRemoved;
    }

    /// <summary>
    /// The events of every DTM in the list, and the list's own add, remove and running-count events.
    /// </summary>
    public class DTMListEvents : DTMProxyEvents
    {
        public DTMListAddedEventHandler DTMAdded;
        public DTMListRemovedEventHandler DTMRemoved;
        public DTMRunningChangedHandler DTMRunningChanged;
    }

    public class CustomAttributeEvents
    {
        public CustomAttributeAddedEventHandler AttributeAdded;
        public CustomAttributeChangedEventHandler AttributeChanged;
        public CustomAttributeRemovedEventHandler AttributeRemoved;
    }

    public class XMLTopologyFormatterEvents
    {
        public ProgressEventHandler Progress;
        public TopologyNodeExportErrorEventHandler TopologyNodeExportError;
        public TopologyNodeImportErrorEventHandler TopologyNodeImportError;
    }

    public class CommChannelProxyEvents
    {
        public DTMChannelFunctionChangedEventHandler DTMChannelFunctionChanged;
    }
}
