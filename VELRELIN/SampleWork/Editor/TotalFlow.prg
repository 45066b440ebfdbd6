<?xml version="1.0" encoding="utf-16"?>
<ProgramFile xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <OldFileName>1:TOTALFLOW</OldFileName>
  <CSVFileName />
  <Name>1:TOTALFLOW</Name>
  <Section>PLCDEVICE</Section>
  <TagFileName>TotalFlow.tag</TagFileName>
  <XRefFileName>TotalFlow.xref</XRefFileName>
  <AssociatedTagFiles />
  <DriverName />
  <Type>2</Type>
  <ConfigFile />
  <HostPLCName>ABB TotalFlow</HostPLCName>
  <DisplayText>1:TOTALFLOW</DisplayText>
</ProgramFile>