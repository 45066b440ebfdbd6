<?xml version="1.0" encoding="utf-8"?>
<TagInfo>
  <Device Name="I000" Tag="StartButton" Com="Start push button" Type="I (Input)" />
  <Device Name="Q000" Tag="MotorOn" Com="Motor contactor" Type="Q (Output)" />
  <Device Name="D0100" Tag="Speed" Com="Motor speed" Type="D (DataRegister)" />
  <Device Name="I400" Tag="OldInput" Com="Input of a removed module" Type="I (Input)" />
  <Device Name="" Tag="Spare1" Com="" Type="Unallocated Tags" />
</TagInfo>
