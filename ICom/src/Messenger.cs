using System;
using System.IO;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VELRELIN.ICore.Common;
using ICom.Defines;
using ICom.Core;
using ICom.Interfaces;
using VELRELIN.ICore.Interfaces;


namespace ICom
{
    // --------------------------------------------------------
    // MESSENGER COMMUNICATION LAYER
    // --------------------------------------------------------

    // Messenger is a communication layer tha will allow applications
    // to talk with each other. There are (2) alternatives to 
    // communication.
    // 
    // 1. Socket Communication
    // 2. Win32 Message

    public class Messenger
    {
        // Active Messenger
        IMessenger Msgr;

        string ApplicationName = string.Empty;

        public Messenger()
        {
            // Sets the shared factory, which affects every later user of
            // MessengerFactory.Instance, not only this object.
            MessengerFactory.Instance.ActiveCommType = CommunicationType.WIN32MSG;
        }

        #region Properties

        // Active Messenger
        IMessenger ActiveMessenger
        {
            get { return Msgr; }
            set { Msgr = value; }
        }

        // Application Name
        string AppName
        {
            get { return ApplicationName; }
            set { ApplicationName = value; }
        }

        #endregion

        #region Events Handling

        // This event is raised for ResolveMessageDelegate delegate.
        public ResolveMsgDelegate ResolveMsg
        {
            // These setters subscribe to events on the active messenger, so Activate must be
            // called first or ActiveMessenger is null. Each assignment adds a handler and never
            // replaces one.
            set { ActiveMessenger.ResolveMsg += value; }
        }

        // This event is raised for IComErrorHandlerDelegate delegate.
        public IComErrorHandlerDelegate MsgrError
        {
            set { ActiveMessenger.MessengerError += value; }
        }

        #endregion

        #region Properties

        // CommUsingFile tells whether we should use a
        // text file to share #'s between applications.
        public bool CommUsingFile
        {
            // Like every property below, this forwards to the active messenger and needs Activate
            // to have run first.
            get { return ActiveMessenger.CommUsingFile; }
            set { ActiveMessenger.CommUsingFile = value; }
        }

        // pass the path for the text file
        public string FileXChangePath
        {
            get { return ActiveMessenger.FileXChangePath; }
            set { ActiveMessenger.FileXChangePath = value; }
        }

        // Messenger ID for sending/receiving messages
        public string AppID
        {
            get { return ActiveMessenger.AppID; }
            set { ActiveMessenger.AppID = value; }
        }

        // Host running the messenger instance.
        public string Host
        {
            get { return Msgr.Host; }
            set { Msgr.Host = value; }
        }

        // Port that messenger operates on.
        public int Port
        {
            get { return Msgr.Port; }
            set { Msgr.Port = value; }
        }

        // Main window receiving the messages (GET ONLY)
        public IntPtr Hwnd
        {
            // Read-only; the window behind it is created by the messenger's Activate.
            get { return Msgr.Hwnd; }
        }

        #endregion

        #region Methods

        // Activate specific Messenger
        public IntPtr Activate(string appName)
        {
            AppName = appName;
            // The factory decides which messenger is returned; the constructor set it to WIN32MSG,
            // so every Messenger instance switches the shared factory to Win32 messaging.
            IMessenger lMsgr = MessengerFactory.Instance.ActiveMessenger;
            IntPtr hwnd = lMsgr.Activate();
            // ActiveMessenger is assigned only after Activate returns, so if it throws, this
            // object keeps its previous messenger, or null on first use.
            ActiveMessenger = lMsgr;
            // Must run after ActiveMessenger is set, because it writes FileXChangePath through it.
            CreateDataXChangeInfo(hwnd);
            return hwnd;
        }

        // Deactivate specific Messenger
        public IntPtr Deactivate(string appName)
        {
            AppName = appName;
            IMessenger lMsgr = MessengerFactory.Instance.ActiveMessenger;
            // Releases the messenger's hidden window; no live handle is returned.
            lMsgr.Release();
            IntPtr hwnd = IntPtr.Zero;
            ActiveMessenger = lMsgr;
            CreateDataXChangeInfo(hwnd);
            return hwnd;
        }

        private void CreateDataXChangeInfo(IntPtr Hwnd)
        {
            try
            {
                // The folder is per user (roaming application data), so only applications run by
                // the same user share the exchange file.
                string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string FilePath = string.Format("{0}\\DataExchange", appDataFolder);

                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }

                // this file is used for communication between applications on same desktop
                ActiveMessenger.FileXChangePath = FilePath;
            }
            catch (Exception)
            {
                // Any failure here is swallowed, leaving FileXChangePath as it was; Release then
                // builds its file name from that earlier value.
                ;
            }
        }

        // Check to see if a message is registered with us ...
        public bool IsMsgRegistered(int MsgID)
        {
            return ActiveMessenger.IsMsgRegistered(MsgID);
        }

