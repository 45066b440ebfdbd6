<?xml version="1.0" encoding="utf-16"?>
<ProgramFile xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <OldFileName>Ladder</OldFileName>
  <CSVFileName />
  <Name>Ladder</Name>
  <Section>PLCDEVICE</Section>
  <TagFileName>Ladder.tag</TagFileName>
  <XRefFileName>Ladder.xref</XRefFileName>
  <AssociatedTagFiles />
  <DriverName />
  <Type>2</Type>
  <ConfigFile />
  <HostPLCName>Generic PLC</HostPLCName>
  <DisplayText>Ladder</DisplayText>
</ProgramFile>