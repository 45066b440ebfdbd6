/*
 * Holds constant names, indexes and codes shared by the program. These include grid and table
 * column positions, field and table names, INI section and key names, PLC type names,
 * cross-reference column names, grid icon states, usage codes, originator codes and device type
 * filters. The classes carry no logic; each groups related values so callers refer to them by name
 * rather than by literal.
 */
using System;

namespace Common.Defines
{
    public class CONST
    {
        /// <summary>
        /// GRID_IMAGE_INDEX takes position 0 and has no TABLE_ counterpart. Every other GRID_ value
        /// is one more than the TABLE_ value of the same name; for example, GRID_ALLOC_INDEX 3
        /// matches TABLE_ALLOC_INDEX 2.
        /// </summary>
        public const int GRID_IMAGE_INDEX = 0;
        public const int GRID_BIT_COL_INDEX = 1;
        public const int GRID_DEVICES_INDEX = 2;
        public const int GRID_ALLOC_INDEX = 3;
        public const int GRID_TAG_INDEX = 4; 
        public const int GRID_COMMENT_INDEX =5; 
        public const int GRID_USED_INDEX =6;
        public const int GRID_ALLOWSORT_INDEX =7;
        public const int GRID_ALLOC_INDEX_FOR_REPLACE=8;

        public const int GRID_USED_COLOR =9;
        public const int GRID_DUPLICATE_ALLOCATION_NO_0 =10;
        /// <summary>
        /// Belongs to a context menu list rather than the grid columns, and only shares the value 5
        /// with GRID_COMMENT_INDEX.
        /// </summary>
        public const int CONTEXTMENU_DELETESEPERATOR_INDEX =5;

        /// <summary>
        /// Each TABLE_ index is one lower than its GRID_ namesake. Changing one list without the
        /// other breaks that shift of one between them.
        /// </summary>
        public const int TABLE_BIT_COL_INDEX = 0;
        public const int TABLE_DEVICES_INDEX = 1;
        public const int TABLE_ALLOC_INDEX = 2;
        public const int TABLE_TAG_INDEX = 3;
        public const int TABLE_COMMENT_INDEX = 4;
        public const int TABLE_USED_INDEX = 5;
        public const int TABLE_ALLOWSORT_INDEX = 6;

        public const int TABLE_ALLOC_INDEX_FOR_REPLACE = 7;
        public const int TABLE_USED_COLOR = 8;
        public const int TABLE_DUPLICATE_ALLOCATION_NO_0 = 9;
       /// <summary>
       /// Unlike the const members, these are static fields. They can be reassigned at run time and
       /// are read when used, whereas const values are copied into each referencing assembly when
       /// it is built.
       /// </summary>
       public static int RowsPerTable = 10000;
       public static int MAX_SIZE_OF_COMMENTBOX = 255;
       public static string TAG = "Tag";
       public static string COMMENT = "Com";
       public static string PORTNO = "PortNo";
       public static string BIT = "Bit";
       public static string DEVICEADDRESS = "DeviceAddress";
       public static string DEVICEID = "DeviceID";
       public static string USED = "USED";
       public static string NAME = "Name";
       public static string DEVICES = "/Devices";
       public static string SIF = ".sif"; 
       public static string TAGRANGEXML = "TagRange.xml";
       public static string CROSSREFERENCE = "CrossReference";
       public static string TYPE = "Type";
       public static string HOST = "Host";       

        public const string DEVICETABLE = "DeviceTable";
        public const string WNVCROSSREFTABLE = "WNV_CROSSREFERENCE";
        public const string LDRCROSSREFTABLE = "LDR_CROSSREFERENCE";

        public const string WORD = "Word";
        public const string READONLY = "R";

        public const string KEY = "Key";
        public const string VALUE = "Value";
        public const string DESCRIPTION = "Description";
        public const string TAB_DELIMITER = "\t";
        public const string COMMA_DELIMITER = ",";
        public const string SEMICOL_DELIMITER = ";";

        public const string UNALLOCATED_TAG_NAME = "UNALLOCATED_TAG_NAME";

        public const string INVALID_OUT_OF_OPERAND_RANGE = "INVALID_OUT_OF_OPERAND_RANGE";

