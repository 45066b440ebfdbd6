<?xml version="1.0" encoding="utf-16"?>
<ProgramFile xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <OldFileName>Micro</OldFileName>
  <CSVFileName />
  <Name>Micro</Name>
  <Section>PLCDEVICE</Section>
  <TagFileName>Micro.tag</TagFileName>
  <XRefFileName>Micro.xref</XRefFileName>
  <AssociatedTagFiles />
  <DriverName />
  <Type>2</Type>
  <ConfigFile />
  <HostPLCName>Micro PLC</HostPLCName>
  <DisplayText>Micro</DisplayText>
</ProgramFile>