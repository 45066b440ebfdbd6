/*
 * Holds a tree display's column widths and the visibility flag for its datatype column, each a
 * plain get/set over a private field. The widths start at 100, and ShowABDatatypeColumn returns
 * its backing field unchanged, so it starts as true.
 */
namespace Config.Core
{
    public class TCETreeDisplaySetting
    {
        public bool ShowABDatatypeColumn
        {
            get
            {
                return hideABDatatypeColumn;
            }
            set
            {
                hideABDatatypeColumn = value;
            }
        }

        private bool hideABDatatypeColumn = true;

        public int ABTagWidth
        {
            get
            {
                return abTagWidth;
            }
            set
            {
                abTagWidth = value;
            }
        }

        private int abTagWidth = 100;

        public int ABDataTypeWidth
        {
            get
            {
                return abDataTypeWidth;
            }
            set
            {
                abDataTypeWidth = value;
            }
        }

        private int abDataTypeWidth = 100;

        public int ABUsedWidth
        {
            get
            {
                return abUsedWidth;
            }
            set
            {
                abUsedWidth = value;
            }
        }

        private int abUsedWidth = 100;
    }
}
