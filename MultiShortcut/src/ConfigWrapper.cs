/*
 * Exposes the settings held in one MultiShortcut instance as properties that component-model
 * property editors can show and edit, with localized names and categories. Each property reads and
 * writes a field of the wrapped instance directly, so an edit changes that instance at once and
 * nothing has to be copied back later. The display-name and category attributes carry numeric ids
 * as text. The two attribute classes pass each id through LocalizeStrings.LocalizeLabel to get the
 * label shown. The LocalizedMessages enum names those ids by value; for example ButtonCaption is
 * 8, the same id given to the ButtonCaption property's display name.
 */
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using MediaPortal.Configuration;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MediaPortal.Profile;
using MediaPortal.Dialogs;

namespace MediaPortal.MultiShortcut
{
  /// <summary>
  /// Thin view over a single MultiShortcut; it keeps no state of its own beyond that reference.
  /// </summary>
  internal class ConfigWrapper
  {
    #region Construction

    /// <summary>
    /// ms is stored as given, with no check; every property dereferences it, so a non-null instance
    /// is needed before any property is read or set.
    /// </summary>
    public ConfigWrapper(MultiShortcut ms)
    {
      m_MS = ms;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Category "9" groups the general plugin options; it has the same value as
    /// LocalizedMessages.Plugin_ID, and display name "10" matches LocalizedMessages.PluginID.
    /// </summary>
    [LocalizedDisplayName("10"), LocalizedCategory("9")]
    public int PluginID
    {
      get { return m_MS.m_ID; }
      set { m_MS.m_ID = value; }
    }

    [LocalizedDisplayName("3"), LocalizedCategory("9")]
    public bool HideMPWhileExecuting
    {
      get { return m_MS.m_HandleMPWindow; }
      set { m_MS.m_HandleMPWindow = value; }
    }

    [LocalizedDisplayName("28"), LocalizedCategory("9")]
    public bool RestartMP
    {
      get { return m_MS.m_RestartMP; }
      set { m_MS.m_RestartMP = value; }
    }

    [LocalizedDisplayName("29"), LocalizedCategory("9")]
    public bool StopPlayer
    {
      get { return m_MS.m_StopPlayer; }
      set { m_MS.m_StopPlayer = value; }
    }

    [LocalizedDisplayName("30"), LocalizedCategory("9")]
    public bool RestartPlayer
    {
      get { return m_MS.m_RestartPlayer; }
      set { m_MS.m_RestartPlayer = value; }
    }

    /// <summary>
    /// Category "4" groups the home-screen button options; Homescreen has the value 4 in
    /// LocalizedMessages.
    /// </summary>
    [LocalizedDisplayName("8"), LocalizedCategory("4")]
    public string ButtonCaption
    {
      get { return m_MS.m_Caption; }
      set { m_MS.m_Caption = value; }
    }

    [LocalizedDisplayName("6"), LocalizedCategory("4")]
    public string ButtonImage
    {
      get { return m_MS.m_ButtonImg; }
      set { m_MS.m_ButtonImg = value; }
    }

    [LocalizedDisplayName("7"), LocalizedCategory("4")]
    public string ButtonImageFocus
    {
      get { return m_MS.m_ButtonImgF; }
      set { m_MS.m_ButtonImgF = value; }
    }

    [LocalizedDisplayName("5"), LocalizedCategory("4")]
    public string Picture
    {
      get { return m_MS.m_Picture; }
      set { m_MS.m_Picture = value; }
    }

    [LocalizedDisplayName("34"), LocalizedCategory("4")]
    public bool MenuHidden
    {
      get { return m_MS.m_MenuHidden; }
      set { m_MS.m_MenuHidden = value; }
    }

    // section: pre program
    [LocalizedDisplayName("20"), LocalizedCategory("23")]
    public string PreDirectory
    {
      get { return m_MS.m_PreDirectory; }
      set { m_MS.m_PreDirectory = value; }
    }

    /// <summary>
    /// The pre-program, program and post-program sections reuse the same display ids (20, 1, 2, 22,
    /// 32, 33, 35) and differ only in their category, 23, 0 and 24. The same label therefore
    /// appears once under each of the three categories.
    /// </summary>
    [LocalizedDisplayName("1"), LocalizedCategory("23")]
    public string PreExefile
    {
      get { return m_MS.m_PreExeFile; }
      set { m_MS.m_PreExeFile = value; }
    }

    [LocalizedDisplayName("2"), LocalizedCategory("23")]
    public string PreArguments
    {
      get { return m_MS.m_PreArguments; }
      set { m_MS.m_PreArguments = value; }
    }

    [LocalizedDisplayName("22"), LocalizedCategory("23")]
    public bool PreUseVirtualKeyboard
    {
      get { return m_MS.m_PreUseVirtualKeyboard; }
      set { m_MS.m_PreUseVirtualKeyboard = value; }
    }

    [LocalizedDisplayName("32"), LocalizedCategory("23")]
    public bool PreUsePassword
    {
      get { return m_MS.m_PreUsePassword; }
      set { m_MS.m_PreUsePassword = value; }
    }

    [LocalizedDisplayName("33"), LocalizedCategory("23")]
    public bool PreReplaceArguments
    {
      get { return m_MS.m_PreReplaceArguments; }
      set { m_MS.m_PreReplaceArguments = value; }
    }

    [LocalizedDisplayName("35"), LocalizedCategory("23")]
    public bool PreClearProperties
    {
      get { return m_MS.m_PreClearProperties; }
      set { m_MS.m_PreClearProperties = value; }
    }

    // section: program
    [LocalizedDisplayName("20"), LocalizedCategory("0")]
    public string Directory
    {
      get { return m_MS.m_Directory; }
      set { m_MS.m_Directory = value; }
    }

    [LocalizedDisplayName("1"), LocalizedCategory("0")]
    public string Exefile
    {
      get { return m_MS.m_ExeFile; }
      set { m_MS.m_ExeFile = value; }
    }

    [LocalizedDisplayName("2"), LocalizedCategory("0")]
    public string Arguments
    {
      get { return m_MS.m_Arguments; }
      set { m_MS.m_Arguments = value; }
    }

    [LocalizedDisplayName("22"), LocalizedCategory("0")]
    public bool UseVirtualKeyboard
    {
      get { return m_MS.m_UseVirtualKeyboard; }
      set { m_MS.m_UseVirtualKeyboard = value; }
    }

    [LocalizedDisplayName("32"), LocalizedCategory("0")]
    public bool UsePassword
    {
      get { return m_MS.m_UsePassword; }
      set { m_MS.m_UsePassword = value; }
    }

    [LocalizedDisplayName("33"), LocalizedCategory("0")]
    public bool ReplaceArguments
    {
      get { return m_MS.m_ReplaceArguments; }
      set { m_MS.m_ReplaceArguments = value; }
    }

    [LocalizedDisplayName("35"), LocalizedCategory("0")]
    public bool ClearProperties
    {
      get { return m_MS.m_ClearProperties; }
      set { m_MS.m_ClearProperties = value; }
    }

    /// <summary>
    /// Only the program and post-program sections carry this option; the pre-program section has no
    /// matching property.
    /// </summary>
    [LocalizedDisplayName("37"), LocalizedCategory("0")]
    public bool RunAfterPreviousExited
    {
      get { return m_MS.m_RunAfterPreviousExited; }
      set { m_MS.m_RunAfterPreviousExited = value; }
    }

    // section: post program
    [LocalizedDisplayName("20"), LocalizedCategory("24")]
    public string PostDirectory
    {
      get { return m_MS.m_PostDirectory; }
      set { m_MS.m_PostDirectory = value; }
    }

    [LocalizedDisplayName("1"), LocalizedCategory("24")]
    public string PostExefile
    {
      get { return m_MS.m_PostExeFile; }
      set { m_MS.m_PostExeFile = value; }
    }

    [LocalizedDisplayName("2"), LocalizedCategory("24")]
    public string PostArguments
    {
      get { return m_MS.m_PostArguments; }
      set { m_MS.m_PostArguments = value; }
    }

    [LocalizedDisplayName("22"), LocalizedCategory("24")]
    public bool PostUseVirtualKeyboard
    {
      get { return m_MS.m_PostUseVirtualKeyboard; }
      set { m_MS.m_PostUseVirtualKeyboard = value; }
    }

    [LocalizedDisplayName("32"), LocalizedCategory("24")]
    public bool PostUsePassword
    {
      get { return m_MS.m_PostUsePassword; }
      set { m_MS.m_PostUsePassword = value; }
    }

    [LocalizedDisplayName("33"), LocalizedCategory("24")]
    public bool PostReplaceArguments
    {
      get { return m_MS.m_PostReplaceArguments; }
      set { m_MS.m_PostReplaceArguments = value; }
    }

    [LocalizedDisplayName("35"), LocalizedCategory("24")]
    public bool PostClearProperties
    {
      get { return m_MS.m_PostClearProperties; }
      set { m_MS.m_PostClearProperties = value; }
    }

    [LocalizedDisplayName("37"), LocalizedCategory("24")]
    public bool PostRunAfterPreviousExited
    {
      get { return m_MS.m_PostRunAfterPreviousExited; }
      set { m_MS.m_PostRunAfterPreviousExited = value; }
    }

    #endregion

    #region Members

    /// <summary>
    /// Shared target of every property getter and setter; nothing in this class assigns it again
    /// after construction.
    /// </summary>
    private MultiShortcut m_MS;

    #endregion

  } // class configwrapper

