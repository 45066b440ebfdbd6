<?xml version="1.0" encoding="utf-16"?>
<ProgramFile xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <OldFileName>Plant</OldFileName>
  <CSVFileName />
  <Name>Plant</Name>
  <Section>PLCDEVICE</Section>
  <TagFileName>Plant.tag</TagFileName>
  <XRefFileName>Plant.xref</XRefFileName>
  <AssociatedTagFiles />
  <DriverName />
  <Type>2</Type>
  <ConfigFile />
  <HostPLCName>Ethernet/IP(Logix Native Tag)</HostPLCName>
  <DisplayText>Plant</DisplayText>
</ProgramFile>