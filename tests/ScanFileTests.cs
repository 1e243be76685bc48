/*
 * Tests that the container factory loads scan result XML files into the expected devices, or
 * returns null with an error message when the input can't be used. Load gives the factory a comm
 * DTM type info with a single supported protocol whose id is the given category. It resolves both
 * the file and the schema folder under the data folder and casts what comes back. Devices flattens
 * each identification into one string so whole results compare as arrays.
 */
using System;
using System.IO;
using System.Linq;
using OEMFDTContainer.Runtime;
using Xunit;

namespace Zallanex.Electric.Unity.Tests
{
    public class ScanFileTests
    {
        /// <summary>
        /// Protocol id used by the loads expected to succeed; one failure case expects it inside
        /// the error message.
        /// </summary>
        internal const string Category = "3F0A9C1E-5B7D-4E2A-9C41-8D2E6B1F0A77";

        /// <summary>
        /// Resolves against the application base directory, not the current directory; an empty
        /// name yields the data folder itself.
        /// </summary>
        private static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        internal static ScanResult Load(string file, string schemaFolder, string category, out string error)
        {
            IUnityGenericFdtContainerFactory generic = new UnityFdtContainerFactory();
            // The mismatching-category case in the theory below expects "Protocol not supported"
            // from this single protocol entry.
            DTMDeviceTypeInfo commDtm = new DTMDeviceTypeInfo { SupportedProtocols = new[] { new BusProtocolInfo { FdtUUID = category } } };
            // The out parameter must be assigned before it can be passed by ref.
            error = null;
            // A null return casts to null, which the failure theory asserts.
            return (ScanResult)generic.CreateScanResultObjectFromXmlFile(Data(file), Data(schemaFolder), commDtm, ref error);
        }

        /// <summary>
        /// For example, bus address 3 with ids 0x002A and 0x1234 in state configured gives "3
        /// 0x002A 0x1234 configured".
        /// </summary>
        private static string[] Devices(ScanResult result) => result.ScanIdentificationInfos
            .Select(info => string.Join(" ", info.BusAddress, info.IdManufacturer.Value, info.IdType.Value, info.ConfiguredState)).ToArray();

        [Fact]
        public void ScanIdentFileGivesItsDevices()
        {
            ScanResult result = Load("scanident.xml", "schema", Category, out string error);

            // Assert.Equal on arrays checks order as well as content.
            Assert.Equal(new[] { "3 0x002A 0x1234 configured", "7 0x00B1 0x0042 notConfigured" }, Devices(result));
            Assert.Contains("scanident:ScanIdentification ", result.XmlScanResult);
        }

        [Fact]
        public void ScanResponseFileIsTransformedByItsCategoryStylesheet()
        {
            ScanResult result = Load("scanresponse.xml", "schema", Category, out string error);

            // After transformation, the response file must yield exactly the devices of the
            // equivalent scanident file.
            Assert.Equal(Devices(Load("scanident.xml", "schema", Category, out error)), Devices(result));
            // The transformation must leave no scanresponse_xsl files behind, either here or in
            // the temp folder below.
            Assert.Empty(Directory.GetFiles(Environment.CurrentDirectory, "scanresponse_xsl*"));
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "scanresponse_xsl*"));
        }

        [Theory]
        [InlineData("missing.xml", "schema", Category, "file not exist")]
        [InlineData("scanident.xml", "schema", "0B2C4E6A-0000-4000-8000-000000000001", "Protocol not supported")]
        [InlineData("nodevices.xml", "schema", Category, "does not contain any slave devices")]
        [InlineData("unknown.xml", "schema", Category, "Invalid scan result xml file")]
        [InlineData("scanresponse.xml", "missing", Category, "Fdt xml schema path not exist")]
        [InlineData("scanresponse.xml", "", Category, "Fdt xml schema for protocol " + Category + " path not exist")]
        public void UnusableScanFileGivesNullAndItsMessage(string file, string schemaFolder, string category, string message)
        {
            Assert.Null(Load(file, schemaFolder, category, out string error));
            Assert.Contains(message, error);
        }
    }
}