        // This will release the messenger from taking incomming messages ...
        //
        // Should be called before Closing the Programm...
        public bool Release()
        {
            // A zero handle means Activate never produced a window, so there is no entry in the
            // exchange file to clear and nothing to release; this returns true without touching
            // ActiveMessenger.
            if (ActiveMessenger == null || Hwnd == IntPtr.Zero) { return true; }

            // Reads FileXChangePath from the active messenger, which CreateDataXChangeInfo set
            // during Activate; the handle file sits inside that folder.
            string sFileName = string.Format("{0}\\Communication.ini", ActiveMessenger.FileXChangePath);

            if (File.Exists(sFileName))
            {
                string sFileCont;

                // The whole file is read and the reader closed before the writer opens it, since
                // StreamWriter with append false truncates the file it opens.
                using (StreamReader sr = new StreamReader(sFileName))
                {
                    sFileCont = sr.ReadToEnd();
                    sr.Close();
                }

                // The handle is written in its decimal form and every occurrence is replaced by
                // "0", so any other number in the file containing the same digits is rewritten
                // too. The file is rewritten whole, not edited in place.
                sFileCont = sFileCont.Replace(Hwnd.ToString(), "0");

                using (StreamWriter sw = new StreamWriter(sFileName, false))
                {
                    sw.Write(sFileCont);
                    sw.Close();
                }
            }

            // The exchange file is cleared before the messenger releases its window, while Hwnd
            // still returns the handle that was written.
            return ActiveMessenger.Release();
        }

        // Send a message with data
        public bool SendMsg(IComMessage msg)
        {
            return ActiveMessenger.SendMsg(msg);
        }

        // Send a win32 type message (no serialization)
        public void SendMsg(IntPtr Hwnd, uint MessageID, IntPtr wParam, IntPtr lParam)
        {
            ActiveMessenger.SendMsg(Hwnd, MessageID, wParam, lParam);
        }

        // Post a win32 type message (no serialization)
        public void PostMsg(IntPtr Hwnd, uint MessageID, IntPtr wParam, IntPtr lParam)
        {
            ActiveMessenger.PostMsg(Hwnd, MessageID, wParam, lParam);
        }

        // SendWinMsg allows serialized data message to be send on 
        // Win32 communication platform
        public bool SendWinMsg(IntPtr windowHandle, int messageID, ref IComSerialize Data, ref IComSerialize Tag)
        {
            return ActiveMessenger.SendWinMsg(windowHandle, messageID, ref Data, ref Tag);
        }

        // PostWinMsg allows serialized data message to be posted on 
        // Win32 communication platform
        public bool PostWinMsg(IntPtr windowHandle, int messageID, ref IComSerialize Data, ref IComSerialize Tag)
        {
            return ActiveMessenger.PostWinMsg(windowHandle, messageID, ref Data, ref Tag);
        }

        // Handles incomming win32 messages
        public bool OnReceiveWinMsg(ref Message msg)
        {
            return ActiveMessenger.OnReceiveWinMsg(ref msg);
        }

        // Subscribe message
        // 
        // subscribing also sets the type of the serializble class we're expecting
        public void SubscribeMsg(int MsgID, MessageHandlerDelegate msgHandler, System.Type type)
        {
            ActiveMessenger.SubscribeMsg(MsgID, msgHandler, type);
        }

        // 
        // Sends the message and waits for a reply ...
        // -----------------------------------------------------------
        // The consumer/provider calling this method will freeze
        // on this method ...
        public bool SendMsgTimeOut(IComMessage msg)
        {
            return ActiveMessenger.SendMsgTimeOut(msg);
        }
        #endregion

    }

    //--------------------------------------------------------------------------
    // The transparent window class to accept windows messages
    //--------------------------------------------------------------------------
    public class MsgTarget : DevComponents.DotNetBar.Office2007Form
    {
        // the messenger instance
        private IMessenger msgr = null;

        private System.ComponentModel.IContainer components = null;

        // Messenger instance
        private IMessenger Messenger
        {
            get { return msgr; }
            set { msgr = value; }
        }

        // Handle to this transparent window
        public IntPtr Hwnd
        {
            // Reading Handle creates the window if it has not been created yet.
            get { return this.Handle; }
        }

        #region Constructor/Destructors

        // the param is the messenger instance
        // so we can invoke OnReceiveMessage call
        public MsgTarget(IMessenger msgr)
        {
            // Stored before InitializeComponent so WndProc can reach the messenger from the first
            // message the window receives; a null messenger would make WndProc throw.
            Messenger = msgr;
            InitializeComponent();
        }

        #endregion

        #region WndProc
        // Message Handling for registered messages,
        // all others go to the base window procedure
        protected override void WndProc(ref Message m)
        {
            // we're going through this only for
            // one type of messages ...
            if (Messenger.IsMsgRegistered(m.Msg))
            {
                Messenger.OnReceiveWinMsg(ref m);
            }

            base.WndProc(ref m);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MsgTarget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(198, 110);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "MsgTarget";
            this.Text = "MsgTarget";
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

    }


}
