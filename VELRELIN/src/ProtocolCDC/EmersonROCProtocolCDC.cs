/*
 * Holds the settings of one Emerson ROC point address: point type, parameter, location, data type,
 * TLP text, and the editable TLP, bit and data-type choices. Each is a public read/write property
 * over a private field, which is the shape XmlSerializer reads and writes. The parameterless
 * constructor sets every field to empty, 0, E_UNCHECKED or E_DT_BIN, and Clone copies every field
 * through the copy constructor.
 */
using System;
using VELRELIN.Enums;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;
using System.Xml.Serialization;

#region [SVC00002 21/10/25 Add xml project file to support export names]

namespace VELRELIN.ProtocolCDC
{
    /// <summary>The type used for properties and methods in XML Serializer</summary>
    [Serializable]
    class EmersonROCProtocolCDC
    {
        #region [Properties]

        /// <summary>
        /// Declared apart from the other fields, but both constructors still reset or copy it like
        /// the rest.
        /// </summary>
        private int location;           //_SVC00002 21/10/25

        public string PointType
        {
            get { return pointType; }
            set { pointType = value; }
        }

        public string Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        public int Location                                 //_SVC00002 21/10/25
        {
            get { return location; }
            set { location = value; }
        }

        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        public string TLP
        {
            get { return tlp; }
            set { tlp = value; }
        }

        public eCheckState InputTLP
        {
            get { return inputTLP; }
            set { inputTLP = value; }
        }

        public string EditableTLP
        {
            get { return editableTLP; }
            set { editableTLP = value; }
        }

        public eCheckState EditableBit
        {
            get { return editableBit; }
            set { editableBit = value; }
        }

        public int EditableBitValue
        {
            get { return editableBitValue; }
            set { editableBitValue = value; }
        }

        public eDataType EditableDataType
        {
            get { return editableDataType; }
            set { editableDataType = value; }
        }
        #endregion

        #region [Class Variables]

        /// <summary>
        /// These initializers run before any constructor body; the parameterless constructor sets
        /// the same values again, and the copy constructor overwrites them all.
        /// </summary>
        private string pointType = string.Empty;
        private string parameter = string.Empty;
        private string dataType = string.Empty;
        private string tlp = string.Empty;
        private eCheckState inputTLP;                           //_SVC00002 21/10/25
        private string editableTLP = string.Empty;
        private eCheckState editableBit;
        private int editableBitValue;
        /// <summary>
        /// E_DT_BIN is the starting data-type choice for a new point.
        /// </summary>
        private eDataType editableDataType = eDataType.E_DT_BIN;

        #endregion

        #region [Constructors]

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmersonROCProtocolCDC()
        {
            //Initialize first
            this.pointType = string.Empty;
            // Every field gets a known value here, so a new instance never carries nulls in its
            // string properties.
            this.parameter = string.Empty;
            this.location = 0; //_SVC00002 21/10/25
            this.dataType = string.Empty;
            this.tlp = string.Empty;

            this.inputTLP = eCheckState.E_UNCHECKED;              //_SVC00002 21/10/25
            this.editableTLP = string.Empty;
            this.editableBit = eCheckState.E_UNCHECKED;
            this.editableBitValue = 0;
            this.editableDataType = eDataType.E_DT_BIN;

        }

        /// <summary>
        /// Constructor for cloning
        /// </summary>
        public EmersonROCProtocolCDC(EmersonROCProtocolCDC objEmersonROCProtocolCDC)
        {
            // All fields are strings, ints or enums; strings cannot be changed in place, so the
            // copy shares no mutable state with its source. A null source throws
            // NullReferenceException at this first field read.
            this.pointType = objEmersonROCProtocolCDC.pointType;
            this.parameter = objEmersonROCProtocolCDC.parameter;
            this.location = objEmersonROCProtocolCDC.location; //_SVC00002 21/10/25
            this.dataType = objEmersonROCProtocolCDC.dataType;
            this.tlp = objEmersonROCProtocolCDC.tlp;
            this.inputTLP = objEmersonROCProtocolCDC.inputTLP;      //_SVC00002 21/10/25
            this.editableTLP = objEmersonROCProtocolCDC.editableTLP;
            this.editableBit = objEmersonROCProtocolCDC.editableBit;
            this.editableBitValue = objEmersonROCProtocolCDC.editableBitValue;
            this.editableDataType = objEmersonROCProtocolCDC.editableDataType;
        }
        #endregion

        #region [Public Methods]
        /// <summary>
        /// Returns an independent copy, so a caller can edit it without changing the original.
        /// </summary>
        public EmersonROCProtocolCDC Clone()
        {
            return (new EmersonROCProtocolCDC(this));
        }
        #endregion
    }
}
#endregion /* [SVC00002 21/10/25 Add xml project file to support export names] */
