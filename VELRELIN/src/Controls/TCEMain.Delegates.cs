/*
 * Declares, for the TCEMain control, a pattern for indirect allocation numbers and three delegate
 * types.
 */
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Common;
using DevComponents.DotNetBar;
using VELRELIN.Commands;
using VELRELIN.Core;
using VELRELIN.ICore.Data;
using VELRELIN.ICore.Interfaces;
namespace VELRELIN.Controls
{
    public partial class TCEMain : UserControl
    {
        /// <summary>
        /// Case-insensitive; matches a whole address: one of the listed prefixes, digits, a colon
        /// and index register P0 to P15, as in d100:P3, while P16 fails.
        /// </summary>
        private static Regex allocationNumberPattern_IndirectionDevice =
            new Regex("\\A(?<DeviceData>(?:I|Q|M|R|T|TC|TP|C|CC|CP|D)[0-9]{1,}):(?<IndexRegister>P(?:[0-9]|1[0-5]|0[0-9]))$",
                      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        public delegate void DelUsedColClicked(CrossReference crossReference);
        public delegate void FuncOptionalTagValidate(string intputTag);
        private delegate void ReconstructDataGrid();
    }
}
