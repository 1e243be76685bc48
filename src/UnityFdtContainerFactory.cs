/*
 * Lets COM callers create and connect objects of the OEMFDTContainer runtime, and adds a few
 * helpers for files, processes, versions and fieldbus addresses. The event methods work in
 * Register/Unregister pairs: each reads the Events object of a runtime object and adds or removes
 * one delegate per client method, so the same client object must be passed to both calls. A
 * simulated fieldbus scan enters through CreateScanResultObjectFromXmlFile and goes either
 * straight to CreateScanResultObjectFromScanIdentXmlFile or first through an XSL transform into a
 * temporary file, which is read the same way and then deleted. Failures on that path return null
 * with a message in the ref string instead of throwing. The class keeps no instance fields; its
 * only stored state is the static compiled regex that CompareFdtVersion uses to pull numbers out
 * of version parts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;

namespace Zallanex.Electric.Unity
{
    /// <summary>
    /// COM-creatable by ProgId, and the Guid fixes the CLSID that COM clients look up.
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM callers reach
    /// the object only through the listed interfaces. Most members are explicit interface
    /// implementations, so managed code must also cast to the right interface before calling them;
    /// only the directory helpers near the end are public on the class itself.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Zallanex.Unity.FdtContainerFactory")]
    [Guid("79F2CADA-897A-4ada-90DF-7C6778AFAFB5")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class UnityFdtContainerFactory : IUnityFdtContainerFactory, IUnityGenericFdtContainerFactory, IUnityMemoryServices, IUnityFdtServices, IUnityFileDirServices
    {
        #region IUnityFdtContainerFactory members

        #region Properties

        /// <summary>
        /// Assembly.Location is the disk path the runtime assembly was loaded from, read from the
        /// assembly that defines IRuntimeFrame. That is the same assembly CreateObjectFromTypeName
        /// searches.
        /// </summary>
        string IUnityFdtContainerFactory.RuntimeFramePath => typeof(OEMFDTContainer.Runtime.IRuntimeFrame).Assembly.Location;

        string IUnityFdtContainerFactory.RuntimeFrameVersion => typeof(OEMFDTContainer.Runtime.IRuntimeFrame).Assembly.GetName().Version.ToString();

        #endregion

        /// <summary>
        /// Lets a COM caller release a managed object at a chosen moment instead of waiting for
        /// garbage collection. A null argument is an error, but an object that does not implement
        /// IDisposable is accepted and left alone.
        /// </summary>
        void IUnityFdtContainerFactory.Dispose(object objectToDispose)
        {
            if (objectToDispose == null)
                throw new ArgumentNullException("objectToDispose");

            // The as-cast gives null for any type without IDisposable, so the method returns
            // quietly for such objects instead of throwing.
            IDisposable disposable = objectToDispose as IDisposable;
            if (disposable == null)
                return;

            disposable.Dispose();
        }

        /// <summary>
        /// The configuration XML is handed to the RuntimeFrame constructor as given. Nothing is
        /// checked here, so anything the constructor throws for bad XML reaches the caller
        /// unchanged.
        /// </summary>
        OEMFDTContainer.Runtime.RuntimeFrame IUnityFdtContainerFactory.CreateRuntimeFrame(string xmlConfiguration)
        {
            OEMFDTContainer.Runtime.RuntimeFrame runtimeFrame = new OEMFDTContainer.Runtime.RuntimeFrame(xmlConfiguration);
            return runtimeFrame;
        }

        /// <summary>
        /// This and the following Create methods each call one runtime constructor and return the
        /// new object. A caller that holds only this factory's interface uses them to get runtime
        /// instances, then fills them in through their own members.
        /// </summary>
        OEMFDTContainer.Runtime.DTMImportExportData IUnityFdtContainerFactory.CreateDtmImportExportData()
        {
            OEMFDTContainer.Runtime.DTMImportExportData data = new OEMFDTContainer.Runtime.DTMImportExportData();
            return data;
        }

        OEMFDTContainer.Runtime.DTMDeviceTypeInfo IUnityFdtContainerFactory.CreateDtmDeviceTypeInfo()
        {
            OEMFDTContainer.Runtime.DTMDeviceTypeInfo deviceTypeInfo = new OEMFDTContainer.Runtime.DTMDeviceTypeInfo();
            return deviceTypeInfo;
        }

        OEMFDTContainer.Runtime.ScanRequest IUnityFdtContainerFactory.CreateScanRequest()
        {
            OEMFDTContainer.Runtime.ScanRequest scanRequest = new OEMFDTContainer.Runtime.ScanRequest();
            return scanRequest;
        }

        OEMFDTContainer.Runtime.BusAddress IUnityFdtContainerFactory.CreateBusAddress()
        {
            OEMFDTContainer.Runtime.BusAddress busAddress = new OEMFDTContainer.Runtime.BusAddress();
            return busAddress;
        }

        /// <summary>
        /// The bus address and DTM id strings go to the constructor exactly as given. Neither is
        /// checked or parsed here.
        /// </summary>
        OEMFDTContainer.Runtime.ChildBusAddress IUnityFdtContainerFactory.CreateChildBusAddress(string busAddress, string dtmId)
        {
            OEMFDTContainer.Runtime.ChildBusAddress childBusAddress = new OEMFDTContainer.Runtime.ChildBusAddress(busAddress, dtmId);
            return childBusAddress;
        }

        /// <summary>
        /// The port is passed on as a string, with no numeric parsing here. The first constructor
        /// argument is always null in this factory; only the address, port and slave address come
        /// from the caller.
        /// </summary>
        OEMFDTContainer.Runtime.ModbusTcpBusAddress IUnityFdtContainerFactory.CreateModbusTcpBusAddress(string tcpAddress, string tcpPort, string slaveAddress)
        {
            OEMFDTContainer.Runtime.ModbusTcpBusAddress modbusTcpBusAddress = new OEMFDTContainer.Runtime.ModbusTcpBusAddress(null, tcpAddress, tcpPort, slaveAddress);
            return modbusTcpBusAddress;
        }
   
        OEMFDTContainer.Runtime.UserInformation IUnityFdtContainerFactory.CreateUserInformation()
        {
            OEMFDTContainer.Runtime.UserInformation userInformation = new OEMFDTContainer.Runtime.UserInformation();
            return userInformation;
        }

		/// <summary>
		/// DBRecordEvents is built with its parameterless constructor and returned without being
		/// attached to anything; connecting it is left to the caller.
		/// </summary>
		OEMFDTContainer.Runtime.Callbacks.DBRecordEvents IUnityFdtContainerFactory.CreateDbRecordEvents()
		{
			OEMFDTContainer.Runtime.Callbacks.DBRecordEvents dbRecordEvents = new OEMFDTContainer.Runtime.Callbacks.DBRecordEvents();
			return dbRecordEvents;
		}

		/// <summary>
		/// Starts a scan on the proxy with the caller's COM handlers wrapped as
		/// DTMScanResultHandler delegates. The finished handler is required and the progress
		/// handler is optional. Each delegate holds a reference to its handler object, so the
		/// handler stays reachable for as long as the proxy keeps the delegate.
		/// </summary>
		void IUnityFdtContainerFactory.Scan(OEMFDTContainer.Runtime.ICommChannelProxy proxy, OEMFDTContainer.Runtime.ScanRequest scanRequest, IUnityScanResultHandler progressHandler, IUnityScanResultHandler finishedHandler)
        {
            // All checks run before any delegate is built or the proxy is called, so a null
            // argument leaves the proxy untouched.
            if (proxy == null)
                throw new ArgumentNullException("proxy");

            if (scanRequest == null)
                throw new ArgumentNullException("scanRequest");

            if (finishedHandler == null)
                throw new ArgumentNullException("finishedHandler");

            // With no progress handler, this stays null and is passed to proxy.Scan as null.
            OEMFDTContainer.Runtime.DTMScanResultHandler progressHandlerCallback = null;
            if (progressHandler != null)
                progressHandlerCallback = new OEMFDTContainer.Runtime.DTMScanResultHandler(progressHandler.DtmScanResultReceived);

            // Bound to the DtmScanResultReceived method of the handler object that was passed in,
            // so results reach that same object.
            OEMFDTContainer.Runtime.DTMScanResultHandler finishedHandlerCallback = new OEMFDTContainer.Runtime.DTMScanResultHandler(finishedHandler.DtmScanResultReceived);

            // Whether Scan returns before the handlers are called is decided by the proxy, not
            // here.
            proxy.Scan(scanRequest, progressHandlerCallback, finishedHandlerCallback);
        }

        /// <summary>
        /// Adds one delegate per client method to the frame's Disposed and Progress events. Calling
        /// this twice with the same client adds each delegate twice, so the client gets every event
        /// twice until Unregister has also been called twice.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForRuntimeFrameEvents(OEMFDTContainer.Runtime.IRuntimeFrame runtimeFrame, IUnityRuntimeFrameEvents client)
        {
            if (runtimeFrame == null)
                throw new ArgumentNullException("runtimeFrame");

            if (client == null)
                throw new ArgumentNullException("client");

            // The Events object is read once, and every handler below is attached to that single
            // object.
            OEMFDTContainer.Runtime.RuntimeFrameEvents events = runtimeFrame.Events;
            
            events.Disposed += new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
        }

        /// <summary>
        /// Builds new delegates from the same client methods. Delegate equality compares the target
        /// object and the method, so these match the delegates added by
        /// RegisterForRuntimeFrameEvents only when the same client object is passed. A different
        /// client object leaves the original handlers attached.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromRuntimeFrameEvents(OEMFDTContainer.Runtime.IRuntimeFrame runtimeFrame, IUnityRuntimeFrameEvents client)
        {
            if (runtimeFrame == null)
                throw new ArgumentNullException("runtimeFrame");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.RuntimeFrameEvents events = runtimeFrame.Events;

            events.Disposed -= new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
        }

        /// <summary>
        /// Connects the client to the project's DataChanged, Disposed, LockChanged and Progress
        /// events. Any event added here must also be removed in UnregisterFromFrameProjectEvents,
        /// or the project keeps a reference to the client.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForFrameProjectEvents(OEMFDTContainer.Runtime.IFrameProject frameProject, IUnityFrameProjectEvents client)
        {
            if (frameProject == null)
                throw new ArgumentNullException("frameProject");

            if (client == null)
                throw new ArgumentNullException("client");

            // Every handler wraps a client method with the matching delegate type, so a client
            // signature that does not match its delegate fails when the delegate is created.
            OEMFDTContainer.Runtime.FrameProjectEvents events = frameProject.Events;

            events.DataChanged += new OEMFDTContainer.Runtime.FrameProjectDataChangedEventHandler(client.DataChanged);
            events.Disposed += new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.LockChanged += new OEMFDTContainer.Runtime.FrameProjectLockChangedEventHandler(client.LockChanged);
            events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
        }

        /// <summary>
        /// Removes the four delegates added for the project, matched by client object and method.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromFrameProjectEvents(OEMFDTContainer.Runtime.IFrameProject frameProject, IUnityFrameProjectEvents client)
        {
            if (frameProject == null)
                throw new ArgumentNullException("frameProject");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.FrameProjectEvents events = frameProject.Events;

            events.DataChanged -= new OEMFDTContainer.Runtime.FrameProjectDataChangedEventHandler(client.DataChanged);
            events.Disposed -= new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.LockChanged -= new OEMFDTContainer.Runtime.FrameProjectLockChangedEventHandler(client.LockChanged);
            events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
        }

        /// <summary>
        /// Connects the DTM catalog's eight events to client methods of the same names. DtmError
        /// and FoundDtm use the client's mixed-case names, not the DTM spelling of the event.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForDtmCatalogEvents(OEMFDTContainer.Runtime.IDTMCatalog dtmCatalog, IUnityDtmCatalogEvents client)
        {
            if (dtmCatalog == null)
                throw new ArgumentNullException("dtmCatalog");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.DTMCatalogEvents events = dtmCatalog.Events;

            // The event order here is alphabetical and matches the removal order in
            // UnregisterFromDtmCatalogEvents, which makes the two lists easy to compare when one
            // is changed.
            events.BeforeUpdated += new OEMFDTContainer.Runtime.DTMCatalogBeforeUpdatedEventHandler(client.BeforeUpdated);
            events.Changed += new OEMFDTContainer.Runtime.DTMCatalogChangedEventHandler(client.Changed);
            events.Disposed += new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.DtmError += new OEMFDTContainer.Runtime.DTMErrorEventHandler(client.DtmError);
            events.FoundDtm += new OEMFDTContainer.Runtime.DTMCatalogFoundDtmEventHandler(client.FoundDtm);
            events.FoundDtmLoaded += new OEMFDTContainer.Runtime.DTMCatalogFoundDtmLoadedEventHandler(client.FoundDtmLoaded);
            events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
            events.Updated += new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler(client.Updated);
        }

        /// <summary>
        /// Removes the catalog handlers one by one; each -= must name the same client method that
        /// the register call used.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromDtmCatalogEvents(OEMFDTContainer.Runtime.IDTMCatalog dtmCatalog, IUnityDtmCatalogEvents client)
        {
            if (dtmCatalog == null)
                throw new ArgumentNullException("dtmCatalog");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.DTMCatalogEvents events = dtmCatalog.Events;

            events.BeforeUpdated -= new OEMFDTContainer.Runtime.DTMCatalogBeforeUpdatedEventHandler(client.BeforeUpdated);
            events.Changed -= new OEMFDTContainer.Runtime.DTMCatalogChangedEventHandler(client.Changed);
            events.Disposed -= new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.DtmError -= new OEMFDTContainer.Runtime.DTMErrorEventHandler(client.DtmError);
            events.FoundDtm -= new OEMFDTContainer.Runtime.DTMCatalogFoundDtmEventHandler(client.FoundDtm);
            events.FoundDtmLoaded -= new OEMFDTContainer.Runtime.DTMCatalogFoundDtmLoadedEventHandler(client.FoundDtmLoaded);
            events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
            events.Updated -= new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler(client.Updated);
        }

        /// <summary>
        /// Connects node added, moved and removed notifications plus Progress for a topology.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForTopologyEvents(OEMFDTContainer.Runtime.ITopology topology, IUnityTopologyEvents client)
        {
            if (topology == null)
                throw new ArgumentNullException("topology");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.TopologyEvents events = topology.Events;

            events.NodeAdded += new OEMFDTContainer.Runtime.TopologyNodeAddedEventHandler(client.NodeAdded);
            events.NodeMoved += new OEMFDTContainer.Runtime.TopologyNodeMovedEventHandler(client.NodeMoved);
            events.NodeRemoved += new OEMFDTContainer.Runtime.TopologyNodeRemovedEventHandler(client.NodeRemoved);
            events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
        }

        /// <summary>
        /// Removes the four topology handlers that RegisterForTopologyEvents added for the same
        /// client object.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromTopologyEvents(OEMFDTContainer.Runtime.ITopology topology, IUnityTopologyEvents client)
        {
            if (topology == null)
                throw new ArgumentNullException("topology");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.TopologyEvents events = topology.Events;

            events.NodeAdded -= new OEMFDTContainer.Runtime.TopologyNodeAddedEventHandler(client.NodeAdded);
            events.NodeMoved -= new OEMFDTContainer.Runtime.TopologyNodeMovedEventHandler(client.NodeMoved);
            events.NodeRemoved -= new OEMFDTContainer.Runtime.TopologyNodeRemovedEventHandler(client.NodeRemoved);
            events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
        }

        /// <summary>
        /// The list version adds DTMAdded, DTMRemoved and DTMRunningChanged on top of the handlers
        /// that the DTM proxy version wires up, so an IUnityDtmListEvents client has to provide
        /// those methods as well.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForDtmListEvents(OEMFDTContainer.Runtime.IDTMList dtmList, IUnityDtmListEvents client)
        {
            if (dtmList == null)
                throw new ArgumentNullException("dtmList");

            if (client == null)
                throw new ArgumentNullException("client");

            // Event names use DTM in capitals and the client methods use Dtm, for example DTMAdded
            // goes to client.DtmAdded.
            OEMFDTContainer.Runtime.DTMListEvents events = dtmList.Events;

            events.Disposed += new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.DTMAdded += new OEMFDTContainer.Runtime.DTMListAddedEventHandler(client.DtmAdded);
            events.DTMAuditTrail += new OEMFDTContainer.Runtime.DTMAuditTrailEventHandler(client.DtmAuditTrail);
            events.DTMAuditTrailEnd += new OEMFDTContainer.Runtime.DTMAuditTrailEndEventHandler(client.DtmAuditTrailEnd);
            events.DTMAuditTrailStart += new OEMFDTContainer.Runtime.DTMAuditTrailStartEventHandler(client.DtmAuditTrailStart);
            events.DTMChanged += new OEMFDTContainer.Runtime.DTMChangedEventHandler(client.DtmChanged);
            events.DTMChannelFunctionChanged += new OEMFDTContainer.Runtime.DTMChannelFunctionChangedEventHandler(client.DtmChannelFunctionChanged);
            events.DTMDeviceDataListChanged += new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmDeviceDataListChanged);
            events.DTMDeviceTypeInfoChanged += new OEMFDTContainer.Runtime.DTMDeviceTypeInfoChangedEventHandler(client.DtmDeviceTypeInfoChanged);
            events.DTMDownloadFinished += new OEMFDTContainer.Runtime.DTMDownloadFinishedEventHandler(client.DtmDownloadFinished);
            events.DTMError += new OEMFDTContainer.Runtime.DTMErrorEventHandler(client.DtmError);
            events.DTMFunctionChanged += new OEMFDTContainer.Runtime.DTMFunctionChangedEventHandler(client.DtmFunctionChanged);
            events.DTMFunctionFinished += new OEMFDTContainer.Runtime.DTMFunctionFinishedEventHandler(client.DtmFunctionFinished);
            events.DTMInstanceDataListChanged += new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmInstanceDataListChanged);
            events.DTMLockChanged += new OEMFDTContainer.Runtime.DTMLockChangedEventHandler(client.DtmLockChanged);
            events.DTMNavigation += new OEMFDTContainer.Runtime.DTMNavigationEventHandler(client.DtmNavigation);
            events.DTMParameterChanged += new OEMFDTContainer.Runtime.DTMParameterChangedEventHandler(client.DtmParameterChanged);
            events.DTMPrint += new OEMFDTContainer.Runtime.DTMPrintEventHandler(client.DtmPrint);
            events.DTMProgress += new OEMFDTContainer.Runtime.DTMProgressEventHandler(client.DtmProgress);
            events.DTMRemoved += new OEMFDTContainer.Runtime.DTMListRemovedEventHandler(client.DtmRemoved);
            // This delegate type is named DTMRunningChangedHandler, without the EventHandler
            // suffix the other delegate types carry.
            events.DTMRunningChanged += new OEMFDTContainer.Runtime.DTMRunningChangedHandler(client.DtmRunningChanged);
            events.DTMStateChanged += new OEMFDTContainer.Runtime.DTMStateChangedEventHandler(client.DtmStateChanged);
            events.DTMUploadFinished += new OEMFDTContainer.Runtime.DTMUploadFinishedEventHandler(client.DtmUploadFinished);
            events.RedundantDTMAdded += new OEMFDTContainer.Runtime.RedundantDTMAddedEventHandler(client.RedundantDtmAdded);
            events.RedundantDTMRemoved += new OEMFDTContainer.Runtime.RedundantDTMRemovedEventHandler(client.RedundantDtmRemoved);
        }

        /// <summary>
        /// Must stay in step with RegisterForDtmListEvents: an event left out here keeps its
        /// delegate, and with it the client, attached to the list.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromDtmListEvents(OEMFDTContainer.Runtime.IDTMList dtmList, IUnityDtmListEvents client)
        {
            if (dtmList == null)
                throw new ArgumentNullException("dtmList");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.DTMListEvents events = dtmList.Events;

            events.Disposed -= new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.DTMAdded -= new OEMFDTContainer.Runtime.DTMListAddedEventHandler(client.DtmAdded);
            events.DTMAuditTrail -= new OEMFDTContainer.Runtime.DTMAuditTrailEventHandler(client.DtmAuditTrail);
            events.DTMAuditTrailEnd -= new OEMFDTContainer.Runtime.DTMAuditTrailEndEventHandler(client.DtmAuditTrailEnd);
            events.DTMAuditTrailStart -= new OEMFDTContainer.Runtime.DTMAuditTrailStartEventHandler(client.DtmAuditTrailStart);
            events.DTMChanged -= new OEMFDTContainer.Runtime.DTMChangedEventHandler(client.DtmChanged);
            events.DTMChannelFunctionChanged -= new OEMFDTContainer.Runtime.DTMChannelFunctionChangedEventHandler(client.DtmChannelFunctionChanged);
            events.DTMDeviceDataListChanged -= new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmDeviceDataListChanged);
            events.DTMDeviceTypeInfoChanged -= new OEMFDTContainer.Runtime.DTMDeviceTypeInfoChangedEventHandler(client.DtmDeviceTypeInfoChanged);
            events.DTMDownloadFinished -= new OEMFDTContainer.Runtime.DTMDownloadFinishedEventHandler(client.DtmDownloadFinished);
            events.DTMError -= new OEMFDTContainer.Runtime.DTMErrorEventHandler(client.DtmError);
            events.DTMFunctionChanged -= new OEMFDTContainer.Runtime.DTMFunctionChangedEventHandler(client.DtmFunctionChanged);
            events.DTMFunctionFinished -= new OEMFDTContainer.Runtime.DTMFunctionFinishedEventHandler(client.DtmFunctionFinished);
            events.DTMInstanceDataListChanged -= new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmInstanceDataListChanged);
            events.DTMLockChanged -= new OEMFDTContainer.Runtime.DTMLockChangedEventHandler(client.DtmLockChanged);
            events.DTMNavigation -= new OEMFDTContainer.Runtime.DTMNavigationEventHandler(client.DtmNavigation);
            events.DTMParameterChanged -= new OEMFDTContainer.Runtime.DTMParameterChangedEventHandler(client.DtmParameterChanged);
            events.DTMPrint -= new OEMFDTContainer.Runtime.DTMPrintEventHandler(client.DtmPrint);
            events.DTMProgress -= new OEMFDTContainer.Runtime.DTMProgressEventHandler(client.DtmProgress);
            events.DTMRemoved -= new OEMFDTContainer.Runtime.DTMListRemovedEventHandler(client.DtmRemoved);
            events.DTMRunningChanged -= new OEMFDTContainer.Runtime.DTMRunningChangedHandler(client.DtmRunningChanged);
            events.DTMStateChanged -= new OEMFDTContainer.Runtime.DTMStateChangedEventHandler(client.DtmStateChanged);
            events.DTMUploadFinished -= new OEMFDTContainer.Runtime.DTMUploadFinishedEventHandler(client.DtmUploadFinished);
            events.RedundantDTMAdded -= new OEMFDTContainer.Runtime.RedundantDTMAddedEventHandler(client.RedundantDtmAdded);
            events.RedundantDTMRemoved -= new OEMFDTContainer.Runtime.RedundantDTMRemovedEventHandler(client.RedundantDtmRemoved);
        }

        /// <summary>
        /// Wires the same DTM events as the list version except DTMAdded, DTMRemoved and
        /// DTMRunningChanged, which this proxy registration leaves out.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForDtmProxyEvents(OEMFDTContainer.Runtime.IDTMProxy dtmProxy, IUnityDtmProxyEvents client)
        {
            if (dtmProxy == null)
                throw new ArgumentNullException("dtmProxy");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.DTMProxyEvents events = dtmProxy.Events;

            events.Disposed += new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.DTMAuditTrail += new OEMFDTContainer.Runtime.DTMAuditTrailEventHandler(client.DtmAuditTrail);
            events.DTMAuditTrailEnd += new OEMFDTContainer.Runtime.DTMAuditTrailEndEventHandler(client.DtmAuditTrailEnd);
            events.DTMAuditTrailStart += new OEMFDTContainer.Runtime.DTMAuditTrailStartEventHandler(client.DtmAuditTrailStart);
            events.DTMChanged += new OEMFDTContainer.Runtime.DTMChangedEventHandler(client.DtmChanged);
            events.DTMChannelFunctionChanged += new OEMFDTContainer.Runtime.DTMChannelFunctionChangedEventHandler(client.DtmChannelFunctionChanged);
            events.DTMDeviceDataListChanged += new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmDeviceDataListChanged);
            events.DTMDeviceTypeInfoChanged += new OEMFDTContainer.Runtime.DTMDeviceTypeInfoChangedEventHandler(client.DtmDeviceTypeInfoChanged);
            events.DTMDownloadFinished += new OEMFDTContainer.Runtime.DTMDownloadFinishedEventHandler(client.DtmDownloadFinished);
            events.DTMError += new OEMFDTContainer.Runtime.DTMErrorEventHandler(client.DtmError);
            events.DTMFunctionChanged += new OEMFDTContainer.Runtime.DTMFunctionChangedEventHandler(client.DtmFunctionChanged);
            events.DTMFunctionFinished += new OEMFDTContainer.Runtime.DTMFunctionFinishedEventHandler(client.DtmFunctionFinished);
            events.DTMInstanceDataListChanged += new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmInstanceDataListChanged);
            events.DTMLockChanged += new OEMFDTContainer.Runtime.DTMLockChangedEventHandler(client.DtmLockChanged);
            events.DTMNavigation += new OEMFDTContainer.Runtime.DTMNavigationEventHandler(client.DtmNavigation);
            events.DTMParameterChanged += new OEMFDTContainer.Runtime.DTMParameterChangedEventHandler(client.DtmParameterChanged);
            events.DTMPrint += new OEMFDTContainer.Runtime.DTMPrintEventHandler(client.DtmPrint);
            events.DTMProgress += new OEMFDTContainer.Runtime.DTMProgressEventHandler(client.DtmProgress);
            events.DTMStateChanged += new OEMFDTContainer.Runtime.DTMStateChangedEventHandler(client.DtmStateChanged);
            events.DTMUploadFinished += new OEMFDTContainer.Runtime.DTMUploadFinishedEventHandler(client.DtmUploadFinished);
            events.RedundantDTMAdded += new OEMFDTContainer.Runtime.RedundantDTMAddedEventHandler(client.RedundantDtmAdded);
            events.RedundantDTMRemoved += new OEMFDTContainer.Runtime.RedundantDTMRemovedEventHandler(client.RedundantDtmRemoved);
        }

        /// <summary>
        /// Removes the proxy handlers; the list of events matches RegisterForDtmProxyEvents one for
        /// one.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromDtmProxyEvents(OEMFDTContainer.Runtime.IDTMProxy dtmProxy, IUnityDtmProxyEvents client)
        {
            if (dtmProxy == null)
                throw new ArgumentNullException("dtmProxy");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.DTMProxyEvents events = dtmProxy.Events;

            events.Disposed -= new OEMFDTContainer.Runtime.DisposedEventHandler(client.Disposed);
            events.DTMAuditTrail -= new OEMFDTContainer.Runtime.DTMAuditTrailEventHandler(client.DtmAuditTrail);
            events.DTMAuditTrailEnd -= new OEMFDTContainer.Runtime.DTMAuditTrailEndEventHandler(client.DtmAuditTrailEnd);
            events.DTMAuditTrailStart -= new OEMFDTContainer.Runtime.DTMAuditTrailStartEventHandler(client.DtmAuditTrailStart);
            events.DTMChanged -= new OEMFDTContainer.Runtime.DTMChangedEventHandler(client.DtmChanged);
            events.DTMChannelFunctionChanged -= new OEMFDTContainer.Runtime.DTMChannelFunctionChangedEventHandler(client.DtmChannelFunctionChanged);
            events.DTMDeviceDataListChanged -= new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmDeviceDataListChanged);
            events.DTMDeviceTypeInfoChanged -= new OEMFDTContainer.Runtime.DTMDeviceTypeInfoChangedEventHandler(client.DtmDeviceTypeInfoChanged);
            events.DTMDownloadFinished -= new OEMFDTContainer.Runtime.DTMDownloadFinishedEventHandler(client.DtmDownloadFinished);
            events.DTMError -= new OEMFDTContainer.Runtime.DTMErrorEventHandler(client.DtmError);
            events.DTMFunctionChanged -= new OEMFDTContainer.Runtime.DTMFunctionChangedEventHandler(client.DtmFunctionChanged);
            events.DTMFunctionFinished -= new OEMFDTContainer.Runtime.DTMFunctionFinishedEventHandler(client.DtmFunctionFinished);
            events.DTMInstanceDataListChanged -= new OEMFDTContainer.Runtime.DTMDataListChangedEventHandler(client.DtmInstanceDataListChanged);
            events.DTMLockChanged -= new OEMFDTContainer.Runtime.DTMLockChangedEventHandler(client.DtmLockChanged);
            events.DTMNavigation -= new OEMFDTContainer.Runtime.DTMNavigationEventHandler(client.DtmNavigation);
            events.DTMParameterChanged -= new OEMFDTContainer.Runtime.DTMParameterChangedEventHandler(client.DtmParameterChanged);
            events.DTMPrint -= new OEMFDTContainer.Runtime.DTMPrintEventHandler(client.DtmPrint);
            events.DTMProgress -= new OEMFDTContainer.Runtime.DTMProgressEventHandler(client.DtmProgress);
            events.DTMStateChanged -= new OEMFDTContainer.Runtime.DTMStateChangedEventHandler(client.DtmStateChanged);
            events.DTMUploadFinished -= new OEMFDTContainer.Runtime.DTMUploadFinishedEventHandler(client.DtmUploadFinished);
            events.RedundantDTMAdded -= new OEMFDTContainer.Runtime.RedundantDTMAddedEventHandler(client.RedundantDtmAdded);
            events.RedundantDTMRemoved -= new OEMFDTContainer.Runtime.RedundantDTMRemovedEventHandler(client.RedundantDtmRemoved);
        }

        /// <summary>
        /// The Attribute events are connected to client methods with a CustomAttribute prefix, so
        /// AttributeAdded goes to client.CustomAttributeAdded.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForCustomAttributesEvents(OEMFDTContainer.Runtime.ICustomAttributes customAttributes, IUnityCustomAttributesEvents client)
        {
            if (customAttributes == null)
                throw new ArgumentNullException("customAttributes");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.CustomAttributeEvents events = customAttributes.Events;

            events.AttributeAdded += new OEMFDTContainer.Runtime.CustomAttributeAddedEventHandler(client.CustomAttributeAdded);
            events.AttributeChanged += new OEMFDTContainer.Runtime.CustomAttributeChangedEventHandler(client.CustomAttributeChanged);
            events.AttributeRemoved += new OEMFDTContainer.Runtime.CustomAttributeRemovedEventHandler(client.CustomAttributeRemoved);
        }

        /// <summary>
        /// Removes the three custom attribute handlers that were added for the same client object.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromCustomAttributesEvents(OEMFDTContainer.Runtime.ICustomAttributes customAttributes, IUnityCustomAttributesEvents client)
        {
            if (customAttributes == null)
                throw new ArgumentNullException("customAttributes");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.CustomAttributeEvents events = customAttributes.Events;

            events.AttributeAdded -= new OEMFDTContainer.Runtime.CustomAttributeAddedEventHandler(client.CustomAttributeAdded);
            events.AttributeChanged -= new OEMFDTContainer.Runtime.CustomAttributeChangedEventHandler(client.CustomAttributeChanged);
            events.AttributeRemoved -= new OEMFDTContainer.Runtime.CustomAttributeRemovedEventHandler(client.CustomAttributeRemoved);
        }

        /// <summary>
        /// Connects Progress and the node export and import error events of the XML topology
        /// formatter to the client.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForXmlTopologyFormatterEvents(OEMFDTContainer.Runtime.IXMLTopologyFormatter xmlTopologyFormatter, IUnityXmlTopologyFormatterEvents client)
        {
            if (xmlTopologyFormatter == null)
                throw new ArgumentNullException("xmlTopologyFormatter");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.XMLTopologyFormatterEvents events = xmlTopologyFormatter.Events;

            events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
            events.TopologyNodeExportError += new OEMFDTContainer.Runtime.TopologyNodeExportErrorEventHandler(client.TopologyNodeExportError);
            events.TopologyNodeImportError += new OEMFDTContainer.Runtime.TopologyNodeImportErrorEventHandler(client.TopologyNodeImportError);
        }

        /// <summary>
        /// Detaches the formatter's three handlers from the client passed in.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromXmlTopologyFormatterEvents(OEMFDTContainer.Runtime.IXMLTopologyFormatter xmlTopologyFormatter, IUnityXmlTopologyFormatterEvents client)
        {
            if (xmlTopologyFormatter == null)
                throw new ArgumentNullException("xmlTopologyFormatter");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.XMLTopologyFormatterEvents events = xmlTopologyFormatter.Events;

            events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler(client.Progress);
            events.TopologyNodeExportError -= new OEMFDTContainer.Runtime.TopologyNodeExportErrorEventHandler(client.TopologyNodeExportError);
            events.TopologyNodeImportError -= new OEMFDTContainer.Runtime.TopologyNodeImportErrorEventHandler(client.TopologyNodeImportError);
        }

        /// <summary>
        /// Connects a single event, DTMChannelFunctionChanged, for the comm channel proxy.
        /// </summary>
        void IUnityFdtContainerFactory.RegisterForCommChannelProxyEvents(OEMFDTContainer.Runtime.ICommChannelProxy commChannelProxy, IUnityCommChannelProxyEvents client)
        {
            if (commChannelProxy == null)
                throw new ArgumentNullException("commChannelProxy");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.CommChannelProxyEvents events = commChannelProxy.Events;
            events.DTMChannelFunctionChanged += new OEMFDTContainer.Runtime.DTMChannelFunctionChangedEventHandler(client.DtmChannelFunctionChanged);
        }

        /// <summary>
        /// Removes the single DTMChannelFunctionChanged handler that
        /// RegisterForCommChannelProxyEvents added for the same client.
        /// </summary>
        void IUnityFdtContainerFactory.UnregisterFromCommChannelProxyEvents(OEMFDTContainer.Runtime.ICommChannelProxy commChannelProxy, IUnityCommChannelProxyEvents client)
        {
            if (commChannelProxy == null)
                throw new ArgumentNullException("commChannelProxy");

            if (client == null)
                throw new ArgumentNullException("client");

            OEMFDTContainer.Runtime.CommChannelProxyEvents events = commChannelProxy.Events;
            events.DTMChannelFunctionChanged -= new OEMFDTContainer.Runtime.DTMChannelFunctionChangedEventHandler(client.DtmChannelFunctionChanged);
        }
        #endregion

        #region IUnityGenericFdtContainerFactory members

        /// <summary>
        /// Creates an object by type name, looking only in the runtime assembly that defines
        /// IRuntimeFrame. The name must be the full, case-sensitive type name including its
        /// namespace. Assembly.CreateInstance calls the parameterless constructor, so a type
        /// without one throws MissingMethodException.
        /// </summary>
        object IUnityGenericFdtContainerFactory.CreateObjectFromTypeName(string strTypeName)
        {
            if (strTypeName == null)
                throw new ArgumentNullException("strTypeName");

            Assembly FdtAssembly = typeof(OEMFDTContainer.Runtime.IRuntimeFrame).Assembly;

            // CreateInstance returns null when the assembly has no type with that name, and the
            // next check turns that into an exception, so a caller never gets a null object back.
            object objCreated = FdtAssembly.CreateInstance(strTypeName);
            
            if (objCreated == null)
                throw new OutOfMemoryException();

            return objCreated;
        }

        /// <summary>
        /// Returns the file name of the process's main module, extension included, for example
        /// "app.exe". GetProcessName returns "app" for the same process. GetProcessById throws
        /// ArgumentException when no process with that id is running, and reading MainModule of
        /// another process can throw Win32Exception when access is refused.
        /// </summary>
        string IUnityGenericFdtContainerFactory.GetProcessNameFromProcessId(int iProcess)
        {
            Process objProcess = Process.GetProcessById(iProcess);
            if (objProcess != null)
                return objProcess.MainModule.ModuleName;

            return null;
        }

        /// <summary>
        /// Builds a ScanResult from an XML file so that a fieldbus scan can be simulated. A null
        /// result always comes with strErrorMsg set, and a non-null result leaves strErrorMsg as
        /// the caller passed it. The format is chosen by the first child of the root element:
        /// "scanident:ScanIdentifications" is read directly, while "ScanIdentifications" first goes
        /// through the bus category's XSL stylesheet.
        /// </summary>
        object IUnityGenericFdtContainerFactory.CreateScanResultObjectFromXmlFile(string strFullFileName, string strFdtDtmSchemaPath, OEMFDTContainer.Runtime.DTMDeviceTypeInfo objDTMDeviceTypeInfo, ref string strErrorMsg)
        {
            OEMFDTContainer.Runtime.ScanResult objScanResultToSend = null;
            try
            {
                // This check comes first, so a missing file is reported by name instead of by the
                // generic message from the catch.
                if (!File.Exists(strFullFileName))
                {
                    strErrorMsg = string.Format("{0} : file not exist.\nImpossible to simulate the Field bus discovery",strFullFileName);
                    return null;
                }

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities that the file
                // refers to.
                xmldoc.XmlResolver = null;
                xmldoc.Load(strFullFileName);

                if(xmldoc == null)
                {
                    strErrorMsg = string.Format("{0} Impossible to load xml file.\nImpossible to simulate the Field bus discovery", strFullFileName);
                    return null;
                }

                XmlElement xmlrootnode = xmldoc.DocumentElement;
                if (xmlrootnode == null)
                {
                    strErrorMsg = string.Format("Impossible to find protocol node form xml file.\nImpossible to simulate the Field bus discovery", "//scanident:ScanIdentifications");
                    return null;
                }

                // The expected element is a child of the root, not the root itself. XmlDocument
                // keeps comment nodes, so a comment placed before that element becomes FirstChild
                // and sends the file to the invalid-file branch.
                XmlNode xmlScan = xmlrootnode.FirstChild;
                if (xmlScan == null)
                {
                    strErrorMsg = string.Format("Impossible to find protocol node form xml file.\nImpossible to simulate the Field bus discovery", "//scanident:ScanIdentifications");
                    return null;
                }

                // The match is on the qualified name, prefix included. A document that uses the
                // same namespace under a different prefix does not match either branch.
                if (xmlScan.Name == "scanident:ScanIdentifications")
                {
                    // Only the file name is passed on, so this branch loads the file a second time
                    // inside CreateScanResultObjectFromScanIdentXmlFile.
                    objScanResultToSend = this.CreateScanResultObjectFromScanIdentXmlFile(strFullFileName, objDTMDeviceTypeInfo, ref strErrorMsg);
                }
                else if (xmlScan.Name == "ScanIdentifications")
                {
                    // The document and node that were already loaded are passed on; the stylesheet
                    // is then applied to the file on disk, not to this in-memory copy.
                    objScanResultToSend = this.CreateScanResultObjectFromScanResponseXmlFile(xmldoc, xmlScan, strFullFileName, strFdtDtmSchemaPath, objDTMDeviceTypeInfo, ref strErrorMsg);
                }
                else
                {
                    strErrorMsg = string.Format("Invalid scan result xml file.\nImpossible to simulate the Field bus discovery", strFullFileName);
                    return null;
                }
            }
            catch(Exception e)
            {
                // Any exception reaches this point, including the XmlException that Load throws
                // for malformed XML. It is replaced by a fixed message, so the exception's own
                // details do not reach the caller.
                strErrorMsg = "Error occur in CreateScanResultObjectFromXmlFile service.\nImpossible to simulate the Field bus discovery";
                return null;
            }

            return objScanResultToSend;
        }

        /// <summary>
        /// Returns 1 when the reference is newer, -1 when it is older and 0 when the two are equal.
        /// Both '.' and ',' separate parts, and empty parts are dropped, so "1..2" reads as 1.2.
        /// A version that cannot be read, or a null argument, throws instead of returning a result.
        /// </summary>
        int IUnityGenericFdtContainerFactory.CompareFdtVersion(string sFdtVersionRef, string sFdtVersionToCompare)
        {
            // The initial 0 is overwritten on every path that reaches the return, because any
            // failure rethrows instead of falling through.
            int iResultToReturn = 0;
            try
            {
                // A comma counts as a separator too, so "1,2" is read like "1.2".
                Char[] charSeparators = new Char[] { '.', ',' };

                string[] outStringRef = sFdtVersionRef.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                string[] outStringToCompare = sFdtVersionToCompare.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

                // Unused slots stay 0, so a shorter version string is padded with zeros. For
                // example, "1.5" becomes [1,5,0,0] and "1.4.9" becomes [1,4,9,0].
                int[] iVersionRef = new int[] { 0, 0, 0, 0 };
                int[] iVersionToCompare = new int[] { 0, 0, 0, 0 };

                for (int i = 0; i < outStringRef.Length; i++)
                {
                    // Only the first run of digits in each part is kept, so "2a" gives 2 and "rc3"
                    // gives 3. A part with no digits yields an empty match, Convert.ToInt32 throws
                    // on it, and the catch below passes that on to the caller. A string with more
                    // than four parts overflows the four-slot arrays and also ends in the catch.
                    iVersionRef[i] = Convert.ToInt32(regularVersion.Match(outStringRef[i]).Value);
                }
                // Same parsing for the second string: each part goes through the shared regex and
                // is stored at the same index as its position.
                for (int i = 0; i < outStringToCompare.Length; i++)
                {
                    iVersionToCompare[i] = Convert.ToInt32(regularVersion.Match(outStringToCompare[i]).Value);
                }

                // Create OEMFDTContainer.Runtime.FDTVersion object
                OEMFDTContainer.Runtime.FDTVersion FdtVersionRef = new OEMFDTContainer.Runtime.FDTVersion();
                // Init takes the four numbers in order, so slot 0 is the first part of the string.
                FdtVersionRef.Init(iVersionRef[0], iVersionRef[1], iVersionRef[2], iVersionRef[3]);

                OEMFDTContainer.Runtime.FDTVersion FdtVersionToCompare = new OEMFDTContainer.Runtime.FDTVersion();
                FdtVersionToCompare.Init(iVersionToCompare[0], iVersionToCompare[1], iVersionToCompare[2], iVersionToCompare[3]);

                // The result comes from FDTVersion's == and > operators. Equality is tested first
                // so that the > test only has to choose between 1 and -1; any pair that is neither
                // equal nor greater gives -1.
                if (FdtVersionRef == FdtVersionToCompare)
                    iResultToReturn = 0;
                else
                {
                    if (FdtVersionRef > FdtVersionToCompare)
                        iResultToReturn = 1;
                    else
                        iResultToReturn = -1;
                }
            }
            catch(Exception)
            {
                // Any failure here, a null argument included, reaches the caller, so that it is
                // never taken for "equal".
                throw;
            }

            return iResultToReturn;
        }
        #region private method

        /// <summary>
        /// Turns a "ScanIdentifications" file into the scanident format by applying the XSL
        /// stylesheet found under the schema folder for the file's bus category, then reads the
        /// result like any scanident file. The already-loaded node supplies the bus category, and
        /// the stylesheet is applied to the original file on disk.
        /// </summary>
        private OEMFDTContainer.Runtime.ScanResult CreateScanResultObjectFromScanResponseXmlFile(XmlDocument xmldoc, XmlNode xmlScanIdentNode, string strFullFileName, string strFdtDtmSchemaPath, OEMFDTContainer.Runtime.DTMDeviceTypeInfo dtmDeviceTypeInfo, ref string strErrorMsg)
        {
            try
            {
                if ((xmldoc == null) || (xmlScanIdentNode == null))
                {
                    strErrorMsg = string.Format("Invalid scan result xml file.\nImpossible to simulate the Field bus discovery", strFullFileName);
                    return null;
                }
                XmlAttributeCollection xmlAttrCollec = xmlScanIdentNode.Attributes;
                // A node with no attributes makes this index throw. The outer catch then turns
                // that into the generic message.
                string strFullNameSpace = xmlAttrCollec[0].NamespaceURI;

                // Get the bus category of the protocol
                string strBusCategory = "";
                // The first attribute whose qualified name is exactly "fdt:busCategory" wins. Its
                // value names the schema subfolder and is later matched against the DTM's protocol
                // ids.
                foreach (XmlAttribute attr in xmlAttrCollec)
                {
                    if (attr.Name == "fdt:busCategory")
                    {
                        strBusCategory = attr.Value;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(strBusCategory))
                {
                    strErrorMsg = string.Format("{0} Impossible to find protocol info form xml file.\nImpossible to simulate the Field bus discovery", xmlScanIdentNode.Name);
                    return null;
                }

                if (!Directory.Exists(strFdtDtmSchemaPath))
                {
                    strErrorMsg = string.Format("{0} : Fdt xml schema path not exist.\nImpossible to simulate the Field bus discovery", strFdtDtmSchemaPath);
                    return null;
                }

                
                // The folder is built with a backslash, for example "C:\Schemas" and category
                // "ABC" give "C:\Schemas\ABC". The category value is used as a folder name exactly
                // as written in the file.
                string strSchemaProtocolPath = strFdtDtmSchemaPath + @"\" + strBusCategory;
                if (!Directory.Exists(strSchemaProtocolPath))
                {
                    strErrorMsg = string.Format("{0} : Fdt xml schema for protocol {1} path not exist.\nImpossible to simulate the Field bus discovery", strSchemaProtocolPath, strBusCategory);
                    return null;
                }

                //find xsl file
                string[] strXslFilesArray = Directory.GetFiles(strSchemaProtocolPath, "*.xsl");
                // When the folder holds several stylesheets, only the first returned file is used,
                // and Directory.GetFiles does not guarantee any order. A three-letter pattern such
                // as "*.xsl" also matches longer extensions like ".xslt".
                if (strXslFilesArray.Length == 0)
                {
                    strErrorMsg = string.Format("Xsl files not find in the directory {0}.\nImpossible to simulate the Field bus discovery", strSchemaProtocolPath);
                    return null;
                }
                // The file just listed is checked again before the stylesheet is loaded from it.
                string strXslFilePath = strXslFilesArray[0];
                if (!File.Exists(strXslFilePath))
                {
                    strErrorMsg = string.Format("{0} : Xsl file not exist.\nImpossible to simulate the Field bus discovery", strXslFilePath);
                    return null;
                }

                // For example, "scan.xml" gives a temporary file named "scan_xsl_" followed by 32
                // hex digits and ".xml" in the temp folder. The "N" format writes the Guid without
                // hyphens.
                string xmlFileName = System.IO.Path.GetFileNameWithoutExtension(strFullFileName);
                string xmlFileExtension = System.IO.Path.GetExtension(strFullFileName);
                
                //create temp file name destination to apply transformation (xml file name with _xsl postfix),
                //unique in the temp folder and removed once it has been read
                string strTransFormed = System.IO.Path.Combine(System.IO.Path.GetTempPath(), xmlFileName + "_xsl_" + Guid.NewGuid().ToString("N") + xmlFileExtension);

                // The stylesheet is loaded outside the inner try, so a bad stylesheet never
                // creates a temporary file. The outer catch reports it with the generic message.
                XslTransform xslt = new XslTransform();
                xslt.Load(strXslFilePath);
                try
                {
                    // Reads the original file from disk and writes the transformed output to the
                    // temporary path.
                    xslt.Transform(strFullFileName, strTransFormed);
                    if (!File.Exists(strTransFormed))
                    {
                        strErrorMsg = string.Format("{0} : File not create. Impossible to apply xsl transformation.\nImpossible to simulate the Field bus discovery", strTransFormed);
                        return null;
                    }

                    // The temporary file is fully loaded inside this call, before the finally
                    // block deletes it. The returned ScanResult is built from that in-memory
                    // document and its XML string.
                    return this.CreateScanResultObjectFromScanIdentXmlFile(strTransFormed, dtmDeviceTypeInfo, ref strErrorMsg);
                }
                finally
                {
                    // Runs on success, on the error return above, and when an exception is thrown.
                    // File.Delete does nothing when the file was never created.
                    File.Delete(strTransFormed);
                }
            }
            catch (Exception e)
            {
                strErrorMsg = "Error occur in CreateScanResultObjectFromXmlFile service.\nImpossible to simulate the Field bus discovery";
                return null;
            }
        }

        /// <summary>
        /// Reads a scanident file, takes its bus category, and accepts it only if the DTM device
        /// type info lists a protocol whose FdtUUID equals that category. It then builds a
        /// ScanResult from the whole document and requires at least one scanned device in it. Both
        /// entry paths end here, so these checks apply to direct files and transformed files alike.
        /// </summary>
        private OEMFDTContainer.Runtime.ScanResult CreateScanResultObjectFromScanIdentXmlFile(string strFullFileName, OEMFDTContainer.Runtime.DTMDeviceTypeInfo objDTMDeviceTypeInfo, ref string strErrorMsg)
        {
            OEMFDTContainer.Runtime.ScanResult objScanResultToSend = null;
            try
            {
                if (!File.Exists(strFullFileName))
                {
                    strErrorMsg = string.Format("{0} : file not exist.\nImpossible to simulate the Field bus discovery", strFullFileName);
                    return null;
                }

                // The other entry method does not check the device type info, so a null value gets
                // through the whole XSL transform on that path before failing here.
                if (objDTMDeviceTypeInfo == null)
                {
                    strErrorMsg = string.Format("objDTMDeviceTypeInfo parameter is not valid.\nImpossible to simulate the Field bus discovery", strFullFileName);
                    return null;
                }


                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                // Load throws on malformed XML; the catch at the end turns that into the generic
                // message.
                xmldoc.Load(strFullFileName);

                if (xmldoc == null)
                {
                    strErrorMsg = string.Format("{0} Impossible to load xml file.\nImpossible to simulate the Field bus discovery", strFullFileName);
                    return null;
                }

                XmlElement xmlrootnode = xmldoc.DocumentElement;
                if (xmlrootnode == null)
                {
                    strErrorMsg = string.Format("Impossible to find protocol node form xml file.\nImpossible to simulate the Field bus discovery", "//scanident:ScanIdentifications");
                    return null;
                }

                XmlNode xmlScanIdentNode = xmlrootnode.FirstChild;
                // Unlike the entry method, this one accepts only the prefixed name, so a
                // transformed file must use the "scanident" prefix to get past this check.
                if((xmlScanIdentNode == null) || (xmlScanIdentNode.Name != "scanident:ScanIdentifications"))
                {
                    strErrorMsg = string.Format("Impossible to find protocol node form xml file.\nImpossible to simulate the Field bus discovery", "//scanident:ScanIdentifications");
                    return null;
                }

                // create the xmlnamespmanager (use in XMLDocument.SelectNode)
                XmlNamespaceManager xmlMngr = new XmlNamespaceManager(xmldoc.NameTable);
                xmlMngr.AddNamespace("default", "x-schema:DTMScanIdentSchema.xml");
                xmlMngr.AddNamespace("ident", "x-schema:DTMIdentSchema.xml");
                xmlMngr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                // Create ScanResult Object.
                string strScanResultXML = xmldoc.InnerXml;
                // InnerXml is the whole document serialized to a string. It is attached to the
                // result later as XmlScanResult.
                if (string.IsNullOrEmpty(strScanResultXML))
                {
                    strErrorMsg = string.Format("{0} Impossible to load xml file.\nImpossible to simulate the Field bus discovery",strFullFileName);
                    return null;
                }

                XmlAttributeCollection xmlAttrCollec = xmlScanIdentNode.Attributes;
                string strFullNameSpace = xmlAttrCollec[0].NamespaceURI;

                // Get the bus category of the protocol
                string strBusCategory = "";
                // Same lookup as in the scan-response path: the first "fdt:busCategory" attribute
                // on the node supplies the category.
                foreach (XmlAttribute attr in xmlAttrCollec)
                {
                    if (attr.Name == "fdt:busCategory")
                    {
                        strBusCategory = attr.Value;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(strBusCategory))
                {
                    strErrorMsg = string.Format("{0} Impossible to find protocol info form xml file.\nImpossible to simulate the Field bus discovery", xmlScanIdentNode.Name);
                    return null;
                }

                // Get supported Protocols by the communication Dtm
                OEMFDTContainer.Runtime.BusProtocolInfo[] Protocols = objDTMDeviceTypeInfo.SupportedProtocols as OEMFDTContainer.Runtime.BusProtocolInfo[];
                // If SupportedProtocols holds anything other than a BusProtocolInfo[], the as-cast
                // gives null, and the file is reported as using an unsupported protocol.
                if (Protocols == null)
                {
                    strErrorMsg = string.Format("{0} Protocol not supported by the communication Dtm.\nImpossible to simulate the Field bus discovery", xmlScanIdentNode.Name);
                    return null;
                }
                if (Protocols.Length == 0)
                {
                    strErrorMsg = string.Format("{0} Protocol not supported by the communication Dtm.\nImpossible to simulate the Field bus discovery", strBusCategory);
                    return null;
                }

                //check if bus category is supported by channel dtm
                bool bIsSupported = false;
                // String == compares ordinally and is case-sensitive, so ids that differ only in
                // letter case do not match.
                foreach (OEMFDTContainer.Runtime.BusProtocolInfo protocol in Protocols)
                {
                    if (protocol.FdtUUID == strBusCategory)
                    {
                        bIsSupported = true;
                        break;
                    }
                }
                if (!bIsSupported)
                {
                    strErrorMsg = string.Format("{0} Protocol not supported by the communication Dtm.\nImpossible to simulate the Field bus discovery", strBusCategory);
                    return null;
                }

                // The result is built with the RS_OK state and the loaded document. The bus
                // category comes first and the flag is passed as true.
                objScanResultToSend = new OEMFDTContainer.Runtime.ScanResult(strBusCategory, OEMFDTContainer.Runtime.ScanResult.resultStateEnum.RS_OK, xmldoc, true);
                if (objScanResultToSend == null)
                {
                    strErrorMsg = string.Format("Impossible to create ScanResult object form xml file.\nImpossible to simulate the Field bus discovery", strBusCategory);
                    return null;
                }
                // The raw XML string is stored alongside the document that was given to the
                // constructor.
                objScanResultToSend.XmlScanResult = strScanResultXML;

                // Check if the scan found some devices.
                if (objScanResultToSend.ScanIdentificationInfos.Length == 0)
                {
                    // A file with no devices counts as a failure. A ScanResult was built, but null
                    // is returned with this message.
                    strErrorMsg = string.Format("Scan xml file does not contain any slave devices.\nImpossible to simulate the Field bus discovery", strBusCategory);
                    return null;
                }

                foreach (OEMFDTContainer.Runtime.ScanIdentificationInfo scanIdentificationInfo in objScanResultToSend.ScanIdentificationInfos)
                {
                    string strBusAddress = scanIdentificationInfo.BusAddress;
                    // Check current type of ScanIdentificationInfo 
                    string strIdType = scanIdentificationInfo.IdType.Value;
                    string strIdManufacturer = scanIdentificationInfo.IdManufacturer.Value;
                    string ConfiguredState = scanIdentificationInfo.ConfiguredState;
                }

            }
            catch (Exception e)
            {
                // Exceptions from this method, including one thrown while building the ScanResult,
                // all give the same generic message.
                strErrorMsg = "Error occur in CreateScanResultObjectFromXmlFile service.\nImpossible to simulate the Field bus discovery";
                return null;
            }
            return objScanResultToSend;
        }

        #endregion

        #endregion

        #region IUnityMemoryServices members
        /// <summary>
        /// Id 0 stands for the calling process, so the system process that has id 0 cannot be
        /// queried here. ProcessName has no extension, so it gives "app" where
        /// GetProcessNameFromProcessId gives "app.exe". GetProcessById throws ArgumentException for
        /// an id that is not running.
        /// </summary>
        string IUnityMemoryServices.GetProcessName(int iProcess)
        {
            Process objProcess = null;
            if(iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if(objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.ProcessName;
        }
        
        /// <summary>
        /// Every memory method builds a new Process object, so each call reads values current at
        /// that moment, not values cached from an earlier call. The working-set limits come back as
        /// IntPtr byte counts whose width follows the bitness of the process.
        /// </summary>
        IntPtr IUnityMemoryServices.GetMaxWorkingSet(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.MaxWorkingSet;
        }

        IntPtr IUnityMemoryServices.GetMinWorkingSet(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.MinWorkingSet;
        }

        /// <summary>
        /// This and the following getters use the 64-bit properties, so byte counts above 2 GB are
        /// not cut down to an int.
        /// </summary>
        long IUnityMemoryServices.GetPagedMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.PagedMemorySize64;
        }

        long IUnityMemoryServices.GetPagedSystemMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.PagedSystemMemorySize64;
        }

        long IUnityMemoryServices.GetPeakPagedMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.PeakPagedMemorySize64;
        }

        /// <summary>
        /// Uses the same id rule as the other getters: 0 means the calling process, any other value
        /// is looked up by id.
        /// </summary>
        long IUnityMemoryServices.GetPeakVirtualMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            return objProcess.PeakVirtualMemorySize64;
        }
        /// <summary>
        /// Peak physical memory of the process in bytes, with 0 again meaning the calling process.
        /// </summary>
        long IUnityMemoryServices.GetPeakWorkingSet(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.PeakWorkingSet64;
        }
        /// <summary>
        /// Memory private to the process, in bytes, meaning memory it does not share with other
        /// processes.
        /// </summary>
        long IUnityMemoryServices.GetPrivateMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.PrivateMemorySize64;
        }

        long IUnityMemoryServices.GetVirtualMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.VirtualMemorySize64;
        }

        long IUnityMemoryServices.GetWorkingSet(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.WorkingSet64;
        }

        /// <summary>
        /// Size of the non-paged system memory charged to the process, in bytes.
        /// </summary>
        long IUnityMemoryServices.GetNonPagedSystemMemorySize(int iProcess)
        {
            Process objProcess = null;

            if (iProcess == 0)
            {
                objProcess = Process.GetCurrentProcess();
            }
            else
                objProcess = Process.GetProcessById(iProcess);

            if (objProcess == null)
                throw new ArgumentNullException("iProcess");

            return objProcess.NonpagedSystemMemorySize64;
        }

        /// <summary>
        /// Takes no process id and always describes the calling process. Environment.WorkingSet
        /// gives the physical memory mapped to it, in bytes.
        /// </summary>
        long IUnityMemoryServices.GetEnvironmentWorkingSet()
        {
            return Environment.WorkingSet;
        }
        #endregion

        #region IUnityFdtServices members
        /// <summary>
        /// Returns a sign carried in an IntPtr: zero for strings equal when case is ignored, for
        /// example "Slave1" and "SLAVE1". Otherwise IPCompare decides when both strings parse as IP
        /// addresses, and a case-insensitive text comparison decides when they do not.
        /// IPAddress.Parse also accepts short numeric forms, so "5" and "12" both parse and go to
        /// IPCompare.
        /// </summary>
        IntPtr IUnityFdtServices.CompareFieldbusAddress(string sAd1, string sAd2)
        {
            // Check no case first and TCIP special case
            if(string.Compare(sAd1, sAd2, true) == 0)
                return IntPtr.Zero;

            try
            {
                // Check if it's a valid TCIP address
                IPAddress objAddr1 = IPAddress.Parse(sAd1);
                // The parsed objects are used only to test the format; IPCompare later receives
                // the original strings.
                IPAddress objAddr2 = IPAddress.Parse(sAd2);
            }
            catch(FormatException e)
            {
                // The value comes from a culture-aware comparison that ignores case, so callers
                // should read only its sign, not its size.
                return new IntPtr(string.Compare(sAd1, sAd2, true));
            }
            return new IntPtr(IPCompare.Compare(sAd1, sAd2));
        }
        #endregion

        /// <summary>
        /// Directory.Exists returns false instead of throwing for null, empty, inaccessible paths
        /// or paths that name a file.
        /// </summary>
        public bool IsDirectoryExist(string sDirName)
        {
            return Directory.Exists(sDirName);
        }

        /// <summary>
        /// Always ends with an empty directory: an existing directory of that name is deleted with
        /// all of its contents first. Directory.CreateDirectory also creates any missing parent
        /// folders.
        /// </summary>
        public void CreateDirtectory(string sDirName)
        {
            try
            {
                // The delete must come first; if the directory were created first, the recursive
                // delete would remove it again.
                DeleteDirtectory(sDirName);
                Directory.CreateDirectory(sDirName);
            }
            catch(Exception)
            {
                // A bare throw passes the exception on with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Deletes the directory recursively, with everything in it, and returns quietly when it
        /// does not exist.
        /// </summary>
        public void DeleteDirtectory(string sDirName)
        {
            try
            {
                if (!IsDirectoryExist(sDirName))
                    return;
                Directory.Delete(sDirName, true);
                // The 10 ms pause happens only after a real deletion, not when the directory was
                // already missing.
                System.Threading.Thread.Sleep(10);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces whatever is at the target: an existing target directory and all of its contents
        /// are deleted before the move. If the move then fails, that content is already gone.
        /// Passing the same name twice deletes the source, and the move then fails.
        /// </summary>
        public void RenameDirtectory(string sDirOldName, string sDirNewName)
        {
            try
            {
                DeleteDirtectory(sDirNewName);
                Directory.Move(sDirOldName, sDirNewName);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// One compiled instance is shared by every call of CompareFdtVersion. Regex objects are
        /// immutable, so concurrent calls can match with it. The pattern takes the first run of
        /// digits in a version part.
        /// </summary>
        private static Regex regularVersion = new System.Text.RegularExpressions.Regex(@"\d+", System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
