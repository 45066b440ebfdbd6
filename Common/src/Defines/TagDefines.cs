namespace Common.Defines
{
    /// <summary>
    /// Which tags a tag tree shows: all, only those used in the project, or only the unused ones.
    /// </summary>
    public enum FilterMode
    {
        UnFiltered,
        ByUsed,
        ByUnused
    }

    /// <summary>
    /// Device setting a tag's data type maps to: BIT/WORD/FLOAT for Logix tags, Bit/Integer/FP for
    /// Micro800 tags.
    /// </summary>
    public enum TagDeviceSettingType
    {
        BIT,
        WORD,
        FLOAT,
        Bit,
        Integer,
        FP
    }
}
