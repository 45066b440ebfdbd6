using System;
using VELRELIN.ICore.Common;
using System.ComponentModel.Design;
using System.Windows.Forms;
using ICom.Core;
using VELRELIN.ICore.Interfaces;
using ICom.Defines;

namespace ICom.Interfaces
{
    /// <summary>
    /// IMessenger interface for messaging between applications
    /// </summary>
    public interface IMessenger
    {
        #region Events

        // This event is raised for ResolveMessageDelegate delegate.
        event ResolveMsgDelegate ResolveMsg;

        // This event is raised for IComErrorHandlerDelegate delegate.
        event IComErrorHandlerDelegate MessengerError;

        #endregion

        /// <summary>
        /// Messenger AppID (key)
        /// </summary>
        string AppID { get; set; }

        /// <summary>
        /// Host for communication
        /// </summary>
        string Host { get; set; }

        /// <summary>
        /// Port for communication
        /// </summary>
        int Port { get; set; }

        // This is used for the transparent window handle ...
        IntPtr Hwnd { get; }

        /// <summary>
        /// CommUsingFile tells whether we should use a
        // text file to share #'s between applications.
        /// </summary>
        bool CommUsingFile { get; set; }

        /// <summary>
        /// File used for bi-directional communication
        /// </summary>
        string FileXChangePath { get; set; }

        /// <summary>
        /// Is the message registered ?
        /// </summary>
        bool IsMsgRegistered(int MsgID);

        /// <summary>
        /// Creates a Msg Target hidden window so that the
        /// message can be received by the application ...
        /// </summary>
        IntPtr Activate();

        /// <summary>
        /// Release the hidden window ...
        /// </summary>
        bool Release();

        /// <summary>
        /// Sends the message ...
        /// </summary>
        bool SendMsg(IComMessage msg);

        // This method is for sending win32 sys messages
        // we know we don't have serialized data here ...
        void SendMsg(IntPtr Hwnd, uint MessageID, IntPtr wParam, IntPtr lParam);

        // This method is for posting win32 sys messages
        // we know we don't have serialized data here ...
        void PostMsg(IntPtr Hwnd, uint MessageID, IntPtr wParam, IntPtr lParam);

        // SendWinMsg allows serialized data message to be send on 
        // Win32 communication platform
        // 
        // the windowHWND is the target hwnd window to which
        // we're sending a WIN32 message
        //
        // Data: the data we want to cross-serialize off the bat
        //
        bool SendWinMsg(IntPtr windowHandle, int messageID, ref IComSerialize Data, ref IComSerialize Tag);

        // PostWinMsg allows serialized data message to be POSTED on 
        // Win32 communication platform
        // 
        // the windowHWND is the target hwnd window to which
        // we're posting a WIN32 message
        //
        // Data: the data we want to cross-serialize off the bat
        //
        bool PostWinMsg(IntPtr windowHandle, int messageID, ref IComSerialize Data, ref IComSerialize Tag);

        /// <summary>
        /// When receiving incomming message ...
        /// </summary>
        bool OnReceiveWinMsg(ref Message msg);

        /// <summary>
        /// Subscribe a message ...
        /// </summary>
        void SubscribeMsg(int MsgID, MessageHandlerDelegate msgHandler, Type type);

        // 
        // Sends the message and waits for a reply ...
        // -----------------------------------------------------------
        // The consumer/provider calling this method will freeze
        // on this method ...
        bool SendMsgTimeOut(IComMessage msg);
    }
}
