using Common.Defines;
using System.Windows.Forms;
using VELRELIN.ICore.Interfaces;
using Config.Interfaces;

namespace Config.Core
{
    /// <summary>
    /// Lazily created single instance that owns the active reader.
    /// </summary>
    public class ReaderFactory
    {

        /// <summary>
        /// singleton
        /// </summary>
        private static ReaderFactory instance;

        /// <summary>
        /// Active type.
        /// </summary>
        private ConfigFileType activeCfgType;

        /// <summary>
        /// Active reader.
        /// </summary>
        private IReader reader;

        /// <summary>
        /// private constructor
        /// </summary>

        private ReaderFactory()
        {
        }

        public static ReaderFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ReaderFactory();
                }
                return instance;
            }
        }

        /// <summary>
        /// get/set reader type. This forces the factory to instantiate a reader with the
        /// specified type.
        /// </summary>
        public ConfigFileType ActiveReaderType
        {
            get
            {
                return activeCfgType;
            }
            // Every set builds a new reader, even for the same type. ConfigFile and
            // ReadableDeviceProps set on the previous reader are lost, so set the type first and
            // then configure the reader.
            set
            {
                activeCfgType = value;
                InitializeReader();
            }
        }


        public IReader ActiveReader 
        {
            get
            {
                return reader;
            }
            private set
            {
                reader = value;
            }
        }

        /// <summary>
        /// Types other than SIF, TAGRANGE and XML_CONFIG leave the current reader in place. That
        /// reader is null until a type has been set.
        /// </summary>
        private void InitializeReader()
        {
            switch (ActiveReaderType)
            {
                case ConfigFileType.SIF:
                    reader = new SIFReader();
                    break;
                case ConfigFileType.TAGRANGE:
                    reader = new TagRangeReader();
                    break;                
                case ConfigFileType.XML_CONFIG:
                    reader = new XMLConfigReader();
                    break;
            }
        }
    }
}
