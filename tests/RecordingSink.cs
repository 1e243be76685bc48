/*
 * Records the events that reach it as strings in Calls, in the order they arrive, so tests can
 * compare them with expected lists. Every event method appends its own method name through nameof,
 * whatever its arguments, while the scan handler appends the DTM id and keeps the result in
 * ScanResults. One instance implements every sink interface, so the same object can be registered
 * on every kind of source in a single test, and tests clear Calls between checks.
 */
using System.Collections.Generic;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;

namespace Zallanex.Electric.Unity.Tests
{
    /// <summary>
    /// Plays the calling tool's sinks: records the name of every event it receives.
    /// </summary>
    internal class RecordingSink : IUnityRuntimeFrameEvents, IUnityFrameProjectEvents, IUnityDtmCatalogEvents,
        IUnityTopologyEvents, IUnityDtmListEvents, IUnityDtmProxyEvents, IUnityCustomAttributesEvents,
        IUnityXmlTopologyFormatterEvents, IUnityCommChannelProxyEvents, IUnityScanResultHandler
    {
        /// <summary>
        /// Duplicates are kept, so an event delivered twice appears twice; nothing in this class
        /// clears the list.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Filled only by scan results, one entry per call, in step with the DTM ids added to
        /// Calls; tests check these entries by reference.
        /// </summary>
        public readonly List<ScanResult> ScanResults = new List<ScanResult>();

        /// <summary>
        /// A single method satisfies every implemented interface that declares this signature, so
        /// Calls cannot tell which source raised Disposed or Progress.
        /// </summary>
        public void Disposed(object sender) => Calls.Add(nameof(Disposed));
        public void Progress(object sender, ProgressEventArgs args) => Calls.Add(nameof(Progress));
        public void LockChanged(object sender, bool locked, UserInformation lockedByUser) => Calls.Add(nameof(LockChanged));
        public void DataChanged(object sender) => Calls.Add(nameof(DataChanged));
        public void Updated(object sender, string resultMessage) => Calls.Add(nameof(Updated));
        public void Changed(object sender) => Calls.Add(nameof(Changed));
        public void BeforeUpdated(object sender, FoundDtmDeviceTypesEventArgs args) => Calls.Add(nameof(BeforeUpdated));
        public void FoundDtm(object sender, FoundDtmEventArgs args) => Calls.Add(nameof(FoundDtm));
        public void FoundDtmLoaded(object sender, FoundDtmLoadedEventArgs args) => Calls.Add(nameof(FoundDtmLoaded));
        public void DtmError(object sender, string dtmId, string message) => Calls.Add(nameof(DtmError));
        public void NodeAdded(object sender, string nodeId, string parentNodeId) => Calls.Add(nameof(NodeAdded));
        public void NodeRemoved(object sender, string nodeId, string parentNodeId) => Calls.Add(nameof(NodeRemoved));
        public void NodeMoved(object sender, string nodeId, string fromTopologyNodeId, string fromChannelId, string toTopologyNodeId, string toChannelId) => Calls.Add(nameof(NodeMoved));
        /// <summary>
        /// The recorded names use the Dtm spelling rather than the DTM of the event fields, and the
        /// tests' expected strings depend on it; renaming a method changes what it records.
        /// </summary>
        public void DtmStateChanged(object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error) => Calls.Add(nameof(DtmStateChanged));
        public void DtmChanged(object sender, string dtmId) => Calls.Add(nameof(DtmChanged));
        public void DtmFunctionChanged(object sender, string dtmId) => Calls.Add(nameof(DtmFunctionChanged));
        public void DtmParameterChanged(object sender, string dtmId) => Calls.Add(nameof(DtmParameterChanged));
        public void DtmLockChanged(object sender, string dtmId, bool locked, UserInformation lockedByUser) => Calls.Add(nameof(DtmLockChanged));
        public void DtmDownloadFinished(object sender, string dtmId, bool success) => Calls.Add(nameof(DtmDownloadFinished));
        public void DtmUploadFinished(object sender, string dtmId, bool success) => Calls.Add(nameof(DtmUploadFinished));
        public void DtmProgress(object sender, string dtmId, int progress, string message, bool show) => Calls.Add(nameof(DtmProgress));
        public void DtmPrint(object sender, string dtmId, string functionId) => Calls.Add(nameof(DtmPrint));
        public void DtmAuditTrailStart(object sender, string dtmId) => Calls.Add(nameof(DtmAuditTrailStart));
        public void DtmAuditTrail(object sender, string dtmId, string xmlLogEntry) => Calls.Add(nameof(DtmAuditTrail));
        public void DtmAuditTrailEnd(object sender, string dtmId) => Calls.Add(nameof(DtmAuditTrailEnd));
        public void DtmChannelFunctionChanged(object sender, string dtmId, string channelPath) => Calls.Add(nameof(DtmChannelFunctionChanged));
        /// <summary>
        /// These three serve only the DTM list, on top of the proxy events it shares.
        /// </summary>
        public void DtmAdded(object sender, string dtmId) => Calls.Add(nameof(DtmAdded));
        public void DtmRemoved(object sender, string dtmId) => Calls.Add(nameof(DtmRemoved));
        public void DtmRunningChanged(object sender, int dtmCount) => Calls.Add(nameof(DtmRunningChanged));
        public void RedundantDtmAdded(object sender, string dtmSystemTag, string parentSystemTag, string channelPath) => Calls.Add(nameof(RedundantDtmAdded));
        public void RedundantDtmRemoved(object sender, string dtmSystemTag, string parentSystemTag, string channelPath) => Calls.Add(nameof(RedundantDtmRemoved));
        public void DtmDeviceTypeInfoChanged(object sender, string dtmId) => Calls.Add(nameof(DtmDeviceTypeInfoChanged));
        public void DtmNavigation(object sender, string dtmId) => Calls.Add(nameof(DtmNavigation));
        /// <summary>
        /// Instance and device data-list changes share one delegate type but reach separate
        /// methods, so their recorded names stay distinct.
        /// </summary>
        public void DtmInstanceDataListChanged(object sender, string dtmId) => Calls.Add(nameof(DtmInstanceDataListChanged));
        public void DtmDeviceDataListChanged(object sender, string dtmId) => Calls.Add(nameof(DtmDeviceDataListChanged));
        public void DtmFunctionFinished(object sender, string dtmId, string functionId, bool success) => Calls.Add(nameof(DtmFunctionFinished));
        /// <summary>
        /// Prefixed with CustomAttribute, unlike the AttributeChanged, AttributeAdded and
        /// AttributeRemoved fields that feed them.
        /// </summary>
        public void CustomAttributeChanged(object sender, string attributeName) => Calls.Add(nameof(CustomAttributeChanged));
        public void CustomAttributeAdded(object sender, string attributeName) => Calls.Add(nameof(CustomAttributeAdded));
        public void CustomAttributeRemoved(object sender, string attributeName) => Calls.Add(nameof(CustomAttributeRemoved));
        /// <summary>
        /// The exception is not read, so tests may pass null for it.
        /// </summary>
        public void TopologyNodeExportError(object sender, string nodeId, RuntimeFrameException occurredException) => Calls.Add(nameof(TopologyNodeExportError));
        public void TopologyNodeImportError(object sender, string dtmTag, DTMDeviceTypeInfo dtmInfo, RuntimeFrameException occurredException) => Calls.Add(nameof(TopologyNodeImportError));

        public void DtmScanResultReceived(object sender, string dtmId, ScanResult result)
        {
            // Records the DTM id, not a method name, so a scan shows in Calls as the id of the
            // scanned channel, such as "comm-dtm".
            Calls.Add(dtmId);
            ScanResults.Add(result);
        }
    }
}
