/*
 * Pairs an old and a new Device_CrossREF and converts the pair to and from XML. The IComSerialize
 * members are implemented explicitly, so callers reach them only through an IComSerialize
 * reference. DeSerialize parses into a temporary instance and copies both devices across.
 * Serialize returns an empty string when serialization throws. Clone copies the OldDevice and
 * NewDevice values instead of constructing new Device_CrossREF objects.
 */
#region NameSpaces

using System.IO;
using Common;
using VELRELIN.ICore.Interfaces;
using System.Xml.Serialization;

#endregion

namespace VELRELIN.ICore.Data
{
    public class ReplaceDevice : IComSerialize
    {
        /// <summary>
        /// The initializers give both devices a value even when the parameterless constructor is
        /// used, as it is by XmlSerializer.
        /// </summary>
        private Device_CrossREF oldDevice = new Device_CrossREF(); 
        private Device_CrossREF newDevice = new Device_CrossREF();

        public ReplaceDevice()
        {
        }

        /// <summary>
        /// Each argument must really be a Device_CrossREF; any other IDevice_CrossREF
        /// implementation makes the cast throw InvalidCastException.
        /// </summary>
        public ReplaceDevice(Interfaces.IDevice_CrossREF oldDev, Interfaces.IDevice_CrossREF NewDev)
        {
            oldDevice = (Device_CrossREF)oldDev;
            newDevice = (Device_CrossREF)NewDev;
        }        

        public Device_CrossREF OldDevice
        {
            get { return oldDevice; }
            set { oldDevice = value; }
        }

        public Device_CrossREF NewDevice
        {
            get { return newDevice; }
            set { newDevice = value; }
        }

        #region IComSerialize Members

        /// <summary>
        /// Unlike Serialize, this has no try/catch, so parse errors reach the caller.
        /// </summary>
        void IComSerialize.DeSerialize(string xmlString)
        {
            using (StringReader stReader = new StringReader(xmlString))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ReplaceDevice));
                ReplaceDevice cr = (ReplaceDevice)xmlSerializer.Deserialize(stReader);

                this.OldDevice = cr.oldDevice;
                this.NewDevice = cr.newDevice;
            }
        }

        string IComSerialize.Serialize()
        {
            string Retval = string.Empty;

            // Any exception is swallowed, so callers cannot tell a failure from an empty result
            // except by checking for an empty string.
            try
            {
                using (StringWriter stWriter = new StringWriter())
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(ReplaceDevice));
                    xmlSerializer.Serialize(stWriter, this);
                    Retval = stWriter.ToString();
                    stWriter.Close();
                }
            }
            catch
            {
            }

            return Retval;
        }

        IComSerialize IComSerialize.Clone()
        {
            ReplaceDevice dbCon = new ReplaceDevice();
            dbCon.OldDevice = this.OldDevice;           
            dbCon.NewDevice = this.NewDevice;            
            return (IComSerialize)dbCon;
        }
        #endregion
    }
}
