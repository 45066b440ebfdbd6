/*
 * Holds one cross-reference entry as plain get/set properties: where a symbol or operand appears
 * in a program, plus a point and a set of block-related strings. Both Clone methods copy every
 * property into a new instance. The interface Serialize writes the object out with XmlSerializer.
 */
namespace VELRELIN.ICore.Data
{
    using System;
    using VELRELIN.ICore.EvtArgs;
    using VELRELIN.ICore.Interfaces;

    public class CrossReference_CrossREF : IComSerialize
    {
        private uint type;
        private string tagFileName;
        private int programID;
        private string programName;
        private int rung;
        private int line;
        private string symbol;
        private string operand;
        private string dataType;
        private int rep;
        private string commented;
        private int pointX;
        private int pointY;
        /// <summary>
        /// Two naming patterns meet here. The fields above are lowercase behind capitalised
        /// properties, while these five capitalised fields sit behind lowercase properties such as
        /// fbdPrgramName.
        /// </summary>
        private string FbdPrgramName;
        private string BlockType;
        private string FbdDeviceAddress;
        private string ParameterName;
        private string FbdDataType;

        public uint Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        public string TagFileName
        {
            get
            {
                return this.tagFileName;
            }

            set
            {
                this.tagFileName = value;
            }
        }

        /// <summary>
        /// ProgramID, Rung, Line and Rep are plain ints and read as 0 until set.
        /// </summary>
        public int ProgramID
        {
            get
            {
                return this.programID;
            }

            set
            {
                this.programID = value;
            }
        }

        public string ProgramName
        {
            get
            {
                return this.programName;
            }

            set
            {
                this.programName = value;
            }
        }

        public int Rung
        {
            get
            {
                return this.rung;
            }

            set
            {
                this.rung = value;
            }
        }

        public int Line
        {
            get
            {
                return this.line;
            }

            set
            {
                this.line = value;
            }
        }

        public string Symbol
        {
            get
            {
                return this.symbol;
            }

            set
            {
                this.symbol = value;
            }
        }

        public string Operand
        {
            get
            {
                return this.operand;
            }

            set
            {
                this.operand = value;
            }
        }

        public string DataType
        {
            get
            {
                return this.dataType;
            }

            set
            {
                this.dataType = value;
            }
        }

        public int Rep
        {
            get
            {
                return this.rep;
            }

            set
            {
                this.rep = value;
            }
        }

        public string Commented
        {
            get
            {
                return this.commented;
            }

            set
            {
                this.commented = value;
            }
        }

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

        /// <summary>
        /// XmlSerializer names the element after this lowercase property, not after the private
        /// field.
        /// </summary>
        public string fbdPrgramName
        {
            get { return FbdPrgramName; }
            set { FbdPrgramName = value; }
        }

        public string blockType
        {
            get { return BlockType; }
            set { BlockType = value; }
        }

        public string fbdDeviceAddress
        {
            get { return FbdDeviceAddress; }
            set { FbdDeviceAddress = value; }
        }

        public string parameterName
        {
            get { return ParameterName; }
            set { ParameterName = value; }
        }

        public string fbdDataType
        {
            get { return FbdDataType; }
            set { FbdDataType = value; }
        }
        /// <summary>
        /// Returns a new instance with each property copied; strings end up as the same shared
        /// instances. On the right-hand side, bare names such as fbdPrgramName resolve to this
        /// object's properties, so those values are copied too. A property added to the class must
        /// be added here and again in IComSerialize.Clone, which repeats this list.
        /// </summary>
        public virtual CrossReference_CrossREF Clone()
        {
            CrossReference_CrossREF cr = new CrossReference_CrossREF
            {
                Type = this.Type,
                TagFileName = this.TagFileName,
                ProgramID = this.ProgramID,
                ProgramName = this.ProgramName,
                Rung = this.Rung,
                Line = this.Line,
                Symbol = this.Symbol,
                Operand = this.Operand,
                DataType = this.DataType,
                Rep = this.Rep,
                Commented = this.Commented,
                PointX = this.PointX,
                PointY = this.PointY,
                fbdPrgramName = fbdPrgramName,
                blockType = blockType,
                fbdDeviceAddress = fbdDeviceAddress,
                parameterName = parameterName,
                fbdDataType = fbdDataType,
            };
            return cr;
        }

        /// <summary>
        /// Same copy as the public Clone, typed as IComSerialize for callers that go through the
        /// interface.
        /// </summary>
        IComSerialize IComSerialize.Clone()
        {
            CrossReference_CrossREF cr = new CrossReference_CrossREF
            {
                Type = this.Type,
                TagFileName = this.TagFileName,
                ProgramID = this.ProgramID,
                ProgramName = this.ProgramName,
                Rung = this.Rung,
                Line = this.Line,
                Symbol = this.Symbol,
                Operand = this.Operand,
                DataType = this.DataType,
                Rep = this.Rep,
                Commented = this.Commented,
                PointX = this.PointX,
                PointY = this.PointY,
                fbdPrgramName = fbdPrgramName,
                blockType = blockType,
                fbdDeviceAddress = fbdDeviceAddress,
                parameterName = parameterName,
                fbdDataType = fbdDataType,
            };
            return cr;
        }

        /// <summary>
        /// Uses object's hash, which goes with the reference equality inherited because Equals is
        /// not overridden here.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public void DeSerialize(string xmlString)
        {
        }

        /// <summary>
        /// XmlSerializer relies on the implicit public parameterless constructor and writes each
        /// public read/write property as a child element. The text comes from a StringWriter, so
        /// its XML declaration names utf-16.
        /// </summary>
        String IComSerialize.Serialize()
        {
            string xmlizedString = null;
            using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CrossReference_CrossREF));
                xmlSerializer.Serialize(stringWriter, this);
                xmlizedString = stringWriter.ToString();
                stringWriter.Close();
            }

            return xmlizedString;
        }

        void IComSerialize.DeSerialize(string xmlString)
        {
        }
    }
}
