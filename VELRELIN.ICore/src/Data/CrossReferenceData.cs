/*
 * Four serializable data holders for cross-reference results. Two are entry types recording where
 * an operand is used: program, rung, line, instance, repeat index, comment and block details. Each
 * entry type is paired with a holder for a symbol name, a use count and a list of such entries.
 * The V2 pair stores rung, line and repeat index as ints and adds an X/Y point. The other pair
 * keeps those values as strings and adds a location string.
 */
namespace VELRELIN.ICore.Data
{
    using System;
    using System.Collections.Generic;
    using VELRELIN.ICore.EvtArgs;

    /// <summary>
    /// [Serializable] lets binary formatters copy every instance field, including the private ones
    /// behind the properties.
    /// </summary>
    [Serializable]
    public class CrossReferenceDataV2
    {
        public int programID;
        public string programName;
        public int rungNo;
        public int lineNo;
        public string instName;
        public string operandValue;
        public string dataType;
        public int repeatIndex;
        public string commentedValue;
        int pointX;
        int pointY;
        string fbdProgramName;
        string blockType;
        string fbdDataType;
        string parameterName;
        string deviceAddress;

        public int PointX
        {
            get { return pointX; }
            set { pointX = value; }
        }
        public int PointY
        {
            get { return pointY; }
            set { pointY = value; }
        }
        public string FBDProgramName
        {
            get { return fbdProgramName; }
            set { fbdProgramName = value; }
        }
        public string BlockType
        {
            get { return blockType; }
            set { blockType = value; }
        }
        public string FBDDataType
        {
            get { return fbdDataType; }
            set { fbdDataType = value; }
        }
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }
        public string DeviceAddress
        {
            get { return deviceAddress; }
            set { deviceAddress = value; }
        }
    }

    [Serializable]
    public class DeviceInfoV2
    {
        public string symbolName;
        public int usedCount;
        /// <summary>
        /// Created empty with each instance so entries can be added at once; it is null only if a
        /// caller assigns null.
        /// </summary>
        public List<CrossReferenceDataV2> lstCrossReferenceData = new List<CrossReferenceDataV2>();
    }

    [Serializable]
    public class CrossReferenceData
    {
        public int programID;
        public string programName;
        /// <summary>
        /// Held as strings here rather than ints, so any text can be stored as given without
        /// parsing.
        /// </summary>
        public string rungNo;
        public string lineNo;
        public string instName;
        public string operandValue;
        public string dataType;
        public string repeatIndex;
        public string commentedValue;
        public string location;
        string fbdProgramName;
        string blockType;
        string fbdDataType;
        string parameterName;
        string deviceAddress;

        public string FBDProgramName
        {
            get { return fbdProgramName; }
            set { fbdProgramName = value; }
        }
        public string BlockType
        {
            get { return blockType; }
            set { blockType = value; }
        }
        public string FBDDataType
        {
            get { return fbdDataType; }
            set { fbdDataType = value; }
        }
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }
        public string DeviceAddress
        {
            get { return deviceAddress; }
            set { deviceAddress = value; }
        }
    }

    [Serializable]
    public class DeviceInfo
    {
        public string symbolName;
        public int usedCount;
        /// <summary>
        /// Same pattern as DeviceInfoV2, but holding the string-based entries.
        /// </summary>
        public List<CrossReferenceData> lstCrossReferenceData = new List<CrossReferenceData>();
    }
}