  /// <summary>
  /// Category attribute whose text is a numeric id that is turned into a localized label when the
  /// category is requested.
  /// </summary>
  internal class LocalizedCategory : CategoryAttribute
  {
    #region Construction

    public LocalizedCategory(string Category) : base(Category) 
    {
    }

    #endregion

    #region Overloads

    /// <summary>
    /// The parameter is not used; the id given to the constructor is read back through Category and
    /// localized in place by the ref call. The component-model base class uses the returned string
    /// as the category text.
    /// </summary>
    protected override string GetLocalizedString(string Category)
		{
      string strCat = this.Category;
      LocalizeStrings.LocalizeLabel(ref strCat);
			return strCat;
		}

    #endregion

  } // class localizedcategory

  /// <summary>
  /// Display-name attribute that, like LocalizedCategory, stores a numeric id and localizes it when
  /// the name is read.
  /// </summary>
  internal class LocalizedDisplayName : DisplayNameAttribute
  {
    #region Construction

    public LocalizedDisplayName(string DisplayName) : base(DisplayName) { }

    #endregion

    #region Overloads

    /// <summary>
    /// Each read of DisplayName looks the label up again from the stored id, so the result follows
    /// whatever LocalizeLabel returns at that moment.
    /// </summary>
    public override string DisplayName
    {
      get
      {
        string strName = base.DisplayName;
        LocalizeStrings.LocalizeLabel(ref strName);
        return strName;
      }
    }

    #endregion

  } // class localizeddisplayname

  /// <summary>
  /// Names for the numeric ids used as label keys. Members without an explicit value count up from
  /// 0 in order, so Exefile is 1, Picture is 5, Directory is 20 and msgbox3 is 21.
  /// </summary>
  public enum LocalizedMessages
  {
    Program = 0,
    Exefile,
    Arguments,
    HideMPWhileExecuting,
    Homescreen,
    Picture,
    ButtonImage,
    ButtonImageFocus,
    ButtonCaption,
    Plugin_ID,
    PluginID,
    SetupFormName,
    Description,
    btn1,
    btn2,
    noname,
    msgbox1,
    msgbox2,
    dlg1,
    dlg2,
    Directory,
    msgbox3,
    /// <summary>
    /// From here the values are explicit and skip numbers. Ids such as 22 to 24, 28 to 30 and 32 to
    /// 35, which the attributes above use, have no member in this enum.
    /// </summary>
    msgbox4 = 25,
    msgbox5 = 26,
    msgbox6 = 27,
    msgbox7 = 31,
    msgbox8 = 36
  }
} // namespace MultiShortcut
