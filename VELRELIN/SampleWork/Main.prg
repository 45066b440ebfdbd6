<?xml version="1.0" encoding="utf-16"?>
<ProgramFile xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <OldFileName>Main</OldFileName>
  <CSVFileName />
  <Name>Main</Name>
  <Section>PLCDEVICE</Section>
  <TagFileName>Main.tag</TagFileName>
  <XRefFileName>Main.xref</XRefFileName>
  <AssociatedTagFiles />
  <DriverName />
  <Type>2</Type>
  <ConfigFile />
  <HostPLCName>Generic PLC</HostPLCName>
  <DisplayText>Main</DisplayText>
</ProgramFile>