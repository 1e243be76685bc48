/*
 * Tests UnityFdtContainerFactory only through its COM interfaces: the create methods, Dispose,
 * Scan, event registration on each source, creation by type name and the process-name lookups.
 * xUnit builds a new FactoryTests instance for every test, so the factories and the RecordingSink
 * fields start fresh each time. The event tests register the sink, raise one event by hand on the
 * source's events object and compare the names the sink recorded. AssertWiring uses reflection
 * over the public fields of an events object, so every event of a source must be wired, not only
 * the one that is raised.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using Xunit;

namespace Zallanex.Electric.Unity.Tests
{
    public class FactoryTests
    {
        private readonly IUnityFdtContainerFactory factory = new UnityFdtContainerFactory();
        private readonly IUnityGenericFdtContainerFactory generic = new UnityFdtContainerFactory();
        /// <summary>
        /// Serves as the single sink in the event tests; in the scan test it is the finished
        /// handler, so its Calls then hold DTM ids.
        /// </summary>
        private readonly RecordingSink sink = new RecordingSink();

        [Fact]
        public void CreateMethodsReturnRuntimeObjectsWithTheGivenValues()
        {
            Assert.IsType<RuntimeFrame>(factory.CreateRuntimeFrame("<RuntimeFrame/>"));
            Assert.IsType<DTMImportExportData>(factory.CreateDtmImportExportData());
            Assert.IsType<DTMDeviceTypeInfo>(factory.CreateDtmDeviceTypeInfo());
            Assert.IsType<ScanRequest>(factory.CreateScanRequest());
            Assert.IsType<BusAddress>(factory.CreateBusAddress());
            Assert.IsType<UserInformation>(factory.CreateUserInformation());
            Assert.IsType<DBRecordEvents>(factory.CreateDbRecordEvents());

            ChildBusAddress child = factory.CreateChildBusAddress("12", "dtm-1");
            Assert.Equal(new[] { "12", "dtm-1" }, new[] { child.BusAddress, child.DtmId });
            // Given three values, the Modbus address leaves DtmId null and takes the arguments as
            // TCP address, port and slave address, in that order.
            ModbusTcpBusAddress modbus = factory.CreateModbusTcpBusAddress("127.0.0.1", "502", "17");
            Assert.Equal(new[] { null, "127.0.0.1", "502", "17" }, new[] { modbus.DtmId, modbus.TcpAddress, modbus.TcpPort, modbus.SlaveAddress });

            // Only the file name is compared, so the runtime's folder may vary; the version must
            // equal the assembly version of the assembly that declares IRuntimeFrame.
            Assert.Equal("OEMFDTContainer.Runtime.dll", Path.GetFileName(factory.RuntimeFramePath));
            Assert.Equal(typeof(IRuntimeFrame).Assembly.GetName().Version.ToString(), factory.RuntimeFrameVersion);
        }

        [Fact]
        public void DisposeDisposesOnlyDisposableObjects()
        {
            RuntimeFrame frame = factory.CreateRuntimeFrame("<RuntimeFrame/>");
            factory.RegisterForRuntimeFrameEvents(frame, sink);

            factory.Dispose(frame);
            // ScanRequest is not IDisposable, so this call must do nothing; the single "Disposed"
            // entry shows that only the frame raised an event.
            factory.Dispose(new ScanRequest());

            Assert.Equal(new[] { "Disposed" }, sink.Calls);
            Assert.Throws<ArgumentNullException>(() => factory.Dispose(null));
        }

        [Fact]
        public void ScanHandsTheProxyResultToTheHandlers()
        {
            ScanResult busDevices = ScanFileTests.Load("scanident.xml", "schema", ScanFileTests.Category, out string error);
            CommChannelProxy proxy = new CommChannelProxy("comm-dtm", busDevices);
            RecordingSink progress = new RecordingSink();

            factory.Scan(proxy, factory.CreateScanRequest(), progress, sink);
            // A null progress handler is accepted: progress keeps its one call from the first
            // scan, while the finished sink gets one call from each scan.
            factory.Scan(proxy, factory.CreateScanRequest(), null, sink);

            Assert.Equal(new[] { "comm-dtm" }, progress.Calls);
            Assert.Equal(new[] { "comm-dtm", "comm-dtm" }, sink.Calls);
            // Assert.Same requires that the very object the proxy was built with reaches each
            // handler, not a copy.
            Assert.All(progress.ScanResults.Concat(sink.ScanResults), result => Assert.Same(busDevices, result));

            // A null proxy, a null request and a null finished handler each throw, unlike a null
            // progress handler.
            Assert.Throws<ArgumentNullException>(() => factory.Scan(null, new ScanRequest(), null, sink));
            Assert.Throws<ArgumentNullException>(() => factory.Scan(proxy, null, null, sink));
            Assert.Throws<ArgumentNullException>(() => factory.Scan(proxy, new ScanRequest(), progress, null));
        }

        /// <summary>
        /// After Register every event of the source holds a handler and a raised event reaches the
        /// sink; after Unregister no handler is left and nothing reaches it.
        /// </summary>
        private void AssertWiring(object events, Action register, Action raise, string expected, Action unregister)
        {
            register();
            // Type.GetFields returns public fields, inherited ones included, so an event field
            // that the factory leaves unwired makes this fail.
            Assert.All(events.GetType().GetFields(), field => Assert.NotNull(field.GetValue(events)));
            raise();
            // Exactly one entry is expected, so a handler added twice would show up as a duplicate
            // name.
            Assert.Equal(new[] { expected }, sink.Calls);

            unregister();
            Assert.All(events.GetType().GetFields(), field => Assert.Null(field.GetValue(events)));
            // Cleared because the same sink is reused for every source within one test.
            sink.Calls.Clear();
            // The raise goes through ?., so once the field is null this call does nothing and the
            // sink must stay empty.
            raise();
            Assert.Empty(sink.Calls);
        }

        [Fact]
        public void RegisterAndUnregisterWireEveryEventOfEachSource()
        {
            // The expected strings are sink method names, which differ from the event fields; for
            // example, DTMRunningChanged reaches DtmRunningChanged and AttributeRemoved reaches
            // CustomAttributeRemoved.
            RuntimeFrame frame = new RuntimeFrame("<RuntimeFrame/>");
            AssertWiring(frame.Events, () => factory.RegisterForRuntimeFrameEvents(frame, sink),
                () => frame.Events.Progress?.Invoke(frame, new ProgressEventArgs()), "Progress",
                () => factory.UnregisterFromRuntimeFrameEvents(frame, sink));

            FrameProject project = new FrameProject();
            AssertWiring(project.Events, () => factory.RegisterForFrameProjectEvents(project, sink),
                () => project.Events.LockChanged?.Invoke(project, true, new UserInformation()), "LockChanged",
                () => factory.UnregisterFromFrameProjectEvents(project, sink));

            DTMCatalog catalog = new DTMCatalog();
            AssertWiring(catalog.Events, () => factory.RegisterForDtmCatalogEvents(catalog, sink),
                () => catalog.Events.FoundDtm?.Invoke(catalog, new FoundDtmEventArgs()), "FoundDtm",
                () => factory.UnregisterFromDtmCatalogEvents(catalog, sink));

            Topology topology = new Topology();
            AssertWiring(topology.Events, () => factory.RegisterForTopologyEvents(topology, sink),
                () => topology.Events.NodeMoved?.Invoke(topology, "n", "a", "1", "b", "2"), "NodeMoved",
                () => factory.UnregisterFromTopologyEvents(topology, sink));

            DTMList list = new DTMList();
            // DTMListEvents inherits every DTMProxyEvents field, so this source checks the proxy
            // events plus the three list events.
            AssertWiring(list.Events, () => factory.RegisterForDtmListEvents(list, sink),
                () => list.Events.DTMRunningChanged?.Invoke(list, 3), "DtmRunningChanged",
                () => factory.UnregisterFromDtmListEvents(list, sink));

            DTMProxy proxy = new DTMProxy();
            AssertWiring(proxy.Events, () => factory.RegisterForDtmProxyEvents(proxy, sink),
                () => proxy.Events.DTMInstanceDataListChanged?.Invoke(proxy, "dtm-1"), "DtmInstanceDataListChanged",
                () => factory.UnregisterFromDtmProxyEvents(proxy, sink));

            CustomAttributes attributes = new CustomAttributes();
            AssertWiring(attributes.Events, () => factory.RegisterForCustomAttributesEvents(attributes, sink),
                () => attributes.Events.AttributeRemoved?.Invoke(attributes, "tag"), "CustomAttributeRemoved",
                () => factory.UnregisterFromCustomAttributesEvents(attributes, sink));

            XMLTopologyFormatter formatter = new XMLTopologyFormatter();
            // The exception argument is null; the sink does not read it.
            AssertWiring(formatter.Events, () => factory.RegisterForXmlTopologyFormatterEvents(formatter, sink),
                () => formatter.Events.TopologyNodeImportError?.Invoke(formatter, "tag", new DTMDeviceTypeInfo(), null), "TopologyNodeImportError",
                () => factory.UnregisterFromXmlTopologyFormatterEvents(formatter, sink));

            // A null scan result is enough here because the channel is never scanned.
            CommChannelProxy channel = new CommChannelProxy("comm-dtm", null);
            AssertWiring(channel.Events, () => factory.RegisterForCommChannelProxyEvents(channel, sink),
                () => channel.Events.DTMChannelFunctionChanged?.Invoke(channel, "comm-dtm", "ch"), "DtmChannelFunctionChanged",
                () => factory.UnregisterFromCommChannelProxyEvents(channel, sink));
        }

        [Fact]
        public void CreateObjectFromTypeNameCreatesRuntimeTypesOnly()
        {
            Assert.IsType<ScanRequest>(generic.CreateObjectFromTypeName("OEMFDTContainer.Runtime.ScanRequest"));
            Assert.Throws<OutOfMemoryException>(() => generic.CreateObjectFromTypeName("OEMFDTContainer.Runtime.NoSuchType"));
        }

        [Fact]
        public void ProcessNamesNameTheCurrentProcess()
        {
            Process current = Process.GetCurrentProcess();
            IUnityMemoryServices memory = new UnityFdtContainerFactory();

            // GetProcessNameFromProcessId is expected to give the main module's file name, while
            // GetProcessName gives the process name, with 0 also standing for the current process.
            Assert.Equal(current.MainModule.ModuleName, generic.GetProcessNameFromProcessId(current.Id));
            Assert.Equal(current.ProcessName, memory.GetProcessName(0));
            Assert.Equal(current.ProcessName, memory.GetProcessName(current.Id));
        }
    }
}
