/*
 * Loads translated strings from an XML file into a key-to-Resource dictionary and applies them to
 * forms, controls and DotNetBar items. Each control's Tag holds parts such as
 * TXT=key;TTP=key;ICO=key. GetTextPart splits these out, and GetString resolves them, falling back
 * to the key itself when it is not loaded. UpdateStrings walks the control tree depth-first,
 * handling bar items before a control's own Tag. Failures are caught and passed to ResMgrError
 * rather than thrown, and LoadResources must run, with ResourceLocation set, before lookups find
 * anything.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace Common.Multilang
{
    public class ResourceManager
    {
        /// <summary>
        /// Created on first use of Instance and then shared by every caller, so loaded strings and
        /// event handlers are global.
        /// </summary>
        private static ResourceManager ResourceManagerInst;

        private Dictionary<string, Resource> resList = new Dictionary<string, Resource>();
        /// <summary>
        /// Path of the XML strings file, and also the base from which GetIcon and GetBitmap find
        /// the IMG folder.
        /// </summary>
        private string resLoc = string.Empty;
        
        private ResourceManager() { }

        public static ResourceManager Instance
        {
            get
            {
                if (ResourceManagerInst == null)
                    ResourceManagerInst = new ResourceManager();

                return ResourceManagerInst;
            }
        }

        /// <summary>
        /// Raised by every catch block when a handler is attached; without one the error is
        /// dropped, so a missing strings file leaves the keys as the texts.
        /// </summary>
        public event Defines.ErrorHandlerDelegate ResMgrError;

        /// <summary>
        /// Raised after a load completes without error, so screens can reapply their strings.
        /// </summary>
        public event Defines.RefreshUIDelegate RefreshUI;
                
        private Dictionary<string, Resource> ResList
        {
            get { return resList; }
        }

        /// <summary>
        /// One Row of the strings file. Key is fixed at construction; Value is the translated text
        /// or, for icons, an image file name.
        /// </summary>
        private class Resource
        {
            private string key = string.Empty;
            private string val = string.Empty;
            private string desc = string.Empty;

            public string Key
            {
                get { return key; }
                private set { key = value; }
            }

            public string Value
            {
                get { return val; }
                set { val = value; }
            }


            public string Description
            {
                get { return desc; }
                set { desc = value; }
            }
            public Resource(string NewKey)
            {
                Key = NewKey;
            }
        }

        /// <summary>
        /// Selects which Tag marker GetTextPart searches for: TXT=, TTP=, SBT=, ICO= or WMT=.
        /// </summary>
        private enum TextPart
        {
            TOOLTIP_TEXT,
            DISPLAY_TEXT,
            STATUSBAR_TEXT,
            ICON_PATH,
            WATERMARK_TEXT
        }
        
        public string ResourceLocation
        {
            get { return resLoc; }
            set { resLoc = value; }
        }

        /// <summary>
        /// Returns the stored Resource, or null when the key is missing; each caller casts the
        /// object result back to Resource.
        /// </summary>
        private object GetResource(string Key)
        {
            try
            {
                if (ResList.ContainsKey(Key))
                    return ResList[Key];
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the text between the part's four-character marker and the next ';', or an empty
        /// string when the marker is absent. For example, with "TXT=MnuFile;TTP=MnuFileTip" and
        /// TOOLTIP_TEXT, the marker is at 12 and the ';' appended below is at 26, so Substring(16,
        /// 10) gives "MnuFileTip".
        /// </summary>
        private string GetTextPart(string Source, TextPart textPart)
        {
            string strSample = string.Empty;
            string strRes = string.Empty;
            int intEndIdx, intTxtStart;

            try
            {
                switch (textPart)
                {
                    case TextPart.DISPLAY_TEXT:
                        strSample = "TXT=";
                        break;

                    case TextPart.ICON_PATH:
                        strSample = "ICO=";
                        break;

                    case TextPart.STATUSBAR_TEXT:
                        strSample = "SBT=";
                        break;

                    case TextPart.TOOLTIP_TEXT:
                        strSample = "TTP=";
                        break;

                    case TextPart.WATERMARK_TEXT:
                        strSample = "WMT=";
                        break;
                }

                // LastIndexOf is always below Length, so a ';' is always appended, which gives the
                // last part a terminator.
                if (Source.LastIndexOf(";") < Source.Length)
                    Source += ";";

                // The first occurrence of the marker anywhere in the Tag is used.
                intTxtStart = Source.IndexOf(strSample);

                if (intTxtStart < 0)
                    return strRes;

                intEndIdx = Source.IndexOf(";", intTxtStart);

                if (intEndIdx < 0)
                    return strRes;

                strRes = Source.Substring(intTxtStart + 4, intEndIdx - (intTxtStart + 4));
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return strRes;
        }
                
        /// <summary>
        /// Reads the XML at ResourceLocation, turning every element named Row into one entry built
        /// from its Key, Value and Description attributes.
        /// </summary>
        public void LoadResources()
        {
            Resource resItem = null;
            XmlTextReader xmlReader = null;

            try
            {
                xmlReader = new XmlTextReader(ResourceLocation);
                // With no resolver, the reader does not fetch external resources that the XML
                // refers to.
                xmlReader.XmlResolver = null;
                xmlReader.WhitespaceHandling = WhitespaceHandling.None;

                // Old entries are removed first, so a failed load leaves only the rows read before
                // the failure.
                ResList.Clear();

                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element || xmlReader.HasAttributes)
                    {
                        if (xmlReader.Name != "Row")
                            continue;

                        // A Key attribute starts a new entry. A Value or Description attribute
                        // seen before any Key throws NullReferenceException, which ends the load
                        // through the catch below.
                        while (xmlReader.MoveToNextAttribute())
                        {
                            if (xmlReader.Name == "Key")
                                resItem = new Resource(xmlReader.Value);

                            if (xmlReader.Name == "Value")
                                resItem.Value = xmlReader.Value;

                            if (xmlReader.Name == "Description")
                                resItem.Description = xmlReader.Value;
                        }

                        if (resItem != null)
                        {
                            // Dictionary.Add throws on a repeated key, so a duplicate Row stops
                            // the load and RefreshUI is not raised.
                            ResList.Add(resItem.Key, resItem);
                            resItem = null;
                        }
                    }
                }

                if (RefreshUI != null)
                    RefreshUI();
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// A key that was not loaded comes back unchanged. An empty key, which GetTextPart returns
        /// for a missing part, gives an empty string and blanks the target text.
        /// </summary>
        public string GetString(string Key)
        {
            try
            {
                Resource resItem = (Resource)GetResource(Key);

                if (resItem == null)
                    return Key;

                return resItem.Value;
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return Key;
        }

        /// <summary>
        /// Uses the same fallback as GetString: the key itself when no entry exists.
        /// </summary>
        public string GetDescription(string Key)
        {
            try
            {
                Resource resItem = (Resource)GetResource(Key);

                if (resItem == null)
                    return Key;

                return resItem.Description;
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return Key;
        }

        public Icon GetIcon(string Key)
        {
            try
            {
                Resource resItem = (Resource)GetResource(Key);

                if (resItem == null)
                    return null;

                // Images live in an IMG folder beside the folder holding the strings file. For
                // ResourceLocation C:\App\Lang\en.xml and Value open.ico, the path is
                // C:\App\IMG\open.ico.
                DirectoryInfo objDir = Directory.GetParent(ResourceLocation);

                string iconPath = string.Format("{0}\\IMG\\{1}", objDir.Parent, resItem.Value);

                // A missing key or a missing file gives null, so callers keep their current icon.
                if (File.Exists(iconPath))
                    return new Icon(iconPath);
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return null;
        }

        /// <summary>
        /// Resolves the image path the same way as GetIcon but loads the file as a Bitmap.
        /// </summary>
        public Bitmap GetBitmap(string Key)
        {
            try
            {
                Resource resItem = (Resource)GetResource(Key);

                if (resItem == null)
                    return null;

                DirectoryInfo objDir = Directory.GetParent(ResourceLocation);

                string iconPath = string.Format("{0}\\IMG\\{1}", objDir.Parent, resItem.Value);

                if (File.Exists(iconPath))
                    return new Bitmap(iconPath);

            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return null;
        }

        /// <summary>
        /// Sets the top-level text from the Tag's TXT= part, then updates every child control
        /// recursively.
        /// </summary>
        public void UpdateStrings(UserControl MainForm)
        {
            try
            {
                if (MainForm.Tag != null)
                    MainForm.Text = GetString(GetTextPart(MainForm.Tag.ToString(), TextPart.DISPLAY_TEXT));

                foreach (Control control in MainForm.Controls)
                    UpdateControlText(control);
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        public void UpdateStrings(Form MainForm)
        {
            try
            {
                if (MainForm.Tag != null)
                {
                    MainForm.Text = GetString(GetTextPart(MainForm.Tag.ToString(), TextPart.DISPLAY_TEXT));

                    // An Office2007Form also receives the string in TitleText.
                    if (MainForm is Office2007Form)
                        ((Office2007Form)MainForm).TitleText = GetString(GetTextPart(MainForm.Tag.ToString(), TextPart.DISPLAY_TEXT));

                }

                foreach (Control control in MainForm.Controls)
                    UpdateControlText(control);
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// Each call catches its own errors, so a failure in one control does not stop its siblings
        /// from being updated.
        /// </summary>
        private void UpdateControlText(Control Ctrl)
        {
            try
            {
                UpdateDevControlsText(Ctrl);

                if (Ctrl.Controls.Count > 0)
                {
                    foreach (Control objCtrl in Ctrl.Controls)
                        UpdateControlText(objCtrl);
                }
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// Bar items are handled first, whether or not the control has a Tag. The Tag's TXT= part
        /// then sets Text, or TitleText for an ExpandablePanel.
        /// </summary>
        public void UpdateDevControlsText(Control Ctrl)
        {
            try
            {
                UpdateBarControl(Ctrl);

                if (Ctrl.Tag == null)
                    return;

                // Types are compared exactly with GetType().Equals, so subclasses of
                // ExpandablePanel, TabControl, SideBar or ListViewEx do not get the special
                // handling.
                if (!Ctrl.GetType().Equals(typeof(ExpandablePanel)))
                    Ctrl.Text = GetString(GetTextPart(Ctrl.Tag.ToString(), TextPart.DISPLAY_TEXT));
                else
                    ((ExpandablePanel)Ctrl).TitleText = GetString(GetTextPart(Ctrl.Tag.ToString(), TextPart.DISPLAY_TEXT));

                if (Ctrl.GetType().Equals(typeof(DevComponents.DotNetBar.TabControl)))
                {
                    // Each tab, side bar panel or column header must have a Tag. A null one
                    // throws, and the catch leaves the remaining items unchanged.
                    foreach (TabItem objTab in ((DevComponents.DotNetBar.TabControl)Ctrl).Tabs)
                        objTab.Text = GetString(GetTextPart(objTab.Tag.ToString(), TextPart.DISPLAY_TEXT));
                }
                if (Ctrl.GetType().Equals(typeof(SideBar)))
                {
                    foreach (SideBarPanelItem objTab in ((SideBar)Ctrl).Panels)
                        objTab.Text = GetString(GetTextPart(objTab.Tag.ToString(), TextPart.DISPLAY_TEXT));

                }

                if (Ctrl.GetType().Equals(typeof(ListViewEx)))
                {
                    foreach (ColumnHeader colHeader in ((ListViewEx)Ctrl).Columns)
                        colHeader.Text = GetString(GetTextPart(colHeader.Tag.ToString(), TextPart.DISPLAY_TEXT));
                }
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// Dispatches on the bar's AccessibleRole. It has no catch of its own, so a failed cast,
        /// such as a non-ButtonItem on a menu bar, is reported by UpdateDevControlsText's catch,
        /// and that control's Tag text is not applied.
        /// </summary>
        private void UpdateBarControl(Control Ctrl)
        {
            #region Bar Control
            if (Ctrl.GetType().Equals(typeof(Bar)))
            {
                Bar objBar = (Bar)Ctrl;

                #region MenuBar

                if (objBar.AccessibleRole == AccessibleRole.MenuBar)
                {
                    foreach (ButtonItem menubtn in objBar.Items)
                        UpdateMenuBar(menubtn);
                }

                #endregion Menu Bar

                #region ToolBar

                // Each item is dispatched on its runtime type, and items of other types are left
                // as they are in this loop.
                if (objBar.AccessibleRole == AccessibleRole.ToolBar)
                {
                    foreach (BaseItem menubtn in objBar.Items)
                    {
                        if (menubtn is ButtonItem)
                            UpdateToolBar((ButtonItem)menubtn);
                        else if (menubtn is LabelItem)
                            UpdateMenuBar(menubtn);
                        else if (menubtn is TextBoxItem)
                            UpdateTextBoxItem((TextBoxItem)menubtn);
                        else if (menubtn is CheckBoxItem)
                            UpdateCheckBoxItem((CheckBoxItem)menubtn);
                    }

                    // Only the first item's exact type is checked, and every item is then cast as
                    // if it had that type.
                    if (IsTypeofContainedControl(objBar, typeof(ItemContainer)))
                    {
                        foreach (ItemContainer cm in objBar.Items)
                        {
                            foreach (ButtonItem menubtn in cm.SubItems)
                                UpdateToolBar(menubtn);
                        }
                    }
                    else if (IsTypeofContainedControl(objBar, typeof(DockContainerItem)))
                    {
                        // Each dock container item must have a Tag, or the null Tag throws.
                        foreach (DockContainerItem menubtn in objBar.Items)
                            menubtn.Text = GetString(GetTextPart(menubtn.Tag.ToString(), TextPart.DISPLAY_TEXT));
                    }
                }

                #endregion ToolBar

                #region Status Bar

                if (objBar.AccessibleRole == AccessibleRole.StatusBar)
                {
                    // Every item must be a LabelItem with a Tag, or the cast or the ToString call
                    // throws.
                    foreach (LabelItem menubtn in objBar.Items)
                        menubtn.Text = GetString(GetTextPart(menubtn.Tag.ToString(), TextPart.DISPLAY_TEXT));
                }

                #endregion Status Bar
            }
            #endregion Bar Control
        }

        /// <summary>
        /// Returns false for an empty bar; otherwise compares only the exact type of Items[0].
        /// </summary>
        private bool IsTypeofContainedControl(Bar barOne, Type type)
        {
            try
            {
                if (barOne.Items.Count > 0)
                    return barOne.Items[0].GetType().Equals(type);
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
            return false;
        }

        /// <summary>
        /// Sets text, icon, tooltip and AccessibleDescription from the TXT=, ICO=, TTP= and SBT=
        /// parts, then recurses into sub-items, which must all be ButtonItems. A missing TTP= or
        /// SBT= part sets an empty string, while a missing icon keeps the current one.
        /// </summary>
        private void UpdateToolBar(ButtonItem mnuButton)
        {
            try
            {
                if (mnuButton.Tag != null)
                {
                    mnuButton.Text = GetString(GetTextPart(mnuButton.Tag.ToString(), TextPart.DISPLAY_TEXT));

                    // GetIcon is given the ICO= key, whose Value names the image file.
                    Icon mnuIcon = GetIcon(GetTextPart(mnuButton.Tag.ToString(), TextPart.ICON_PATH));
                    if (mnuIcon != null)
                        mnuButton.Icon = mnuIcon;

                    mnuButton.Tooltip = GetString(GetTextPart(mnuButton.Tag.ToString(), TextPart.TOOLTIP_TEXT));

                    mnuButton.AccessibleDescription = GetString(GetTextPart(mnuButton.Tag.ToString(), TextPart.STATUSBAR_TEXT));
                }

                foreach (ButtonItem objSubItem in mnuButton.SubItems)
                    UpdateToolBar(objSubItem);
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// Used for menu buttons and toolbar labels; sub-items are cast to ButtonItem while
        /// recursing.
        /// </summary>
        private void UpdateMenuBar(BaseItem mnuButton)
        {
            try
            {
                if (mnuButton.Tag != null)
                {
                    mnuButton.Text = GetString(GetTextPart(mnuButton.Tag.ToString(), TextPart.DISPLAY_TEXT));

                    string statusBarText = GetString(GetTextPart(mnuButton.Tag.ToString(), TextPart.STATUSBAR_TEXT));

                    // Appends "·" and the status text to the Tag each time this runs, so repeated
                    // updates keep making the Tag longer. A Tag without SBT= is left as it is, or
                    // its TXT= key would take the "·" and miss the strings file next time.
                    if (statusBarText != "UNKNOWN_0" && statusBarText != string.Empty)
                        mnuButton.Tag = mnuButton.Tag.ToString().Insert(mnuButton.Tag.ToString().Length, "·" + statusBarText);
                }

                if (mnuButton.SubItems.Count > 0)
                {
                    foreach (ButtonItem objSubItem in mnuButton.SubItems)
                        UpdateMenuBar(objSubItem);
                }
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// Only the WMT= part is used, so a Tag without it sets an empty watermark.
        /// </summary>
        private void UpdateTextBoxItem(TextBoxItem textBoxItem)
        {
            try
            {
                if (textBoxItem.Tag == null)
                    return;

                textBoxItem.WatermarkText = GetString(GetTextPart(textBoxItem.Tag.ToString(), TextPart.WATERMARK_TEXT));
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }

        /// <summary>
        /// Uses the TXT= part, like other controls.
        /// </summary>
        private void UpdateCheckBoxItem(CheckBoxItem chkBoxItem)
        {
            try
            {
                if (chkBoxItem.Tag == null)
                    return;

                chkBoxItem.Text = GetString(GetTextPart(chkBoxItem.Tag.ToString(), TextPart.DISPLAY_TEXT));
            }
            catch (Exception ex)
            {
                if (ResMgrError != null)
                    ResMgrError(ex);
            }
        }
    }
}
