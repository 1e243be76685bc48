// Stand-in for the FDT container runtime (OEMFDTContainer.Runtime): the event delegates that the
// factory wires to its clients' sinks, each with the signature of the client method it wraps.
using System;
using OEMFDTContainer.Runtime.Exceptions;

namespace OEMFDTContainer.Runtime
{
    public delegate void DisposedEventHandler(object sender);
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);

    public delegate void FrameProjectDataChangedEventHandler(object sender);
    public delegate void FrameProjectLockChangedEventHandler(object sender, Boolean locked, UserInformation lockedByUser);

    public delegate void DTMCatalogUpdatedEventHandler(object sender, String resultMessage);
    public delegate void DTMCatalogChangedEventHandler(object sender);
    public delegate void DTMCatalogBeforeUpdatedEventHandler(object sender, FoundDtmDeviceTypesEventArgs args);
    public delegate void DTMCatalogFoundDtmEventHandler(object sender, FoundDtmEventArgs args);
    public delegate void DTMCatalogFoundDtmLoadedEventHandler(object sender, FoundDtmLoadedEventArgs args);

    public delegate void TopologyNodeAddedEventHandler(object sender, String nodeId, String parentNodeId);
    public delegate void TopologyNodeRemovedEventHandler(object sender, String nodeId, String parentNodeId);
    public delegate void TopologyNodeMovedEventHandler(object sender, String nodeId, String fromTopologyNodeId, String fromChannelId, String toTopologyNodeId, String toChannelId);

    public delegate void DTMStateChangedEventHandler(object sender, String dtmId, DTMStateEnum dtmState, CommunicationError error);
    public delegate void DTMChangedEventHandler(object sender, String dtmId);
    public delegate void DTMFunctionChangedEventHandler(object sender, String dtmId);
    public delegate void DTMParameterChangedEventHandler(object sender, String dtmId);
    public delegate void DTMLockChangedEventHandler(object sender, String dtmId, Boolean locked, UserInformation lockedByUser);
    public delegate void DTMDownloadFinishedEventHandler(object sender, String dtmId, Boolean success);
    public delegate void DTMUploadFinishedEventHandler(object sender, String dtmId, Boolean success);
    public delegate void DTMProgressEventHandler(object sender, String dtmId, Int32 progress, String message, Boolean show);
    public delegate void DTMErrorEventHandler(object sender, String dtmId, String message);
    public delegate void DTMPrintEventHandler(object sender, String dtmId, String functionId);
    public delegate void DTMAuditTrailStartEventHandler(object sender, String dtmId);
    public delegate void DTMAuditTrailEventHandler(object sender, String dtmId, String xmlLogEntry);
    public delegate void DTMAuditTrailEndEventHandler(object sender, String dtmId);
    public delegate void DTMChannelFunctionChangedEventHandler(object sender, String dtmId, String channelPath);
    public delegate void DTMListAddedEventHandler(object sender, String dtmId);
    public delegate void DTMListRemovedEventHandler(object sender, String dtmId);
    public delegate void DTMRunningChangedHandler(object sender, Int32 dtmCount);
    public delegate void RedundantDTMAddedEventHandler(object sender, String dtmSystemTag, String parentSystemTag, String channelPath);
    public delegate void RedundantDTMRemovedEventHandler(object sender, String dtmSystemTag, String parentSystemTag, String channelPath);
    public delegate void DTMDeviceTypeInfoChangedEventHandler(object sender, String dtmId);
    public delegate void DTMNavigationEventHandler(object sender, String dtmId);
    public delegate void DTMDataListChangedEventHandler(object sender, String dtmId);
    public delegate void DTMFunctionFinishedEventHandler(object sender, String dtmId, String functionId, Boolean success);

    public delegate void CustomAttributeChangedEventHandler(object sender, String attributeName);
    public delegate void CustomAttributeAddedEventHandler(object sender, String attributeName);
    public delegate void CustomAttributeRemovedEventHandler(object sender, String attributeName);

    public delegate void TopologyNodeExportErrorEventHandler(object sender, String nodeId, RuntimeFrameException occurredException);
    public delegate void TopologyNodeImportErrorEventHandler(object sender, String dtmTag, DTMDeviceTypeInfo dtmInfo, RuntimeFrameException occurredException);

    public delegate void DTMScanResultHandler(object sender, String dtmId, ScanResult result);
}
