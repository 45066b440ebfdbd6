<?xml version="1.0" encoding="utf-16"?>
<ProgramFile xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
  <OldFileName>2:FLOBOSS</OldFileName>
  <CSVFileName />
  <Name>2:FLOBOSS</Name>
  <Section>PLCDEVICE</Section>
  <TagFileName>FloBoss.tag</TagFileName>
  <XRefFileName>FloBoss.xref</XRefFileName>
  <AssociatedTagFiles />
  <DriverName />
  <Type>2</Type>
  <ConfigFile />
  <HostPLCName>ROC Protocol</HostPLCName>
  <DisplayText>2:FLOBOSS</DisplayText>
</ProgramFile>