namespace VELRELIN.Controls
{
    /// <summary>
    /// Columns of the device grid that the code addresses by index.
    /// </summary>
    public enum TCEGridViewColumns
    {
        Allocation = 3,
        Tag = 4,
        Comment = 5,
        Used = 6
    }

    /// <summary>
    /// Use flags of a device (the USED_COLOR value): 1 and 2 combine to 3, as UsedColorCode does.
    /// </summary>
    public enum TypeFlagCode
    {
        None = 0,
        Tx_Write = 1,
        Rx_Read = 2,
        Tx_Write_AND_Rx_Read = 3
    }

    /// <summary>
    /// Expand state of a word row's bits: Zero for a row without bits, Collapsed (1) for a word
    /// whose bits are hidden.
    /// </summary>
    public enum BitExpandFlag
    {
        Zero = 0,
        Collapsed = 1,
        Expanding = 2,
        Expanded = 3
    }

    /// <summary>
    /// Columns of the AB tag tree.
    /// </summary>
    public enum TreeColumn
    {
        TAGNAME = 0,
        DATATYPE = 1,
        COMMENT = 2
    }
}
