/*
 * Holds the column layout for CRW lists as plain get/set pairs: an int width and a bool show flag
 * for each column, in three sets for rung-based lists, FBD lists and screen columns, plus a header
 * height. Each property reads or writes only its own field, with no checks and no change events,
 * so a caller that needs limits on widths must enforce them itself. A new instance shows every
 * column at width 100.
 */
using VELRELIN.ICore.Interfaces;

namespace Config.Core
{
    /// <summary>
    /// Each width setter accepts any int, including zero or negative values, and each show flag is
    /// independent of its width, so a hidden column keeps the width it was given.
    /// </summary>
    public class CRWDisplaySettings
    {

        /// <summary>
        /// Widths for the rung-based list columns; every one starts at 100 until a caller sets it.
        /// </summary>
        private int programNameWidth = 100;
        private int rungWidth = 100;
        private int lineWidth = 100;
        private int symbolWidth = 100;
        private int tagNameWidth = 100;
        private int dataTypeWidth = 100;
        private int repeatWidth = 100;
        private int commentWidth = 100;

        /// <summary>
        /// Widths for the FBD list columns, kept apart from the rung-based set so the two lists can
        /// be sized independently.
        /// </summary>
        private int  fbdProgramNameWidth = 100;
        private int fbdBlockTypeWidth    = 100;
        private int fbdDataTypeWidth     = 100;
        private int fbdParameterWidth    = 100;
        private int fbdDeviceAddrWidth   = 100;

        /// <summary>
        /// Show flags start true, so all columns are visible until turned off.
        /// </summary>
        private bool showProgramNameColumn  = true;
        private bool showRungCoulmn         = true;
        private bool showLineCoulmn         = true;
        private bool showSymbolCoulmn       = true;
        private bool showTagNameCoulmn      = true;
        private bool showDataTypeCoulmn     = true;
        private bool showRepeatCoulmn       = true;
        private bool showCommentCoulmn      = true;

        /// <summary>
        /// Show flags for the FBD list; the two fields starting with lower-case fbdshow back
        /// FbdShowBlockTypeCoulmn and FbdShowParameterCoulmn.
        /// </summary>
        private bool fbdShowProgramNameColumn  = true;
        private bool fbdShowDataTypeCoulmn     = true;        
        private bool fbdshowBlockTypeCoulmn    = true;
        private bool fbdshowParameterCoulmn    = true;
        private bool fbdShowDeviceAddrColumn   = true;

        /// <summary>
        /// Widths and show flags for the screen type, screen number and part name columns.
        /// </summary>
        private int screenTypeWidth = 100;
        private int screenNoWidth = 100;
        private int partNameWidth = 100;

        private bool showScreenTypeColumn = true;
        private bool showScreenNoColumn = true;
        private bool showPartNameCoulmn = true;
        /// <summary>
        /// Header height, like the widths, starts at 100 and is stored unchecked.
        /// </summary>
        private int crwHeaderHeight = 100;

        #region Width Propertis


        /// <summary>
        /// Program name width for the rung-based list; the FBD list has its own value in
        /// FbdProgramNameWidth.
        /// </summary>
        public int ProgramNameWidth
        {
            get { return programNameWidth; }
            set { this.programNameWidth = value; }
        }

        public int RungWidth
        {
            get { return rungWidth; }
            set { this.rungWidth = value; }
        }

        public int LineWidth
        {
            get { return lineWidth; }
            set { this.lineWidth = value; }
        }

        public int SymbolWidth
        {
            get { return symbolWidth; }
            set { this.symbolWidth = value; }
        }

        public int TagNameWidth
        {
            get { return tagNameWidth; }
            set { this.tagNameWidth = value; }
        }

        public int DataTypeWidth
        {
            get { return dataTypeWidth; }
            set { this.dataTypeWidth = value; }
        }

        public int RepeatWidth
        {
            get { return repeatWidth; }
            set { this.repeatWidth = value; }
        }

        public int CommentWidth
        {
            get { return commentWidth; }
            set { this.commentWidth = value; }
        }

        #endregion

        #region Show/Hide Columns


        /// <summary>
        /// Show/Hide column properties
        /// </summary>
        public bool ShowProgramNameColumn
        {
            get { return showProgramNameColumn; }
            set { this.showProgramNameColumn = value; }
        }

        /// <summary>
        /// The Coulmn spelling is part of these public property names, so code that refers to them
        /// by name must use it as written.
        /// </summary>
        public bool ShowRungCoulmn
        {
            get { return showRungCoulmn; }
            set { this.showRungCoulmn = value; }
        }

