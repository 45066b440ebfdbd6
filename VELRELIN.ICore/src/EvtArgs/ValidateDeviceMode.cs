namespace WLRNV4CommonDialog.Constants
{
    /// <summary>
    /// Why used devices are validated and removed: a tag renamed, or its data type changed.
    /// </summary>
    public enum ValidateDeviceMode
    {
        TagChanged,
        DataTypeChanged
    }
}
