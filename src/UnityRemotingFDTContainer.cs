/*
 * Declares the COM-visible dual interfaces through which a COM client drives an FDT container
 * runtime. IUnityFdtContainerFactory creates runtime objects such as frames, addresses, user info
 * and scan requests, and starts scans. It also connects event sinks: each Register method pairs a
 * runtime object interface with a matching IUnity…Events interface that the client implements, and
 * each has an Unregister counterpart taking the same two arguments. The remaining interfaces are
 * callback sinks keyed by fixed DispIds, plus small service interfaces for process memory figures,
 * directories, version comparison and fieldbus addresses. Everything here is declaration only, so
 * behaviour lives in the implementing classes.
 */
using System;
using System.Runtime.InteropServices;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using System.Security.Permissions;


namespace Zallanex.Electric.Unity
{
    #region Event Interfaces

    /// <summary>
    /// The Guid is the interface identity COM clients bind to, and the dual layout means
    /// early-bound callers depend on member order, so reordering, inserting or removing members
    /// breaks them. Unlike the event interfaces below, these members carry no DispId, so their
    /// dispatch identifiers are not pinned explicitly.
    /// </summary>
    [ComVisible(true)]
    [Guid("246983C7-B3DB-4933-B013-63E9A9A6B30A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityFdtContainerFactory
    {
        /// <summary>
        /// Takes a plain object rather than a typed interface, so any object the factory handed out
        /// can be passed back through this one entry point.
        /// </summary>
        void Dispose(object objectToDispose);
        /// <summary>
        /// The frame's configuration arrives as a single XML string rather than as typed settings.
        /// </summary>
        RuntimeFrame CreateRuntimeFrame(String xmlConfiguration);
        DTMImportExportData CreateDtmImportExportData();
        DTMDeviceTypeInfo CreateDtmDeviceTypeInfo();
        ScanRequest CreateScanRequest();
        String RuntimeFramePath { get; }
        String RuntimeFrameVersion { get; }
        /// <summary>
        /// Both handlers have the same interface type and so receive the same single callback,
        /// DtmScanResultReceived. A client that needs to tell progress from completion must pass
        /// two distinct objects, because the callback signature carries nothing that distinguishes
        /// the two roles.
        /// </summary>
        void Scan(ICommChannelProxy proxy,
                 ScanRequest scanRequest,
                 IUnityScanResultHandler progressHandler,
                 IUnityScanResultHandler finishedHandler);
        BusAddress CreateBusAddress();
        /// <summary>
        /// Both parts of a child address are passed as strings, and the parent bus address is
        /// identified by text rather than by a BusAddress object.
        /// </summary>
        ChildBusAddress CreateChildBusAddress(String busAddress, String dtmId);
        /// <summary>
        /// Host, port and slave address are all strings, so any numeric parsing or range checking
        /// happens on the implementing side.
        /// </summary>
        ModbusTcpBusAddress CreateModbusTcpBusAddress(String tcpAddress, String tcpPort, String slaveAddress);
        UserInformation CreateUserInformation();
        /// <summary>
        /// First of the Register/Unregister pairs: the first argument is the event source and the
        /// second is the client sink whose interface matches that source's event set.
        /// </summary>
        void RegisterForRuntimeFrameEvents(IRuntimeFrame runtimeFrame, IUnityRuntimeFrameEvents client);
        void UnregisterFromRuntimeFrameEvents(IRuntimeFrame runtimeFrame, IUnityRuntimeFrameEvents client);
        void RegisterForFrameProjectEvents(IFrameProject frameProject, IUnityFrameProjectEvents client);
        void UnregisterFromFrameProjectEvents(IFrameProject frameProject, IUnityFrameProjectEvents client);
        void RegisterForDtmCatalogEvents(IDTMCatalog dtmCatalog, IUnityDtmCatalogEvents client);
        void UnregisterFromDtmCatalogEvents(IDTMCatalog dtmCatalog, IUnityDtmCatalogEvents client);
        void RegisterForTopologyEvents(ITopology topology, IUnityTopologyEvents client);
        void UnregisterFromTopologyEvents(ITopology topology, IUnityTopologyEvents client);
        void RegisterForDtmListEvents(IDTMList dtmList, IUnityDtmListEvents client);
        void UnregisterFromDtmListEvents(IDTMList dtmList, IUnityDtmListEvents client);
        void RegisterForDtmProxyEvents(IDTMProxy dtmProxy, IUnityDtmProxyEvents client);
        void UnregisterFromDtmProxyEvents(IDTMProxy dtmProxy, IUnityDtmProxyEvents client);

        /// <summary>
        /// Same pairing pattern continues for custom attributes, XML topology formatting and comm
        /// channel proxies.
        /// </summary>
        void RegisterForCustomAttributesEvents(ICustomAttributes customAttributes, IUnityCustomAttributesEvents client);
        void UnregisterFromCustomAttributesEvents(ICustomAttributes customAttributes, IUnityCustomAttributesEvents client);
        void RegisterForXmlTopologyFormatterEvents(IXMLTopologyFormatter xmlTopologyFormatter, IUnityXmlTopologyFormatterEvents client);
        void UnregisterFromXmlTopologyFormatterEvents(IXMLTopologyFormatter xmlTopologyFormatter, IUnityXmlTopologyFormatterEvents client);
        void RegisterForCommChannelProxyEvents(ICommChannelProxy commChannelProxy, IUnityCommChannelProxyEvents client);
        void UnregisterFromCommChannelProxyEvents(ICommChannelProxy commChannelProxy, IUnityCommChannelProxyEvents client);
        /// <summary>
        /// Unlike the Register methods, this one takes no client sink and only returns a
        /// DBRecordEvents object.
        /// </summary>
        DBRecordEvents CreateDbRecordEvents();
    }

    /// <summary>
    /// Sink for DTM list events. Almost every callback after Disposed identifies the affected DTM
    /// by its dtmId string, and sender is the raising object.
    /// </summary>
    [ComVisible(true)]
    [Guid("9FC08893-BFC7-4186-A4ED-E17A3F06B98A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityDtmListEvents
    {
        [DispId(1)]
        void Disposed(object sender);
        /// <summary>
        /// The CommunicationError travels with the new state, so a client can read why a state
        /// change happened in the same call.
        /// </summary>
        [DispId(2)]
        void DtmStateChanged(object sender, String dtmId, DTMStateEnum dtmState, CommunicationError error);
        [DispId(3)]
        void DtmChanged(object sender, String dtmId);
        [DispId(4)]
        void DtmFunctionChanged(object sender, String dtmId);
        [DispId(5)]
        void DtmParameterChanged(object sender, String dtmId);
        /// <summary>
        /// lockedByUser accompanies the lock flag, so the receiver learns both the new lock state
        /// and who holds it.
        /// </summary>
        [DispId(6)]
        void DtmLockChanged(object sender, String dtmId, Boolean locked, UserInformation lockedByUser);
        [DispId(7)]
        void DtmDownloadFinished(object sender, String dtmId, Boolean success);
        [DispId(8)]
        void DtmUploadFinished(object sender, String dtmId, Boolean success);
        /// <summary>
        /// Besides the Int32 progress value and message, the show flag is delivered, so visibility
        /// is decided per event.
        /// </summary>
        [DispId(9)]
        void DtmProgress(object sender, String dtmId, Int32 progress, String message, Boolean show);
        [DispId(10)]
        void DtmError(object sender, String dtmId, String message);
        [DispId(11)]
        void DtmPrint(object sender, String dtmId, String functionId);
        /// <summary>
        /// Start, entry and End share dtmId, which lets a client group the XML log entries it
        /// receives between a start and an end for the same DTM.
        /// </summary>
        [DispId(12)]
        void DtmAuditTrailStart(object sender, String dtmId);
        [DispId(13)]
        void DtmAuditTrail(object sender, String dtmId, String xmlLogEntry);
        [DispId(14)]
        void DtmAuditTrailEnd(object sender, String dtmId);
        [DispId(15)]
        void DtmChannelFunctionChanged(object sender, String dtmId, String channelPath);
        [DispId(16)]
        void DtmAdded(object sender, String dtmId);
        [DispId(17)]
        void DtmRemoved(object sender, String dtmId);
        /// <summary>
        /// Unlike its neighbours, this event carries a count of DTMs instead of a single dtmId.
        /// </summary>
        [DispId(18)]
        void DtmRunningChanged(object sender, Int32 dtmCount);
        /// <summary>
        /// Redundant DTM events identify the device by system tags and a channel path rather than
        /// by dtmId.
        /// </summary>
        [DispId(19)]
        void RedundantDtmAdded(object sender, String dtmSystemTag, String parentSystemTag, String channelPath);
        [DispId(20)]
        void RedundantDtmRemoved(object sender, String dtmSystemTag, String parentSystemTag, String channelPath);
        [DispId(21)]
        void DtmDeviceTypeInfoChanged(object sender, String dtmId);
        [DispId(22)]
        void DtmNavigation(object sender, String dtmId);
        [DispId(23)]
        void DtmInstanceDataListChanged(object sender, String dtmId);
        [DispId(24)]
        void DtmDeviceDataListChanged(object sender, String dtmId);
        [DispId(25)]
        void DtmFunctionFinished(object sender, String dtmId, String functionId, Boolean success);
    }

    /// <summary>
    /// Sink for DTM catalog events. Progress and the found-DTM notifications deliver typed
    /// event-argument objects instead of loose parameters.
    /// </summary>
    [ComVisible(true)]
    [Guid("E8FA0A7B-2463-4393-88FA-69023AEED599")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityDtmCatalogEvents
    {
        [DispId(1)]
        void Disposed(object sender);
        /// <summary>
        /// The outcome of an update arrives as a text message.
        /// </summary>
        [DispId(2)]
        void Updated(object sender, String resultMessage);
        [DispId(3)]
        void Changed(object sender);
        [DispId(4)]
        void Progress(object sender, ProgressEventArgs args);
        [DispId(5)]
        void BeforeUpdated(object sender, FoundDtmDeviceTypesEventArgs args);
        [DispId(6)]
        void FoundDtm(object sender, FoundDtmEventArgs args);
        [DispId(7)]
        void FoundDtmLoaded(object sender, FoundDtmLoadedEventArgs args);
        [DispId(8)]
        void DtmError(object sender, String dtmId, String message);
    }

    /// <summary>
    /// Sink for frame project events; LockChanged mirrors the per-DTM lock event but applies to the
    /// project as a whole.
    /// </summary>
    [ComVisible(true)]
    [Guid("B09B968D-3244-40d1-939A-52419DFC9291")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityFrameProjectEvents
    {
        [DispId(1)]
        void Disposed(object sender);
        [DispId(2)]
        void Progress(object sender, ProgressEventArgs args);
        [DispId(3)]
        void LockChanged(object sender, Boolean locked, UserInformation lockedByUser);
        [DispId(4)]
        void DataChanged(object sender);
    }


    /// <summary>
    /// Sink for runtime frame events, limited to disposal and progress.
    /// </summary>
    [ComVisible(true)]
    [Guid("C8592215-EF7B-4b77-B57C-41879689772B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityRuntimeFrameEvents
    {
        [DispId(1)]
        void Disposed(object sender);
        [DispId(2)]
        void Progress(object sender, ProgressEventArgs args);
    }

    /// <summary>
    /// One-method sink used for both the progress and the finished handler of Scan. The ScanResult
    /// is delivered per DTM id.
    /// </summary>
    [ComVisible(true)]
    [Guid("C3199CA8-21D8-40ca-96EB-ED38DECC785B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityScanResultHandler
    {
        [DispId(1)]
        void DtmScanResultReceived(object sender, String dtmId, ScanResult result);
    }

    /// <summary>
    /// Shares DispIds 1–15 with IUnityDtmListEvents for identically named members. The list
    /// interface's DtmAdded, DtmRemoved and DtmRunningChanged (16–18) are absent here, so later
    /// members shift down by three. For example, RedundantDtmAdded is DispId 19 on the list but 16
    /// here, and DtmFunctionFinished is 25 versus 22, so a dispatcher shared between both sinks
    /// cannot switch on DispId alone.
    /// </summary>
    [ComVisible(true)]
    [Guid("093692AA-D538-4e80-AF56-9055E422FA36")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityDtmProxyEvents
    {
        [DispId(1)]
        void Disposed(object sender);
        [DispId(2)]
        void DtmStateChanged(object sender, String dtmId, DTMStateEnum dtmState, CommunicationError error);
        [DispId(3)]
        void DtmChanged(object sender, String dtmId);
        [DispId(4)]
        void DtmFunctionChanged(object sender, String dtmId);
        [DispId(5)]
        void DtmParameterChanged(object sender, String dtmId);
        [DispId(6)]
        void DtmLockChanged(object sender, String dtmId, Boolean locked, UserInformation lockedByUser);
        [DispId(7)]
        void DtmDownloadFinished(object sender, String dtmId, Boolean success);
        [DispId(8)]
        void DtmUploadFinished(object sender, String dtmId, Boolean success);
        [DispId(9)]
        void DtmProgress(object sender, String dtmId, Int32 progress, String message, Boolean show);
        [DispId(10)]
        void DtmError(object sender, String dtmId, String message);
        [DispId(11)]
        void DtmPrint(object sender, String dtmId, String functionId);
        [DispId(12)]
        void DtmAuditTrailStart(object sender, String dtmId);
        [DispId(13)]
        void DtmAuditTrail(object sender, String dtmId, String xmlLogEntry);
        [DispId(14)]
        void DtmAuditTrailEnd(object sender, String dtmId);
        [DispId(15)]
        void DtmChannelFunctionChanged(object sender, String dtmId, String channelPath);
        [DispId(16)]
        void RedundantDtmAdded(object sender, String dtmSystemTag, String parentSystemTag, String channelPath);
        [DispId(17)]
        void RedundantDtmRemoved(object sender, String dtmSystemTag, String parentSystemTag, String channelPath);
        [DispId(18)]
        void DtmDeviceTypeInfoChanged(object sender, String dtmId);
        [DispId(19)]
        void DtmNavigation(object sender, String dtmId);
        [DispId(20)]
        void DtmInstanceDataListChanged(object sender, String dtmId);
        [DispId(21)]
        void DtmDeviceDataListChanged(object sender, String dtmId);
        [DispId(22)]
        void DtmFunctionFinished(object sender, String dtmId, String functionId, Boolean success);
    }
    /// <summary>
    /// Topology sink has no Disposed event. Node events identify nodes by string ids together with
    /// their parent.
    /// </summary>
    [ComVisible(true)]
    [Guid("F9DF41CC-21DA-4040-A31C-8FF1D567B360")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityTopologyEvents
    {
        [DispId(1)]
        void Progress(object sender, ProgressEventArgs args);
        [DispId(2)]
        void NodeAdded(object sender, String nodeId, String parentNodeId);
        [DispId(3)]
        void NodeRemoved(object sender, String nodeId, String parentNodeId);
        /// <summary>
        /// A move reports both the old and the new place as a pair of topology node id and channel
        /// id.
        /// </summary>
        [DispId(4)]
        void NodeMoved(object sender, String nodeId, String fromTopologyNodeId, String fromChannelId, String toTopologyNodeId, String toChannelId);
    }

    /// <summary>
    /// Formatter failures are delivered as exception objects passed into the callback rather than
    /// thrown, so one bad node can be reported while processing continues.
    /// </summary>
    [ComVisible(true)]
    [Guid("ACC0B126-7172-4fe6-8236-1F1CC6668D34")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityXmlTopologyFormatterEvents
    {
        [DispId(1)]
        void Progress(object sender, ProgressEventArgs args);
        [DispId(2)]
        void TopologyNodeExportError(object sender, String nodeId, OEMFDTContainer.Runtime.Exceptions.RuntimeFrameException occurredException);
        /// <summary>
        /// Import errors identify the entry by dtmTag plus its device type info, since no node id
        /// is passed here, whereas export errors use a nodeId.
        /// </summary>
        [DispId(3)]
        void TopologyNodeImportError(object sender, String dtmTag, DTMDeviceTypeInfo dtmInfo, OEMFDTContainer.Runtime.Exceptions.RuntimeFrameException occurredException);
    }

    /// <summary>
    /// Its single member has the same signature as DtmChannelFunctionChanged on the DTM list and
    /// proxy sinks, but sits at DispId 1 here instead of 15.
    /// </summary>
    [ComVisible(true)]
    [Guid("76C81254-856A-41d5-8203-6788EE2570B9")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityCommChannelProxyEvents
    {

        [DispId(1)]
        void DtmChannelFunctionChanged(object sender, String dtmId, String channelPath);
    }

    /// <summary>
    /// Custom attribute changes are reported by attribute name only, so a receiver must query the
    /// source to read the new value.
    /// </summary>
    [ComVisible(true)]
    [Guid("0E959209-87F2-48e8-A9C3-2C533F2A3F88")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityCustomAttributesEvents
    {
        [DispId(1)]
        void CustomAttributeChanged(object sender, String attributeName);
        [DispId(2)]
        void CustomAttributeAdded(object sender, String attributeName);
        [DispId(3)]
        void CustomAttributeRemoved(object sender, String attributeName);
    }
    #endregion

    /// <summary>
    /// Late-bound helper factory whose creation methods return plain object, so callers cast or use
    /// dispatch on the result.
    /// </summary>
    [ComVisible(true)]
    [Guid("FD163D4C-9363-4e5a-B1B1-7A565BAD29D1")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityGenericFdtContainerFactory
    {
        [DispId(1)]
        object CreateObjectFromTypeName(String strTypeName);

        [DispId(2)]
        string GetProcessNameFromProcessId(int iProcess);

        /// <summary>
        /// Because the return value is an object, error text is passed back through the ref string
        /// parameter. The schema path and device type info are supplied by the caller.
        /// </summary>
        [DispId(3)]
        object CreateScanResultObjectFromXmlFile(String strFullFileName, String strFdtDtmSchemaPath, DTMDeviceTypeInfo objDTMDeviceTypeInfo, ref String strErrorMsg);

        /// <summary>
        /// Returns an int comparison of two version strings. The sign convention is set by the
        /// implementation, not by this declaration.
        /// </summary>
        [DispId(4)]
        int CompareFdtVersion(String sFdtVersionRef, String sFdtVersionToCompare);
    }


    /// <summary>
    /// Per-process memory queries keyed by an int process id. Min and max working set are
    /// pointer-sized IntPtr while the other figures are Int64, matching the types of the
    /// corresponding System.Diagnostics.Process properties.
    /// </summary>
    [ComVisible(true)]
    [Guid("85E91D6B-FBDA-4e36-8D92-2C71688946C3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityMemoryServices
    {
        [DispId(1)]
        String GetProcessName(int iProcess);

        [DispId(2)]
        IntPtr GetMaxWorkingSet(int iProcess);

        [DispId(3)]
        IntPtr GetMinWorkingSet(int iProcess);

        [DispId(4)]
        Int64 GetPagedMemorySize(int iProcess);

        [DispId(5)]
        Int64 GetPagedSystemMemorySize(int iProcess);

        [DispId(6)]
        Int64 GetPeakPagedMemorySize(int iProcess);

        [DispId(7)]
        Int64 GetPeakVirtualMemorySize(int iProcess);

        [DispId(8)]
        Int64 GetPeakWorkingSet(int iProcess);

        [DispId(9)]
        Int64 GetPrivateMemorySize(int iProcess);

        [DispId(10)]
        Int64 GetVirtualMemorySize(int iProcess);

        [DispId(11)]
        Int64 GetWorkingSet(int iProcess);

        [DispId(12)]
        Int64 GetNonPagedSystemMemorySize(int iProcess);

        /// <summary>
        /// Takes no process id, so it reports a figure for the calling environment rather than for
        /// a chosen process.
        /// </summary>
        [DispId(13)]
        Int64 GetEnvironmentWorkingSet();
    }

    /// <summary>
    /// Directory helpers taking path strings; the member names are part of the COM contract, so
    /// renaming them breaks late-bound callers that look members up by name.
    /// </summary>
    [ComVisible(true)]
    [Guid("73AFC849-0DFF-4021-B984-1B5967A05D5B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityFileDirServices
    {
        [DispId(1)]
        Boolean IsDirectoryExist(String sDirName);

        [DispId(2)]
        void CreateDirtectory(String sDirName);

        [DispId(3)]
        void DeleteDirtectory(String sDirName);

        [DispId(4)]
        void RenameDirtectory(String sDirOldName, String sDirNewName);
    }

    /// <summary>
    /// Compares two fieldbus addresses given as strings. The result is pointer-sized, and its
    /// meaning is not fixed by the declaration.
    /// </summary>
    [ComVisible(true)]
    [Guid("6308AC38-2A01-46df-8B00-87EB92A17D84")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUnityFdtServices
    {
        [DispId(1)]
        IntPtr CompareFieldbusAddress(String sAd1, String sAd2);
    }


}
