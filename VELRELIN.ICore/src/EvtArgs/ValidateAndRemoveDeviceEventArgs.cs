/*
 * Event data for a device validation request: a mode, the list of device names to check and a
 * dictionary mapping device names to replacement names.
 */
namespace VELRELIN.ICore.EvtArgs
{
    public class ValidateAndRemoveDeviceEventArgs : System.EventArgs
    {
        private System.Collections.Generic.List<string> validateDeviceList;
        private System.Collections.Generic.List<string> removeDeviceList;
        private WLRNV4CommonDialog.Constants.ValidateDeviceMode validateDeviceMode;
        private System.Collections.Generic.Dictionary<string, string> replaceDeviceDict;

        public System.Collections.Generic.List<string> ValidateDeviceList
        {
            get
            {
                return validateDeviceList;
            }
        }

        public WLRNV4CommonDialog.Constants.ValidateDeviceMode ValidateDeviceMode
        {
            get
            {
                return validateDeviceMode;
            }
        }

        public System.Collections.Generic.Dictionary<string, string> ReplaceDeviceDict
        {
            get
            {
                return replaceDeviceDict;
            }
        }

        /// <summary>
        /// Stores all three arguments by reference without copying; null arguments pass through
        /// unchanged.
        /// </summary>
        public ValidateAndRemoveDeviceEventArgs(WLRNV4CommonDialog.Constants.ValidateDeviceMode mode, System.Collections.Generic.List<string> deviceList, System.Collections.Generic.Dictionary<string, string> replaceDeviceDict)
        {
            validateDeviceList = deviceList;
            validateDeviceMode = mode;            
            this.replaceDeviceDict = replaceDeviceDict;
        }
    }
}