        public const string EXTRA_DATA_REGISTER = "D (Extra Data Register)";
        /// <summary>
        /// The key text is the string value, not the field name, so ADDRESSCCOLWIDTH stands for the
        /// key ADDRESSCOLWIDTH. These names are upper case, which matches the upper-casing
        /// IniFile.GetValue and SetValue apply to section and key.
        /// </summary>
        public const string TCEGRIDDETTINGS = "TCEGRIDDETTINGS";
        public const string ADDRESSCCOLWIDTH = "ADDRESSCOLWIDTH";
        public const string COMMENTCOLWIDTH = "COMMENTCOLWIDTH";
        public const string TAGCOLWIDTH = "TAGCOLWIDTH";
        public const string USEDCOLWIDTH = "USEDCOLWIDTH";
        public const string SHOWTAGNAME = "SHOWTAGNAME";
        public const string SHOWCOMMENT = "SHOWCOMMENT";
        public const string TCEONTOP = "TCEONTOP";
        public const string TCE_INI = "TCE.ini";


        public const string DEVICEGENERATIONSETTINGS = "DEVICEGENERATIONSETTINGS";
        public const string INTERVAL = "INTERVAL";

        public const string TCETREESETTINGS = "TCETREESETTINGS";
        public const string SHOWABDATATYPE = "SHOWABDATATYPE";
        public const string ABTAGWIDTH = "ABTAGWIDTH";
        public const string ABDATATYPEWIDTH = "ABDATATYPEWIDTH";
        public const string ABCOMMENTWIDTH = "ABCOMMENTWIDTH";
        public const string ABUSEDWIDTH = "ABUSEDWIDTH";
        public const string HEADERHEIGHT = "HEADERHEIGHT";
        public const string HEADEREDITORHEIGHT = "HEADEREDITORHEIGHT"; 
        public const string INTERVALCOMBOAUTOHIDE = "INTERVALCOMBOAUTOHIDE";


        public const string CRWGRIDDETTINGS = "CRWGRIDDETTINGS";
        public const string PROGRAMNAMEWIDTH = "PROGRAMNAMEWIDTH";
        public const string RUNGWIDTH = "RUNGWIDTH";
        public const string LINEWIDTH = "LINEWIDTH";
        public const string SYMBOLWIDTH = "SYMBOLWIDTH";        
        public const string TAGNAMEWIDTH = "TAGNAMEWIDTH";
        public const string DATATYPEWIDTH = "DATATYPEWIDTH";
        public const string REPEATWIDTH = "REPEATWIDTH";
        public const string COMMENTWIDTH = "COMMENTWIDTH";

        public const string SHOWPROGRAMNAMECOLUMN  = "SHOWPROGRAMNAMECOLUMN";
        public const string SHOWRUNGCOULMN  = "SHOWRUNGCOULMN";
        public const string SHOWLINECOULMN  = "SHOWLINECOULMN";
        public const string SHOWSYMBOLCOULMN  = "SHOWSYMBOLCOULMN";
        public const string SHOWTAGNAMECOULMN = "SHOWTAGNAMECOULMN";
        public const string SHOWDATATYPECOULMN = "SHOWDATATYPECOULMN";
        public const string SHOWREPEATCOULMN = "SHOWREPEATCOULMN";
        public const string SHOWCOMMENTCOULMN  = "SHOWCOMMENTCOULMN";
        public const string CRWHEADERHEIGHT = "CRWHEADERHEIGHT";        



        public const string  FBDPROGRAMNAMEWIDTH = "FBDPROGRAMNAMEWIDTH";
        /// <summary>
        /// Holds a lower-case letter. Passed to IniFile.GetValue or SetValue it becomes
        /// FBDBLOCKTYPEWIDTH, since both upper-case the key, while any case-sensitive lookup would
        /// see the mixed case.
        /// </summary>
        public const string FBDBlOCKTYPEWIDTH = "FBDBlOCKTYPEWIDTH";
        public const string FBDDEVICEADDRESSWIDTH = "FBDDEVICEADDRESSWIDTH";
        public const string FBDDATATYPEWIDTH = "FBDDATATYPEWIDTH";
        public const string FBDPARAMETERWIDTH = "FBDPARAMETERWIDTH";

        public const string SHOWFBDPROGRAMNAMECOLUMN = "SHOWFBDPROGRAMNAMECOLUMN";
        public const string SHOWFBDDEVICEADDRESSCOLUMN = "SHOWFBDDEVICEADDRESSCOLUMN";
        public const string SHOWFBDBlOCKTYPECOLUMN = "SHOWFBDBlOCKTYPECOLUMN";
        public const string SHOWFBDDATATYPECOLUMN = "SHOWFBDDATATYPECOLUMN";
        public const string SHOWFBDPARAMETERCOLUMN = "SHOWFBDPARAMETERCOLUMN";

