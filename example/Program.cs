// Stands in for the engineering tool that creates UnityFdtContainerFactory through COM: it uses the
// factory only through its COM interfaces and plays the part of the tool's event and scan sinks.
// Usage: Example.exe SCAN_FILE SCHEMA_FOLDER BUS_CATEGORY
using System;
using OEMFDTContainer.Runtime;

namespace Zallanex.Electric.Unity.Example
{
    /// <summary>
    /// Receives the frame's events once the factory has registered it and prints one line for each;
    /// it keeps no state.
    /// </summary>
    internal class RuntimeFrameSink : IUnityRuntimeFrameEvents
    {
        public void Disposed(object sender) => Console.WriteLine("RuntimeFrame event: Disposed");
        public void Progress(object sender, ProgressEventArgs args) => Console.WriteLine("RuntimeFrame event: Progress");
    }

    /// <summary>
    /// Main passes one instance labelled for progress and one for the finished result, and the
    /// label alone tells their lines apart.
    /// </summary>
    internal class ScanSink : IUnityScanResultHandler
    {
        private readonly string label;

        public ScanSink(string label)
        {
            this.label = label;
        }

        public void DtmScanResultReceived(object sender, string dtmId, ScanResult result)
        {
            foreach (ScanIdentificationInfo device in result.ScanIdentificationInfos)
                Console.WriteLine("{0} scan of {1}: bus address {2}, manufacturer {3}, type {4}, {5}", label, dtmId,
                    device.BusAddress, device.IdManufacturer.Value, device.IdType.Value, device.ConfiguredState);
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Exit codes are 2 for a wrong argument count, 1 when the scan file gives no result,
            // and 0 otherwise.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: Example.exe SCAN_FILE SCHEMA_FOLDER BUS_CATEGORY");
                return 2;
            }

            UnityFdtContainerFactory factory = new UnityFdtContainerFactory();
            // Both variables refer to the one factory object; the generic interface is needed only
            // for reading the scan file.
            IUnityFdtContainerFactory containerFactory = factory;
            IUnityGenericFdtContainerFactory genericFactory = factory;

            RuntimeFrame frame = containerFactory.CreateRuntimeFrame("<RuntimeFrame/>");
            RuntimeFrameSink frameSink = new RuntimeFrameSink();
            containerFactory.RegisterForRuntimeFrameEvents(frame, frameSink);

            DTMDeviceTypeInfo commDtm = containerFactory.CreateDtmDeviceTypeInfo();
            // The third argument becomes the only protocol of the communication DTM's description,
            // which the scan file read receives along with the file and the schema folder.
            commDtm.SupportedProtocols = new BusProtocolInfo[] { new BusProtocolInfo { FdtUUID = args[2] } };

            // Passed by ref; when the read returns null, it carries the message printed below.
            string errorMessage = "";
            ScanResult busDevices = (ScanResult)genericFactory.CreateScanResultObjectFromXmlFile(args[0], args[1], commDtm, ref errorMessage);
            if (busDevices == null)
            {
                Console.Error.WriteLine(errorMessage);
                return 1;
            }

            CommChannelProxy proxy = new CommChannelProxy("CommDtm", busDevices);
            containerFactory.Scan(proxy, containerFactory.CreateScanRequest(), new ScanSink("progress"), new ScanSink("finished"));

            containerFactory.Dispose(frame);
            // Unregistering after Dispose keeps the sink attached while the frame raises Disposed,
            // so its line is printed.
            containerFactory.UnregisterFromRuntimeFrameEvents(frame, frameSink);
            return 0;
        }
    }
}
