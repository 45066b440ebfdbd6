/*
 * Holds display settings that the configuration code reads through
 * ConfigManager.Instance.TceDispSettting: column widths, column visibility flags, an on-top flag,
 * header heights and an address interval. Every property is a plain get/set over a private field
 * with no checks, so any value, including zero or a negative width, is stored as given.
 * TagRangeReader reads INTERVAL and INTERVALCOMBOAUTOHIDE while it builds devices. Changing either
 * one afterwards does not alter devices or sections that were already built.
 */
namespace Config.Core
{
    public class TCEDisplaySetting
    {
        public TCEDisplaySetting()
        {
        }

        /// <summary>
        /// The column widths below all start at 100 until a caller assigns another value.
        /// </summary>
        private int tagWidth = 100;
        public int TagWidth
        {
            get
            {
                return tagWidth;
            }
            set
            {
                tagWidth = value;
            }
        }

        private int addressWidth = 100;
        public int AddressWidth
        {
            get
            {
                return addressWidth;
            }
            set
            {
                addressWidth = value;
            }
        }

        private int commnetWidth = 100;
        public int CommnetWidth
        {
            get
            {
                return commnetWidth;
            }
            set
            {
                commnetWidth = value;
            }
        }

        private int usedWidth = 100;
        public int UsedWidth
        {
            get
            {
                return usedWidth;
            }
            set
            {
                usedWidth = value;
            }
        }

        /// <summary>
        /// The getter returns this field unchanged, so ShowTagCoulmn is true unless it is set
        /// otherwise; ShowCommentCoulmn follows the same pattern.
        /// </summary>
        private bool hideTagCoulmn = true;
        public bool ShowTagCoulmn
        {
            get
            {
                return hideTagCoulmn;
            }
            set
            {
                hideTagCoulmn = value;
            }
        }

        private bool hideCommentCoulmn = true;
        public bool ShowCommentCoulmn
        {
            get
            {
                return hideCommentCoulmn;
            }
            set
            {
                hideCommentCoulmn = value;
            }
        }

        private bool tceOnTop = true;
        public bool TCEOnTop
        {
            get
            {
                return tceOnTop;
            }
            set
            {
                tceOnTop = value;
            }
        }

        /// <summary>
        /// Largest address span a single section may cover; it defaults to 50000, as in TCE.ini.
        /// </summary>
        private ulong interval = 50000;
        /// <summary>
        /// TagRangeReader.CreateSections compares range spans against this value: with the default
        /// 50000, a range 0–120000 becomes the sections 0–50000, 50000–100000 and 100000–120000.
        /// </summary>
        public ulong INTERVAL
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value;
            }
        }

        /// <summary>
        /// Defaults to false. TagRangeReader copies it into each new device's IsActiveRangeCombo,
        /// and CreateSections may then raise that flag to true.
        /// </summary>
        private bool intervalcomboautohide;
        public bool INTERVALCOMBOAUTOHIDE
        {
            get
            {
                return intervalcomboautohide;
            }
            set
            {
                intervalcomboautohide = value;
            }
        }

        /// <summary>
        /// Both header heights start at zero, because no initializer is given.
        /// </summary>
        private int headerHeight;
        public int HeaderHeight
        {
            get
            {
                return headerHeight;
            }
            set
            {
                headerHeight = value;
            }
        }

        private int headerEditorHeight;
        public int HeaderEditorHeight
        {
            get
            {
                return headerEditorHeight;
            }
            set
            {
                headerEditorHeight = value;
            }
        }
    }
}
