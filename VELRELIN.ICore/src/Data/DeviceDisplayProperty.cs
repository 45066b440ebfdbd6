/*
 * Public fields with no behaviour, read and written directly by other code. Most fall into groups
 * for a file number, an element number, a sub-element number and a 32-bit device. Each group has
 * some of a presence flag, a digit count, a caption, a min/max range and an int named Gradual.
 * Three separator strings, a format string and a total digit count sit alongside them.
 */
namespace VELRELIN.ICore.Data
{
    public class DeviceDisplayProperty
    {
        public bool m_bIs32BitDevicePresent;
        public int m_i32BitDeviceDigit;
        public bool m_bIsSubElementPresent;
        public int m_iSubElementNoDigit;
        public uint m_uiSubElementNoMax;
        public uint m_uiSubElementNoMin;
        public int m_iElementNoDigit;
        public int m_iFileNoDigit;
        public bool m_bIsElementNumberPresent;
        public string m_chSeperator1;
        public string m_chSeperator2;
        public string m_chSeperator3;
        public string m_sDeviceFormat;
        public bool m_bSecondSeparatorValid;
        public bool m_bIsFileNumberPresent;
        public int m_iTotalDigits;
        public string m_sFileCaption;
        public uint m_uiFileNoMin;
        public uint m_uiFileNoMax;
        public int m_eFileNoDeviceGradual;
        public string m_sElementCaption;
        public uint m_uiElementNoMin;
        public uint m_uiElementNoMax;
        public int m_eElementNoDeviceGradual;
        public string m_sSubElementCaption;
        public int m_eSubElementNoDeviceGradual;
        public string m_s32BitDeviceCaption;
        public uint m_ui32BitDeviceMin;
        public uint m_ui32BitDeviceMax;
        public int m_e32BitDeviceDeviceGradual;
    }
}
