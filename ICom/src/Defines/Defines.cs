using System;
using VELRELIN.ICore.Interfaces;

namespace ICom.Defines
{
    #region Enums
    // This enums will hold identifiers of which types of messengers will be used.
    public enum CommunicationType
    {
        // Socket level communication
        SOCKET,

        // Win32 level communication
        WIN32MSG
    }
    #endregion

    #region Delegates

    /// <summary>
    /// This delegate is used to Resove Message ID (IComMessage) back into a string
    /// </summary>
    public delegate string ResolveMsgDelegate(int MsgID);

    /// <summary>
    /// This delegate is used to handle incomming message
    /// </summary>
    public delegate bool MessageHandlerDelegate(ref IComSerialize Data, ref IComSerialize Tag);

    /// <summary>
    /// This delegate is used to handle errors that may occur with message sending
    /// </summary>
    public delegate void IComErrorHandlerDelegate(Exception e);
    #endregion

}