        public bool ShowLineCoulmn
        {
            get { return showLineCoulmn; }
            set { this.showLineCoulmn = value; }
        }

        public bool ShowSymbolCoulmn
        {
            get { return showSymbolCoulmn; }
            set { this.showSymbolCoulmn = value; }
        }

        public bool ShowTagNameCoulmn
        {
            get { return showTagNameCoulmn; }
            set { this.showTagNameCoulmn = value; }
        }

        public bool ShowDataTypeCoulmn
        {
            get { return showDataTypeCoulmn; }
            set { this.showDataTypeCoulmn = value; }
        }

        public bool ShowRepeatCoulmn
        {
            get { return showRepeatCoulmn; }
            set { this.showRepeatCoulmn = value; }
        }

        public bool ShowCommentCoulmn
        {
            get { return showCommentCoulmn; }
            set { this.showCommentCoulmn = value; }
        }

        #endregion



        #region FBD CRW width
        /// <summary>
        /// FBD CRW width properties
        /// </summary>

        public int FbdProgramNameWidth
        {
            get { return fbdProgramNameWidth; }
            set { this.fbdProgramNameWidth = value; }
        }

        public int FbdBlockTypeWidth
        {
            get { return fbdBlockTypeWidth; }
            set { this.fbdBlockTypeWidth = value; }
        }

        /// <summary>
        /// Backed by fbdDeviceAddrWidth; the property name is longer than its field name.
        /// </summary>
        public int FbdDeviceAddressWidth
        {
            get { return fbdDeviceAddrWidth; }
            set { this.fbdDeviceAddrWidth = value; }
        }

        public int FbdDataTypeWidth
        {
            get { return fbdDataTypeWidth; }
            set { this.fbdDataTypeWidth = value; }
        }

        public int FbdParameterWidth
        {
            get { return fbdParameterWidth; }
            set { this.fbdParameterWidth = value; }
        }


        #endregion

        #region FBD CRW Display Properties


        /// <summary>
        /// Show/Hide column properties FBD CRW.
        /// </summary>
        public bool FbdShowProgramNameColumn
        {
            get { return fbdShowProgramNameColumn; }
            set { this.fbdShowProgramNameColumn = value; }
        }

        public bool FbdShowDataTypeCoulmn
        {
            get { return fbdShowDataTypeCoulmn; }
            set { this.fbdShowDataTypeCoulmn = value; }
        }


        /// <summary>
        /// Reads and writes fbdshowBlockTypeCoulmn, whose lower-case s differs from the property
        /// name.
        /// </summary>
        public bool FbdShowBlockTypeCoulmn
        {
            get { return fbdshowBlockTypeCoulmn; }
            set { this.fbdshowBlockTypeCoulmn = value; }
        }

        public bool FbdShowParameterCoulmn
        {
            get { return fbdshowParameterCoulmn; }
            set { this.fbdshowParameterCoulmn = value; }
        }

        public bool FbdShowDeviceAddrColumn
        {
            get { return fbdShowDeviceAddrColumn; }
            set { this.fbdShowDeviceAddrColumn = value; }
        }
	#endregion

        #region CRW Header Properties
        /// <summary>
        /// Header column widths, stored the same way as the list widths.
        /// </summary>
        public int ScreenTypeWidth
        {
            get { return screenTypeWidth; }
            set { this.screenTypeWidth = value; }
        }
        public int ScreenNoWidth
        {
            get { return screenNoWidth; }
            set { this.screenNoWidth = value; }
        }
        public int PartNameWidth
        {
            get { return partNameWidth; }
            set { this.partNameWidth = value; }
        }
        /// <summary>
        /// Show flags for the header columns, true by default.
        /// </summary>
        public bool ShowScreenTypeColumn
        {
            get { return showScreenTypeColumn; }
            set { this.showScreenTypeColumn = value; }
        }
        public bool ShowScreenNoColumn
        {
            get { return showScreenNoColumn; }
            set { this.showScreenNoColumn = value; }
        }
        public bool ShowPartNameCoulmn
        {
            get { return showPartNameCoulmn; }
            set { this.showPartNameCoulmn = value; }
        }
        /// <summary>
        /// Header height is a single value shared by the whole header row.
        /// </summary>
        public int CRWHeaderHeight
        {
            get { return crwHeaderHeight; }
            set { this.crwHeaderHeight = value; }
        }

        #endregion
    }
}
