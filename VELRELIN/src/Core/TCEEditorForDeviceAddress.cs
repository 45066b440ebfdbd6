/*
 * Static holder for the program file, device address and numeric address shared by editor code.
 * The address uses ulong.MaxValue as its unset value, and DeInitialize resets both strings to
 * empty and the address to that value.
 */
using System.Windows.Forms;

namespace VELRELIN.Core
{
	public static class TCEEditorForDeviceAddress
	{
		private static string programFile = "";
		private static string deviceAddress = "";
		private static ulong address = ulong.MaxValue;

		public static ulong Address
		{
			get
			{
				return TCEEditorForDeviceAddress.address;
			}
			set
			{
				TCEEditorForDeviceAddress.address = value;
			}
		}

		public static string ProgramFile
		{
			get
			{
				return TCEEditorForDeviceAddress.programFile;
			}
			set
			{
				TCEEditorForDeviceAddress.programFile = value;
			}
		}

		public static string DeviceAddress
		{
			get
			{
				return TCEEditorForDeviceAddress.deviceAddress;
			}
			set
			{
				TCEEditorForDeviceAddress.deviceAddress = value;
			}
		}

		public static void DeInitialize()
		{
			TCEEditorForDeviceAddress.programFile = string.Empty;
			TCEEditorForDeviceAddress.deviceAddress = string.Empty;
			TCEEditorForDeviceAddress.address = ulong.MaxValue;
		}
	}
}
