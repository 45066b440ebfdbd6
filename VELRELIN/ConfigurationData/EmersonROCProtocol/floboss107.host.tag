<?xml version="1.0" encoding="utf-8"?>
<TagInfo>
  <Scopes>
    <Scope id="FloBoss107">
      <Device Tag="101 Discrete Inputs" DataType="" IsUserDefined="False" Used="0" Dim="0">
        <Device Tag="101 Discrete Inputs.0 Point Tag ID" DataType="AC10[10]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="101 Discrete Inputs.1 Filter" DataType="UINT8[1]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="101 Discrete Inputs.2 Status" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="101 Discrete Inputs.3 Mode" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0">
          <Device Tag="101 Discrete Inputs.3 Mode.0" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.1" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.2" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.3" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.4" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.5" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.6" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="101 Discrete Inputs.3 Mode.7" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
        </Device>
        <Device Tag="101 Discrete Inputs.4 Accumulated Value" DataType="UINT32[4]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="101 Discrete Inputs.5 On Counter" DataType="UINT32[4]" IsUserDefined="False" Used="0" Dim="0" />
      </Device>
      <Device Tag="102 Discrete Outputs" DataType="" IsUserDefined="False" Used="0" Dim="0">
        <Device Tag="102 Discrete Outputs.0 Point Tag ID" DataType="AC10[10]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="102 Discrete Outputs.1 Time On" DataType="UINT16[2]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="102 Discrete Outputs.2 Status" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="102 Discrete Outputs.3 Mode" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0">
          <Device Tag="102 Discrete Outputs.3 Mode.0" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.1" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.2" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.3" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.4" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.5" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.6" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.3 Mode.7" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
        </Device>
        <Device Tag="102 Discrete Outputs.4 Alarm Code" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0">
          <Device Tag="102 Discrete Outputs.4 Alarm Code.0" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.1" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.2" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.3" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.4" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.5" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.6" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="102 Discrete Outputs.4 Alarm Code.7" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
        </Device>
      </Device>
      <Device Tag="103 Analog Inputs" DataType="" IsUserDefined="False" Used="0" Dim="0">
        <Device Tag="103 Analog Inputs.0 Point Tag ID" DataType="AC10[10]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.1 Units" DataType="AC10[10]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.2 Scan Period" DataType="UINT16[2]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.3 Filter" DataType="UINT16[2]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.4 Low Reading EU" DataType="FL[4]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.5 High Reading EU" DataType="FL[4]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.6 EU Value" DataType="FL[4]" IsUserDefined="False" Used="0" Dim="0" />
        <Device Tag="103 Analog Inputs.7 Mode" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0">
          <Device Tag="103 Analog Inputs.7 Mode.0" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.1" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.2" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.3" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.4" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.5" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.6" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
          <Device Tag="103 Analog Inputs.7 Mode.7" DataType="BIN[1]" IsUserDefined="False" Used="0" Dim="0" />
        </Device>
      </Device>
    </Scope>
  </Scopes>
</TagInfo>
