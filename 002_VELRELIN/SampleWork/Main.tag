<?xml version="1.0" encoding="utf-8"?>
<TagInfo>
  <Device Name="X000" Tag="StartButton" Com="Start push button" Type="X (Input)" />
  <Device Name="Y000" Tag="MotorOn" Com="Motor contactor" Type="Y (Output)" />
  <Device Name="D0100" Tag="Speed" Com="Motor speed" Type="D (DataRegister)" />
  <Device Name="X400" Tag="OldInput" Com="Input of a removed module" Type="X (Input)" />
  <Device Name="" Tag="Spare1" Com="" Type="Unallocated Tags" />
</TagInfo>
