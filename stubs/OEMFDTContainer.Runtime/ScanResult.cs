// Stand-in for the FDT container runtime (OEMFDTContainer.Runtime): the result of a fieldbus scan,
// read from a scan-ident document. The layout that this stand-in reads, one device element for
// each device found on the bus:
//
//   <FDT xmlns:fdt="x-schema:FDTDataTypesSchema.xml" xmlns:scanident="x-schema:DTMScanIdentSchema.xml">
//     <scanident:ScanIdentifications fdt:busCategory="BUS-CATEGORY-UUID">
//       <scanident:ScanIdentification busAddress="3" idManufacturer="0x002A" idType="0x1234" configuredState="unknown"/>
//     </scanident:ScanIdentifications>
//   </FDT>
using System.Collections.Generic;
using System.Xml;

namespace OEMFDTContainer.Runtime
{
    public class ScanResult
    {
        public enum resultStateEnum { RS_OK }

        /// <summary>
        /// Reads one ScanIdentificationInfo from each element under each scanident:ScanIdentifications
        /// element of the document's root. The category, state and last flag are taken as given.
        /// </summary>
        public ScanResult(string busCategory, resultStateEnum resultState, XmlDocument document, bool completed)
        {
            List<ScanIdentificationInfo> infos = new List<ScanIdentificationInfo>();
            foreach (XmlNode scanIdentifications in document.DocumentElement.ChildNodes)
            {
                if (scanIdentifications.Name != "scanident:ScanIdentifications")
                    continue;
                foreach (XmlNode device in scanIdentifications.ChildNodes)
                {
                    if (device is XmlElement element)
                        infos.Add(new ScanIdentificationInfo(element));
                }
            }
            ScanIdentificationInfos = infos.ToArray();
        }

        public ScanIdentificationInfo[] ScanIdentificationInfos { get; }

        public string XmlScanResult { get; set; }
    }

    public class ScanIdentificationInfo
    {
        public ScanIdentificationInfo(XmlElement device)
        {
            BusAddress = device.GetAttribute("busAddress");
            ConfiguredState = device.GetAttribute("configuredState");
            IdManufacturer = new ScanIdentificationValue(device.GetAttribute("idManufacturer"));
            IdType = new ScanIdentificationValue(device.GetAttribute("idType"));
        }

        public string BusAddress { get; }
        public string ConfiguredState { get; }
        public ScanIdentificationValue IdManufacturer { get; }
        public ScanIdentificationValue IdType { get; }
    }

    public class ScanIdentificationValue
    {
        public ScanIdentificationValue(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