        public const string SCREENTYPEWIDTH = "SCREENTYPEWIDTH";
        public const string SCREENNOWIDTH = "SCREENNOWIDTH";
        public const string PARTNAMEWIDTH = "PARTNAMEWIDTH";

        public const string SHOWSCREENTYPECOULMN = "SHOWSCREENTYPECOULMN";
        public const string SHOWSCREENNOCOULMN = "SHOWSCREENNOCOULMN";
        public const string SHOWPARTNAMECOULMN = "SHOWPARTNAMECOULMN";

        public const string TAG_COULMN_NAME = "TAG_NAME_0";
        public const string COMMENT_COULMN_NAME = "COMMENT_0";

        /// <summary>
        /// Has the same text as OriginatorConst.TCE, but the two are separate constants.
        /// </summary>
        public const string TCEMUTEX = "TCE";

        public const string ALLENBRADLEY = "ALLENBRADLEY";
        public const string IDECPLC = "IDECPLC";

        public const string DEVICEDISPLAY = "DEVICEDISPLAY";

        public const string DISPLAYTYPE = "DISPLAYTYPE";

        public const string SINTSTRING = "SINT(STRING)";

        public const string STRINGFAMILY = "StringFamily";
        public const string FamilyType = "FamilyType";
        public const string UserDefinedDataType = "Y";
    }
    /// <summary>
    /// OPENNET is mixed case, unlike the other three, so an ordinal comparison must use it exactly
    /// as written.
    /// </summary>
    public class PLCTYPECONSTANTS
    {
        public const string FT1A ="FT1A";
        public const string FC4A ="FC4A";
        public const string FC5A ="FC5A";
        public const string OPENNET ="OpenNet";
    }
 
    /// <summary>
    /// Static fields rather than const, like those in LDRCROSSSECTION, so their values can be
    /// changed at run time.
    /// </summary>
    public class NVCROSSSECTION
    {
        public static string SCREENTYPE = "ScreenType";
        public static string SCREENNO = "ScreenNo";
        public static string OBJECTNO = "ObjectNo";
        public static string PARTNAME = "PartName";
        public static string SETTINGNAME = "SettingName";


    }
    /// <summary>
    /// The texts are mixed case and one contains a space ("Data Type"), so any case-sensitive name
    /// match must use them exactly as written.
    /// </summary>
    public class LDRCROSSSECTION
    {
        public static string PROGRAMID = "PROGRAM_ID";
        public static string PROGRAM = "Program";
        public static string RUNG = "Rung";
        public static string LINE = "Line";
        public static string POS = "Pos";
        public static string SYMBOL = "Symbol";
        public static string OPERAND = "Operand";
        public static string DATATYPE = "Data Type";
        public static string REPEAT = "Repeat";
        public static string COMMENTED = "Commented";
        public static string ONUM = "Onum";
        public static string REPLACE = "Replace";
        public static string POINT = "Point";
        public static string BLOCKTYPE = "blockType";
        public static string PARAMETERNAME = "parameterName";
        public static string FBDPROGRANNAME = "fbdPrgramName"; 
        public static string FBDDATATYPE = "fbdDataType";

    }

    /// <summary>
    /// Consecutive values 0 to 4. Because they are plain int constants and not an enum, the
    /// compiler does not stop other int values being passed in their place.
    /// </summary>
    public class GridIconsState
    {
        public const int NO_BIT = 0;
        public const int BIT = 1;
        public const int COLLAPSE = 2;
        public const int EXPAND = 3;
        public const int INVISIBLE = 4;
    }

    /// <summary>
    /// USED_IN_BOTH (3) equals USED_IN_NV (1) bitwise OR USED_IN_LDR (2), and NOT_IN_USE is 0.
    /// </summary>
    public class UsedColorCode
    {
        public const int NOT_IN_USE = 0;
        public const int USED_IN_LDR = 2;
        public const int USED_IN_NV = 1;
        public const int USED_IN_BOTH =3;
    }
    public class OriginatorConst
    {
        public const string TCE = "TCE";
        public const string WNV = "WNV";
        public const string WLR = "WLR";
        public const string WCF = "WCF";
    }
    /// <summary>
    /// Each value is its own field name as text. The R_RW values are separate strings, not a
    /// combination of the R and RW values.
    /// </summary>
    public class TCEDeviceTypeFilter
    {
        public const string ALL = "ALL";
        public const string WORD_R = "WORD_R";
        public const string WORD_RW = "WORD_RW";
        public const string WORD_R_RW = "WORD_R_RW";
        public const string BIT_R = "BIT_R";
        public const string BIT_RW = "BIT_RW";
        public const string BIT_R_RW = "BIT_R_RW";
    }
}
