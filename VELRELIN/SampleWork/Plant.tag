<?xml version="1.0" encoding="utf-8"?>
<TagInfo>
  <Scopes>
    <Scope id="CONTROLLER">
      <Device Tag="StartButton" DataType="BOOL" IsUserDefined="N" Used="2" Dim="" />
      <Device Tag="Speed" DataType="DINT" IsUserDefined="N" Used="0" Dim="" />
      <Device Tag="Setpoint" DataType="REAL" IsUserDefined="N" Used="0" Dim="" />
      <Device Tag="Delay" DataType="TIMER" IsUserDefined="N" Used="0" Dim="">
        <Device Tag="Delay.PRE" DataType="DINT" IsUserDefined="N" Used="0" Dim="" />
        <Device Tag="Delay.ACC" DataType="DINT" IsUserDefined="N" Used="0" Dim="" />
        <Device Tag="Delay.EN" DataType="BOOL" IsUserDefined="N" Used="0" Dim="" />
        <Device Tag="Delay.TT" DataType="BOOL" IsUserDefined="N" Used="0" Dim="" />
        <Device Tag="Delay.DN" DataType="BOOL" IsUserDefined="N" Used="1" Dim="" />
      </Device>
    </Scope>
    <Scope id="MainProgram">
      <Device Tag="Count" DataType="INT" IsUserDefined="N" Used="1" Dim="" />
    </Scope>
  </Scopes>
</TagInfo>
