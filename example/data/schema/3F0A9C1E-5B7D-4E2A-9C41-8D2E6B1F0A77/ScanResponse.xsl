<?xml version="1.0"?>
<!-- Turns an unprefixed ScanIdentifications file into the scan-ident layout. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:fdt="x-schema:FDTDataTypesSchema.xml" xmlns:scanident="x-schema:DTMScanIdentSchema.xml">
  <xsl:template match="/*">
    <FDT>
      <scanident:ScanIdentifications fdt:busCategory="{ScanIdentifications/@fdt:busCategory}">
        <xsl:for-each select="ScanIdentifications/Device">
          <scanident:ScanIdentification busAddress="{@address}" idManufacturer="{@manufacturer}" idType="{@type}" configuredState="{@state}"/>
        </xsl:for-each>
      </scanident:ScanIdentifications>
    </FDT>
  </xsl:template>
</xsl:stylesheet>
