/*
 * Adds a home-menu button that, when opened, runs up to three configured programs in order (pre,
 * main, post) and then returns to the previous window. The constructor takes the plugin name and
 * an optional id from the assembly file name and loads the fields from MultiShortcut.xml under
 * that name. If no id exists yet, it generates an unused random one. ShowPlugin edits the same
 * fields in a dialog, checks them with the Control methods and writes them back. OnPageLoad
 * collects keyboard input, may stop playback and calls RunPrograms; the exit handler then restores
 * the hidden window, input devices and playback.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using MediaPortal.Configuration;
using MediaPortal.InputDevices;
using MediaPortal.Dialogs;
using MediaPortal.Profile;
using MediaPortal.Player;
using System.IO;
using System.Collections.Generic;
using System.Xml.XPath;
namespace MediaPortal.MultiShortcut {
    /// <summary>
    /// One object serves three roles: the page that runs the programs, the plugin-list entry with
    /// its setup dialog, and the home button. The m_ fields are shared by the configuration path
    /// and the run path.
    /// </summary>
    public class MultiShortcut : GUIWindow, ISetupForm, IShowPlugin {
        /// <summary>
        /// Window id. It stays -1 until the file name or the settings file supplies one, or the
        /// constructor generates one in 1000–8999.
        /// </summary>
        protected internal int m_ID = -1;
        protected internal string m_Caption = string.Empty;
        protected internal string m_ButtonImg = string.Empty;
        protected internal string m_ButtonImgF = string.Empty;
        protected internal string m_Picture = string.Empty;
        /// <summary>
        /// When set, GetHome returns false so no home button is shown.
        /// </summary>
        protected internal bool m_MenuHidden;
        /// <summary>
        /// True when the stored "handlempwindow" value is 0; HideMPWindow does nothing while this
        /// is false.
        /// </summary>
        protected internal bool m_HandleMPWindow;
        /// <summary>
        /// Fields come in three matching groups, Pre, main (no prefix) and Post. Each group is one
        /// program step with its directory, executable, arguments and options.
        /// </summary>
        protected internal string m_PreDirectory= string.Empty;
        protected internal string m_PreExeFile= string.Empty;
        protected internal string m_PreArguments = string.Empty;
        protected internal bool m_PreUseVirtualKeyboard;
        /// <summary>
        /// Text typed on the virtual keyboard for the pre step. It is reset on each page load and
        /// appended to that step's arguments.
        /// </summary>
        protected internal string m_PreVirtualKeyboardTextInput = string.Empty;
        protected internal bool m_PreUsePassword;
        protected internal bool m_PreReplaceArguments;
        protected internal bool m_PreClearProperties;
        protected internal string m_Directory = string.Empty;
        protected internal string m_ExeFile = string.Empty;
        protected internal string m_Arguments = string.Empty;
        protected internal bool m_UseVirtualKeyboard;
        protected internal string m_VirtualKeyboardTextInput = string.Empty;
        protected internal bool m_UsePassword;
        protected internal bool m_ReplaceArguments;
        protected internal bool m_ClearProperties;
        /// <summary>
        /// When set, RunPrograms waits for the pre program to exit before starting the main one.
        /// ControlRunAfterPreviousExited rejects it without a pre executable.
        /// </summary>
        protected internal bool m_RunAfterPreviousExited;
        protected internal string m_PostDirectory= string.Empty;
        protected internal string m_PostExeFile= string.Empty;
        protected internal string m_PostArguments = string.Empty;
        protected internal bool m_PostUseVirtualKeyboard;
        protected internal string m_PostVirtualKeyboardTextInput = string.Empty;
        protected internal bool m_PostUsePassword;
        protected internal bool m_PostReplaceArguments;
        protected internal bool m_PostClearProperties;
        /// <summary>
        /// When set, RunPrograms waits for the last started program before starting the post one.
        /// </summary>
        protected internal bool m_PostRunAfterPreviousExited;
        /// <summary>
        /// Runs restart.vbs from the install folder once the last program exits.
        /// </summary>
        protected internal bool               m_RestartMP;
        protected internal bool               m_StopPlayer;
        /// <summary>
        /// Replays the stopped file at its saved position after the programs end; only valid
        /// together with m_StopPlayer and without m_RestartMP.
        /// </summary>
        protected internal bool               m_RestartPlayer;
        protected internal string           m_Name = string.Empty;
        /// <summary>
        /// Last backslash-separated part of m_ExeFile, e.g. "C:\Apps\tool.exe" gives "tool.exe".
        /// </summary>
        protected internal string           m_ProgFile = String.Empty;
        /// <summary>
        /// Second store that ShowPlugin writes alongside the Settings file, under the
        /// "MultiShortcut" section and the plugin name.
        /// </summary>
        XmlConfig XmlConfig = new XmlConfig();             //read and save config use XmlConfig
        /// <summary>
        /// Set once in the constructor. It gates every localized string: without the file,
        /// Description and GetHome fall back to fixed text and ShowPlugin refuses to open.
        /// </summary>
        private bool                        _PluginLangFileExist = false;
        private string                      _PluginLangFile = string.Empty;
        private string                      _InstalledMPFolder = string.Empty;
        /// <summary>
        /// Window handle found by HideMPWindow and reused by newProcess_Exited to show the same
        /// window again.
        /// </summary>
        private int                         m_MP_WindowHWND;
        /// <summary>
        /// Prevents hiding twice in one run and tells the exit handler that there is something to
        /// restore.
        /// </summary>
        private bool                        _MPWindowHidden = false;
        /// <summary>
        /// File, position and resume flag saved by OnPageLoad just before it stops playback, and
        /// read back in newProcess_Exited.
        /// </summary>
        private string                      _FilePlayed           = String.Empty;  
        private double                      _CurrentPosition  = 0;
        private bool                        _PlayerNeedRestart  = false;
        #region Construktor
        /// <summary>
        /// Name derivation, traced: an assembly at "...\MultiShortcut_5001.dll" gives
        /// "MultiShortcut_5001.dll", then "MultiShortcut_5001" before the first dot. FindID then
        /// yields id 5001 and name "MultiShortcut". Copies of the dll with different names
        /// therefore keep separate settings sections.
        /// </summary>
        public MultiShortcut() {
            //Plugin name same as dll filename
            m_Name = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string[] sList = m_Name.Split(Path.DirectorySeparatorChar);
            m_Name = sList[sList.Length - 1];
            // Splitting on the first dot means "My.Tool.dll" becomes "My". A dotted file name
            // loses everything after its first dot.
            sList = m_Name.Split('.');
            if (sList.Length > 0) {
                m_Name = sList[0];
                m_ID = FindID(ref m_Name);
            }
            using (Settings xmlreader = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MultiShortcut.xml"))) {
                // The id stored in the settings file replaces any id taken from the file name, which
                // stays when none is stored (-1 when the name has none either).
                m_ID = xmlreader.GetValueAsInt(m_Name, "pluginid", m_ID);
                // The stored value is inverted: the default of 1 leaves window hiding off, and
                // only 0 turns it on.
                m_HandleMPWindow = xmlreader.GetValueAsInt(m_Name, "handlempwindow", 1) == 0;   //changed to 0=yes/1=no
                m_Caption = xmlreader.GetValueAsString(m_Name, "caption", string.Empty);
                m_ButtonImg = xmlreader.GetValueAsString(m_Name, "buttonimage", string.Empty);
                m_ButtonImgF = xmlreader.GetValueAsString(m_Name, "buttonimagefocus", string.Empty);
                m_Picture = xmlreader.GetValueAsString(m_Name, "picture", string.Empty);
                m_MenuHidden = xmlreader.GetValueAsBool(m_Name, "menuhidden", false);
                m_PreDirectory = xmlreader.GetValueAsString(m_Name, "PreDirectory", string.Empty);
                m_PreExeFile = xmlreader.GetValueAsString(m_Name, "PreExefile", string.Empty);
                m_PreArguments = xmlreader.GetValueAsString(m_Name, "PreArguments", string.Empty);
                m_PreUseVirtualKeyboard = xmlreader.GetValueAsBool(m_Name, "PreUseVirtualKeyboard", false);
                m_PreUsePassword = xmlreader.GetValueAsBool(m_Name, "PreUsePassword", false);
                m_PreReplaceArguments = xmlreader.GetValueAsBool(m_Name, "PreReplaceArguments", false);
                m_PreClearProperties = xmlreader.GetValueAsBool(m_Name, "PreClearProperties", false);
                m_Directory = xmlreader.GetValueAsString(m_Name, "directory", string.Empty);
                m_ExeFile = xmlreader.GetValueAsString(m_Name, "exefile", string.Empty);
                m_Arguments = xmlreader.GetValueAsString(m_Name, "arguments", string.Empty);
                m_UseVirtualKeyboard = xmlreader.GetValueAsBool(m_Name, "UseVirtualKeyboard", false);
                m_UsePassword = xmlreader.GetValueAsBool(m_Name, "UsePassword", false);
                m_ReplaceArguments = xmlreader.GetValueAsBool(m_Name, "ReplaceArguments", false);
                m_ClearProperties = xmlreader.GetValueAsBool(m_Name, "ClearProperties", false);
                m_RunAfterPreviousExited = xmlreader.GetValueAsBool(m_Name, "RunAfterPreviousExited", false);
                m_PostDirectory = xmlreader.GetValueAsString(m_Name, "PostDirectory", string.Empty);
                m_PostExeFile = xmlreader.GetValueAsString(m_Name, "PostExefile", string.Empty);
                m_PostArguments = xmlreader.GetValueAsString(m_Name, "PostArguments", string.Empty);
                m_PostUseVirtualKeyboard = xmlreader.GetValueAsBool(m_Name, "PostUseVirtualKeyboard", false);
                m_PostUsePassword = xmlreader.GetValueAsBool(m_Name, "PostUsePassword", false);
                m_PostReplaceArguments = xmlreader.GetValueAsBool(m_Name, "PostReplaceArguments", false);
                m_PostClearProperties = xmlreader.GetValueAsBool(m_Name, "PostClearProperties", false);
                m_PostRunAfterPreviousExited = xmlreader.GetValueAsBool(m_Name, "PostRunAfterPreviousExited", false);
                m_RestartMP = xmlreader.GetValueAsBool(m_Name, "RestartMP", false);
                m_StopPlayer = xmlreader.GetValueAsBool(m_Name, "StopPlayer", false);
                m_RestartPlayer = xmlreader.GetValueAsBool(m_Name, "RestartPlayer", false);
                // Only the part after the last backslash is kept. A path without backslashes is
                // taken whole.
                if (m_ExeFile.Length>0) {
                    sList = m_ExeFile.Split('\\');
                    if (sList.Length > 0) {
                        m_ProgFile = sList[sList.Length - 1];
                    }
                }
            }
            // Generation collects the window ids of all loaded GUI, non-GUI and wakeable plugins.
            // It then draws values until one is not among them. Next(1000, 9000) excludes its
            // upper bound, so ids fall in 1000–8999.
            if (m_ID < 0) {
                // first time no dyn id exists, create one
                List<int> lst = new List<int>(25);
                foreach (ISetupForm plugin in PluginManager.GUIPlugins) {
                    lst.Add(plugin.GetWindowId());
                }
                foreach (ISetupForm plugin in PluginManager.NonGUIPlugins) {
                    lst.Add(plugin.GetWindowId());
                }
                foreach (ISetupForm plugin in PluginManager.WakeablePlugins) {
                    lst.Add(plugin.GetWindowId());
                }
                // The seed is the current tick count cast to int, so each start draws a different
                // sequence.
                Random rnd = new Random((Int32)DateTime.Now.Ticks);
                int nPos = rnd.Next(1000, 9000);
                while (IsInList(lst, nPos)) {
                    nPos = rnd.Next(1000, 9000);
                }
                m_ID = nPos;
                // Saving the new id right away makes later starts read it back from the settings
                // file instead of generating again.
                using (Settings xmlwriter = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MultiShortcut.xml"))) {
                    xmlwriter.SetValue(m_Name, "pluginid", m_ID);
                }
            }
            // Only the English file's presence is tested. The language actually loaded comes from
            // the media center's skin settings.
            _PluginLangFile = MediaPortal.Configuration.Config.GetSubFolder(MediaPortal.Configuration.Config.Dir.Language, "MultiShortcut\\strings_en.xml");
            _PluginLangFileExist = File.Exists(_PluginLangFile);
            //Support language for plugin settings
            if (_PluginLangFileExist) {
                // Get Mediaportal language.
                using (Settings xmlreader = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MediaPortal.xml"))) {
                    // With no language stored, English is loaded.
                    string languageName = xmlreader.GetValueAsString("skin", "language", "English");
                    LocalizeStrings.Load(languageName);
                }
            }
            // Base folder of the running application, used later to find restart.vbs.
            _InstalledMPFolder = AppDomain.CurrentDomain.BaseDirectory;
        }
        #endregion
            
        #region Private Methods
        /// <summary>
        /// Linear scan for an exact match; returns false for an empty list.
        /// </summary>
        private bool IsInList(List<int> lst, int id) {
            foreach (int val in lst) {
                if (val == id) return true;
            }
            return false;
        }
  
        /// <summary>
        /// Reads the text after the last underscore as the id and, on success, cuts the name back
        /// to before it. "Foo_12" gives 12 and name "Foo". "Foo_bar" or "Foo_" fail in
        /// Convert.ToInt32, which logs the error, returns -1 and leaves the name unchanged; a name
        /// with no underscore returns -1 at once.
        /// </summary>
        private int FindID(ref string name) {
            int pos = name.LastIndexOf('_');
            if (pos < 0) return -1;
            try {
                int id = Convert.ToInt32(name.Substring(pos + 1));
                name = name.Substring(0, pos);
                return id;
            } catch(Exception ex) {
                Log.Error(ex);
                return -1;
            }
        }
        #endregion

        #region ISetupForm Members
        public string Author() {
            return "soldaria, Cyberen";
        }

        public bool CanEnable() {
            return true;
        }

        public bool DefaultEnabled() {
            return true;
        }

        public string Description() {
            string sDescription = "Adds button to homepage (dynamic id or static id !)";
            // The fixed English text is replaced only when the language file was found in the
            // constructor.
            if (_PluginLangFileExist) { sDescription = LocalizeStrings.Get((int)LocalizedMessages.Description); }
            return sDescription;
        }

        /// <summary>
        /// All four out values are assigned even when the button is hidden. An empty caption
        /// becomes a placeholder, localized when the language file exists.
        /// </summary>
        public bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage) {
            strButtonText    = m_Caption.Length>0 ? m_Caption : "-no name-";
            if (_PluginLangFileExist) {
                strButtonText    = m_Caption.Length>0 ? m_Caption : LocalizeStrings.Get((int)LocalizedMessages.noname);
            }
            strButtonImage   = m_ButtonImg;
            strButtonImageFocus = m_ButtonImgF;
            strPictureImage  = m_Picture;
            if (m_MenuHidden) return false; // hide menü-button
            return true;
        }

        /// <summary>
        /// Same id as GetID, so the home button opens this window.
        /// </summary>
        public int GetWindowId() {
            return m_ID;
        }

        public bool HasSetup() {
            return true;
        }

        /// <summary>
        /// Returns the name of the plugin which is shown in the plugin menu
        /// </summary>
        /// <returns></returns>
        public string PluginName() {
            return string.Format(m_Name);
        }

        #region Config
        // Open Config Dialog
        public void ShowPlugin() {
            if (!_PluginLangFileExist) {
                MessageBox.Show("Missing file ! : " + _PluginLangFile);
                return;
            }
            Config dialog = new Config();
            dialog.SetPropertyGrid(new ConfigWrapper(this));
            dialog.Text = LocalizeStrings.Get((int)LocalizedMessages.SetupFormName);
            dialog.button1.Text = LocalizeStrings.Get((int)LocalizedMessages.btn1);
            dialog.button2.Text = LocalizeStrings.Get((int)LocalizedMessages.btn2);
            dialog.VarVersion.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); 
            dialog.VarVersion.Text = dialog.VarVersion.Text.Substring(0, 3) ;
            if (dialog.ShowDialog() == DialogResult.OK) {
                if (ControlPictureName() && ControlDirectory() && ControlExefile() && ControlVirtualKeyboard() && ControlRestartPlayer() && ControlRunAfterPreviousExited()) {
                    // Every setting goes to both stores with the same keys. The constructor reads
                    // only the Settings file written below.
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "pluginid", m_ID);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "handlempwindow", ((m_HandleMPWindow) ? 0 : 1));    //changed to 0=yes/1=no
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "caption", m_Caption);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "buttonimage", m_ButtonImg);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "buttonimagefocus", m_ButtonImgF);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "picture", m_Picture);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "menuhidden", m_MenuHidden);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreDirectory", m_PreDirectory);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreExefile", m_PreExeFile);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreArguments", m_PreArguments);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreUseVirtualKeyboard", m_PreUseVirtualKeyboard); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreUsePassword", m_PreUsePassword); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreReplaceArguments", m_PreReplaceArguments); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreClearProperties", m_PreClearProperties); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "directory", m_Directory);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "exefile", m_ExeFile);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "arguments", m_Arguments);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "UseVirtualKeyboard", m_UseVirtualKeyboard); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "UsePassword", m_UsePassword); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "ReplaceArguments", m_ReplaceArguments); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "ClearProperties", m_ClearProperties); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "RunAfterPreviousExited", m_RunAfterPreviousExited);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostDirectory", m_PostDirectory);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostExefile", m_PostExeFile);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostArguments", m_PostArguments);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostUseVirtualKeyboard", m_PostUseVirtualKeyboard);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostUsePassword", m_PostUsePassword);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostReplaceArguments", m_PostReplaceArguments);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostClearProperties", m_PostClearProperties);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostRunAfterPreviousExited", m_PostRunAfterPreviousExited);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "RestartMP", m_RestartMP); 
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "StopPlayer", m_StopPlayer);
                    XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "RestartPlayer", m_RestartPlayer);
                    using (Settings xmlwriter = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MultiShortcut.xml"))) {
                        xmlwriter.SetValue(m_Name, "pluginid", m_ID);
                        xmlwriter.SetValue(m_Name, "handlempwindow", ((m_HandleMPWindow) ? 0 : 1));    //changed to 0=yes/1=no
                        xmlwriter.SetValue(m_Name, "caption", m_Caption);
                        xmlwriter.SetValue(m_Name, "buttonimage", m_ButtonImg);
                        xmlwriter.SetValue(m_Name, "buttonimagefocus", m_ButtonImgF);
                        xmlwriter.SetValue(m_Name, "picture", m_Picture);
                        xmlwriter.SetValueAsBool(m_Name, "menuhidden", m_MenuHidden);
                        xmlwriter.SetValue(m_Name, "PreDirectory", m_PreDirectory);
                        xmlwriter.SetValue(m_Name, "PreExefile", m_PreExeFile);
                        xmlwriter.SetValue(m_Name, "PreArguments", m_PreArguments);
                        xmlwriter.SetValueAsBool(m_Name, "PreUseVirtualKeyboard", m_PreUseVirtualKeyboard); 
                        xmlwriter.SetValueAsBool(m_Name, "PreUsePassword", m_PreUsePassword); 
                        xmlwriter.SetValueAsBool(m_Name, "PreReplaceArguments", m_PreReplaceArguments); 
                        xmlwriter.SetValueAsBool(m_Name, "PreClearProperties", m_PreClearProperties); 
                        xmlwriter.SetValue(m_Name, "directory", m_Directory);
                        xmlwriter.SetValue(m_Name, "exefile", m_ExeFile);
                        xmlwriter.SetValue(m_Name, "arguments", m_Arguments);
                        xmlwriter.SetValueAsBool(m_Name, "UseVirtualKeyboard", m_UseVirtualKeyboard); 
                        xmlwriter.SetValueAsBool(m_Name, "UsePassword", m_UsePassword); 
                        xmlwriter.SetValueAsBool(m_Name, "ReplaceArguments", m_ReplaceArguments); 
                        xmlwriter.SetValueAsBool(m_Name, "ClearProperties", m_ClearProperties); 
                        xmlwriter.SetValueAsBool(m_Name, "RunAfterPreviousExited", m_RunAfterPreviousExited); 
                        xmlwriter.SetValue(m_Name, "PostDirectory", m_PostDirectory);
                        xmlwriter.SetValue(m_Name, "PostExefile", m_PostExeFile);
                        xmlwriter.SetValue(m_Name, "PostArguments", m_PostArguments);
                        xmlwriter.SetValueAsBool(m_Name, "PostUseVirtualKeyboard", m_PostUseVirtualKeyboard); 
                        xmlwriter.SetValueAsBool(m_Name, "PostUsePassword", m_PostUsePassword); 
                        xmlwriter.SetValueAsBool(m_Name, "PostReplaceArguments", m_PostReplaceArguments); 
                        xmlwriter.SetValueAsBool(m_Name, "PostClearProperties", m_PostClearProperties); 
                        xmlwriter.SetValueAsBool(m_Name, "PostRunAfterPreviousExited", m_PostRunAfterPreviousExited); 
                        xmlwriter.SetValueAsBool(m_Name, "RestartMP", m_RestartMP); 
                        xmlwriter.SetValueAsBool(m_Name, "StopPlayer", m_StopPlayer);
                        xmlwriter.SetValueAsBool(m_Name, "RestartPlayer", m_RestartPlayer);
                    }
                }
                else { ShowPlugin(); }
            }
        }

        /// <summary>
        /// An empty picture passes. Otherwise the name must begin with "hover_", and the len &lt; 6
        /// test runs first so Substring never gets a string shorter than six characters.
        /// </summary>
        public bool ControlPictureName () {
            if (m_Picture != string.Empty) {
                int len = m_Picture.Length; 
                if ((len < 6) || (m_Picture.Substring(0, 6) != "hover_")) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox1)); return false; }
                string skindir;
                using (Settings xmlpaths = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MediaPortal.xml"))) {
                    skindir = xmlpaths.GetValueAsString("skin", "name", string.Empty);
                }
                // Path is skin folder, skin name, Media, then the picture. For "hover_tool" with
                // skin "Blue" it is "<skins>\Blue\Media\hover_tool.png" once the extension is
                // added below.
                string TestPicturePath = MediaPortal.Configuration.Config.GetFolder(MediaPortal.Configuration.Config.Dir.Skin) + @"\" + skindir + @"\Media\" + m_Picture;
                // The test is case-sensitive, so "hover_x.PNG" is checked as "hover_x.PNG.png".
                bool EndsWithNotPng = !(m_Picture.EndsWith(".png"));
                if (EndsWithNotPng) { TestPicturePath = TestPicturePath + ".png"; }
                if (!System.IO.File.Exists(TestPicturePath)) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox2) + TestPicturePath); return false; }
            }
            return true;
        }

        /// <summary>
        /// Empty directories are allowed. Each non-empty one must exist, and only the first missing
        /// one is reported.
        /// </summary>
        public bool ControlDirectory () {
            if ((m_PreDirectory != string.Empty) && (!System.IO.Directory.Exists(m_PreDirectory))) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox3) + m_PreDirectory); return false; }
            if ((m_Directory != string.Empty)    && (!System.IO.Directory.Exists(m_Directory)   )) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox3) + m_Directory); return false; }
            if ((m_PostDirectory != string.Empty) && (!System.IO.Directory.Exists(m_PostDirectory))) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox3) + m_PostDirectory); return false; }
            return true;
        }

        /// <summary>
        /// At least one of the three executables must be given. Each one that is given must exist
        /// as a file, checked in pre, main, post order.
        /// </summary>
        public bool ControlExefile () {
            if ((m_PreExeFile.Length == 0) && (m_ExeFile.Length == 0) && (m_PostExeFile.Length == 0)) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox5)); return false; }
            if ((m_PreExeFile != string.Empty) && (!System.IO.File.Exists(m_PreExeFile))) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox4) + m_PreExeFile); return false; }
            if ((m_ExeFile != string.Empty)    && (!System.IO.File.Exists(m_ExeFile)   )) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox4) + m_ExeFile); return false; }
            if ((m_PostExeFile!= string.Empty) && (!System.IO.File.Exists(m_PostExeFile))) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox4) + m_PostExeFile); return false; }
            return true;
        }

        /// <summary>
        /// A step may ask for keyboard input only if it has an executable to receive it.
        /// </summary>
        public bool ControlVirtualKeyboard () {
            if (((m_PreExeFile.Length == 0) && (m_PreUseVirtualKeyboard))
            || ((m_ExeFile.Length == 0) && (m_UseVirtualKeyboard))
            || ((m_PostExeFile.Length == 0) && (m_PostUseVirtualKeyboard))) { MessageBox.Show(LocalizeStrings.Get((int)LocalizedMessages.msgbox6)); return false; }
            return true;
        }

        /// <summary>
        /// Resuming playback is allowed only when stop is on and the media center restart is off.
        /// For example, Restart plus Stop without RestartMP passes.
        /// </summary>
        public bool ControlRestartPlayer() {
            if ((m_RestartPlayer) && ((m_RestartMP) || (!m_StopPlayer))) { MessageBox.Show(LocalizeStrings.Get((int)LocalizedMessages.msgbox7)); return false; }
            return true;
        }

        /// <summary>
        /// Waiting before the main program needs a pre program to wait on.
        /// </summary>
        public bool ControlRunAfterPreviousExited() {
            if (m_RunAfterPreviousExited && (m_PreExeFile == String.Empty))  { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox8)); return false; }

            // With no pre program, waiting before the post program needs a main program that is
            // itself started without waiting.
            if ((m_PostRunAfterPreviousExited) && (m_PreExeFile == String.Empty)) {   // 1st is empty
                if ((m_ExeFile == String.Empty) || ((m_ExeFile != String.Empty) && (m_RunAfterPreviousExited))) { MessageBox.Show( LocalizeStrings.Get((int)LocalizedMessages.msgbox8)); return false; }
            }
            return true;
        }
        #endregion
        #endregion

        #region GUIWindow Members
        /// <summary>
        /// The setter ignores its value so the window id can only come from the constructor.
        /// </summary>
        public override int GetID {
            get { return m_ID; }
            set { }
        }

        public override bool Init() {
            return false;
        }
        #endregion

        /// <summary>
        /// The order matters: keyboard prompts run first, in pre, main and post order, while the
        /// window is still shown. Playback is saved and stopped next, then matching processes are
        /// closed and the programs started. ShowPreviousWindow then leaves this page right away,
        /// without waiting for the programs.
        /// </summary>
        protected override void OnPageLoad() {
            // Clearing first means a cancelled or skipped prompt yields empty text instead of the
            // previous press's input, since UseVirtualKeyboard hands back what it is given.
            m_PreVirtualKeyboardTextInput = string.Empty;
            m_VirtualKeyboardTextInput = string.Empty;
            m_PostVirtualKeyboardTextInput = string.Empty;
            m_PreVirtualKeyboardTextInput = UseVirtualKeyboard(m_PreUseVirtualKeyboard, m_PreUsePassword, m_PreVirtualKeyboardTextInput);
            m_VirtualKeyboardTextInput = UseVirtualKeyboard(m_UseVirtualKeyboard, m_UsePassword, m_VirtualKeyboardTextInput);
            m_PostVirtualKeyboardTextInput = UseVirtualKeyboard(m_PostUseVirtualKeyboard, m_PostUsePassword, m_PostVirtualKeyboardTextInput);

            if ((m_StopPlayer) && (g_Player.Playing)) {
                // Position and file must be read before Stop, which ends the current playback.
                _CurrentPosition = g_Player.CurrentPosition;
                _FilePlayed = g_Player.CurrentFile;
                // TV is never flagged for resuming, and neither is playback in an external player.
                if (!g_Player.IsTV) { _PlayerNeedRestart = !g_Player.IsExternalPlayer; }
                g_Player.Stop();
            }

            string sProcess = "wmplayer";
            // Any running instance of this process name is closed first if any configured
            // executable path contains it as a case-sensitive substring.
            if ((m_PreExeFile.Contains(sProcess)) || (m_ExeFile.Contains(sProcess)) || (m_PostExeFile.Contains(sProcess)))  {  CloseProcess(sProcess); }
            
            RunPrograms();
            GUIWindowManager.ShowPreviousWindow();
        }

        /// <summary>
        /// Shows the modal keyboard, with masked input when bUsePassword is set, and blocks until
        /// it closes. Returns the typed text only if confirmed and non-empty; otherwise returns
        /// sArguments unchanged. The same happens when the flag is off or the keyboard window
        /// cannot be found.
        /// </summary>
        private string UseVirtualKeyboard (bool bUseVirtualKeyboard, bool bUsePassword, string sArguments) {
            if (bUseVirtualKeyboard) {
                VirtualKeyboard keyboard = (VirtualKeyboard)GUIWindowManager.GetWindow((int)Window.WINDOW_VIRTUAL_KEYBOARD);
                if (keyboard != null) {
                    keyboard.Reset();
                    keyboard.Text = "";
                    keyboard.Password = bUsePassword;
                    keyboard.DoModal(GetID);
                    if (keyboard.IsConfirmed && keyboard.Text.Length > 0) { sArguments = keyboard.Text; }
                }
            }
          return sArguments;
        }

        /// <summary>
        /// Asks each matching process to close its main window, then polls the process list every
        /// 100 ms. The loop runs at most 21 times, about 2.1 seconds. Only when it runs out with
        /// processes still present does i end above 20, and the remaining ones are killed. If none
        /// were running, the loop is skipped and i stays 0.
        /// </summary>
        private void CloseProcess (string sProcess) {
            Process[] myProcesses; 
            myProcesses = Process.GetProcessesByName(sProcess);
            foreach (System.Diagnostics.Process proc in myProcesses) { proc.CloseMainWindow(); }
            int i = 0;
            while ((myProcesses.Length > 0) && (i <= 20)) {
                myProcesses = Process.GetProcessesByName(sProcess); 
                System.Threading.Thread.Sleep(100);
                i++;
            }
            if (i > 20 ) {
                foreach (System.Diagnostics.Process proc in myProcesses) { proc.Kill(); }
            }
          }

        private void RunPrograms() {
              // One Process object serves all three steps. Each Start rebinds it to the newly
              // started program, so WaitForExit and HasExited always refer to the last one
              // started.
              System.Diagnostics.Process newProcess = new System.Diagnostics.Process();
              newProcess.StartInfo.UseShellExecute = true;
              // Needed for the Exited event that restores the window and playback after the last
              // program.
              newProcess.EnableRaisingEvents = true;
 
              string ls_Arguments;
              ls_Arguments = FillParametersRun( m_PreArguments,       m_PreVirtualKeyboardTextInput,       m_PreReplaceArguments,  m_PreClearProperties);
              RunProgram(       m_PreDirectory,    m_PreExeFile,   ls_Arguments, newProcess);
              // If the main step is skipped, the post wait below still waits on the pre program,
              // because it remains the last one started.
              if (m_RunAfterPreviousExited) {  newProcess.WaitForExit(); }                      //pre exe wait

              ls_Arguments = FillParametersRun(  m_Arguments,       m_VirtualKeyboardTextInput,       m_ReplaceArguments,  m_ClearProperties);
              RunProgram(              m_Directory,           m_ExeFile,   ls_Arguments, newProcess);
              if (m_PostRunAfterPreviousExited) {  newProcess.WaitForExit(); }                  //main exe wait

              ls_Arguments = FillParametersRun( m_PostArguments,      m_PostVirtualKeyboardTextInput,       m_PostReplaceArguments,      m_PostClearProperties);
              RunProgram(   m_PostDirectory,   m_PostExeFile,   ls_Arguments, newProcess);
              // The handler is for whichever program this shared process object started last. When
              // that program has already ended (it was waited on), its exit was raised before the
              // handler existed, so the handler runs now; else it fires once that process ends.
              if ((newProcess.StartInfo.FileName.Length > 0) && newProcess.HasExited) { newProcess_Exited(newProcess, EventArgs.Empty); }
              else { newProcess.Exited += new EventHandler(newProcess_Exited); }
        }

        /// <summary>
        /// With replacement on, the arguments are split on single spaces. Each word starting with
        /// '#' is replaced by the property of that name, and words whose value is null are dropped
        /// before rejoining with single spaces. With clearing on, each replaced property is then
        /// set to a single space. Example: "-f #File" with #File = "a.avi" and keyboard text "x"
        /// gives "-f a.avix". The keyboard text is appended with no separator, whether or not
        /// replacement is on.
        /// </summary>
        private string FillParametersRun (string sArguments, string sVirtualKeyboardTextInput, bool bReplaceArguments, bool bClearProperties) {
            string ls_Arguments = sArguments;
            if (bReplaceArguments) {
                List<string> prop2Clean = new List<string>();
                string[] sWords = ls_Arguments.Split(' ');
                int i = 0;
                foreach (string sWord in sWords) {
                    // Empty words from double spaces stay in the array, so double spaces survive
                    // the rejoin.
                    if (sWord.StartsWith("#")) {                  
                        sWords[i] = GUIPropertyManager.GetProperty(sWord);
                        prop2Clean.Add(sWord);
                    }
                    i = i + 1;
                }
                {
                    StringBuilder lsb_Arguments = new StringBuilder();
                    foreach (string sWord in sWords) {
                        if (sWord != null) { lsb_Arguments.Append(sWord); lsb_Arguments.Append(' '); }
                    }
                    // Drops only the trailing separator added after the last kept word.
                    if (lsb_Arguments.Length > 0) { lsb_Arguments.Remove(lsb_Arguments.Length-1, 1); }   //last ' ' remove
                    ls_Arguments = lsb_Arguments.ToString();
                    if (bClearProperties) {
                        foreach (string sProp in prop2Clean) {
                            GUIPropertyManager.SetProperty(sProp, " ");
                        }
                    }
                }
            }
            ls_Arguments = ls_Arguments + sVirtualKeyboardTextInput;
            return ls_Arguments;
        }
 
        /// <summary>
        /// A step with no executable is skipped and leaves the previous file name on the shared
        /// process object. With shell execute and no WorkingDirectory set, the program starts in
        /// the current directory that SetDirectory just set.
        /// </summary>
        private void RunProgram (string sDirectory, string sExeFile, string sArguments, Process newProcess) {
            if (sExeFile != string.Empty) {
              SetDirectory(sDirectory);
              newProcess.StartInfo.FileName = sExeFile;
              newProcess.StartInfo.Arguments = sArguments;
              StartProcess(newProcess);
          }
        }

        /// <summary>
        /// This changes the current directory of the whole application, and it stays changed after
        /// the programs end. An empty directory keeps the current one, which may be a previous
        /// step's directory.
        /// </summary>
        private void SetDirectory (string sDirectory) {
           if (sDirectory.Length > 0) { Directory.SetCurrentDirectory(sDirectory); }
        }

        /// <summary>
        /// Start returns false when no new process was started, for example when the shell hands
        /// the file to an instance that is already running. In that case the window is not hidden.
        /// </summary>
        private void StartProcess (Process newProcess) {
          try { if (newProcess.Start())HideMPWindow(); }
          catch (Exception e) {throw e;}
        }

        /// <summary>
        /// Hides the window at most once per run. Input devices are stopped first so remote input
        /// stops while it is hidden. ShowWindow with 0 is the Win32 hide command.
        /// </summary>
        private void HideMPWindow() {
            if (m_HandleMPWindow && !_MPWindowHidden) {
            // The window is found by its exact title; if neither title matches, the window stays
            // visible and input devices keep running.
            m_MP_WindowHWND = FindWindow("MediaPortal - ") ;                     
            if (m_MP_WindowHWND > 0) {         
                InputDevices.InputDevices.Stop();
                Win32Wrapper.ShowWindow(m_MP_WindowHWND, 0);          // hide MP window
                _MPWindowHidden = true;
            } else {
              m_MP_WindowHWND = FindWindow("UNOFFICIAL Version Spéciale fr MediaPortal - ");                     
              if (m_MP_WindowHWND > 0) { 
                  InputDevices.InputDevices.Stop();
                  Win32Wrapper.ShowWindow(m_MP_WindowHWND, 0);          // hide MP window
                  _MPWindowHidden = true;
              }
            }
          }
        }
        /// <summary>
        /// With a null class name, Win32 FindWindow matches only an exact window title and returns
        /// 0 when no window has it.
        /// </summary>
        private int FindWindow(string sWind) {
            return Win32Wrapper.FindWindow(null, sWind);     //MP window name
        }
 
        /// <summary>
        /// Runs once after the last started program ends, from RunPrograms or from the Exited
        /// event. The restart script is started first. Because _MPWindowHidden is still true at
        /// that point, the HideMPWindow call inside StartProcess does nothing.
        /// </summary>
        private void newProcess_Exited(object sender, EventArgs e) {
            if (m_RestartMP) {
                System.Diagnostics.Process nProcess = new System.Diagnostics.Process();
                nProcess.StartInfo.UseShellExecute = true;
                // Events stay off for the script process, so its exit never re-enters this
                // handler.
                nProcess.EnableRaisingEvents = false;
                // The install folder is passed as the directory, so it also becomes the current
                // directory before the script starts, with no arguments.
                RunProgram(_InstalledMPFolder, _InstalledMPFolder+"restart.vbs","", nProcess);
            }
            if (_MPWindowHidden) {
                InputDevices.InputDevices.Init();     // restart InputDevices 
                // 10 is the Win32 show-default command and undoes the hide done in HideMPWindow.
                Win32Wrapper.ShowWindow(m_MP_WindowHWND, 10) ;              // show MP window
                _MPWindowHidden = false;
            }
            // Resuming depends on the flag set when playback was stopped for this press, and the
            // flag is cleared after it; the configuration check allows it only when stop is on and
            // media center restart is off.
            if (m_RestartPlayer && _PlayerNeedRestart) { 
                    // Playback restarts from the start of the saved file, then seeks to the
                    // position saved before it was stopped.
                    g_Player.Play(_FilePlayed);
                    g_Player.SeekAbsolute(_CurrentPosition);
            }
            _PlayerNeedRestart = false;
        }

        public bool ShowDefaultHome() {
            return true;
        }
    }
}
