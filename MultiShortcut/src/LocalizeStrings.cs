using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MediaPortal.MultiShortcut
{
  /// <summary>
  /// The plugin's texts by number, read from language/MultiShortcut/strings_code.xml.
  /// </summary>
  public static class LocalizeStrings
  {
    #region Methods

    /// <summary>
    /// Takes MediaPortal's language name ("English" gives strings_en.xml) and reads the English
    /// file when there is none for that language.
    /// </summary>
    public static void Load(string language)
    {
      string folder = MediaPortal.Configuration.Config.GetSubFolder(MediaPortal.Configuration.Config.Dir.Language, "MultiShortcut");
      string code = "en";
      foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
      {
        if (culture.EnglishName == language) { code = culture.TwoLetterISOLanguageName; }
      }
      string file = Path.Combine(folder, "strings_" + code + ".xml");
      if (!File.Exists(file)) { file = Path.Combine(folder, "strings_en.xml"); }
      XmlDocument document = new XmlDocument();
      document.Load(file);
      m_Strings.Clear();
      foreach (XmlElement text in document.SelectNodes("/Language/String"))
      {
        m_Strings[int.Parse(text.GetAttribute("id"))] = text.InnerText;
      }
    }

    public static string Get(int id)
    {
      string text;
      return m_Strings.TryGetValue(id, out text) ? text : string.Empty;
    }

    /// <summary>
    /// Replaces a text number such as "20" by its text; any other label stays as it is.
    /// </summary>
    public static void LocalizeLabel(ref string label)
    {
      int id;
      if (int.TryParse(label, out id)) { label = Get(id); }
    }

    #endregion

    #region Members

    private static Dictionary<int, string> m_Strings = new Dictionary<int, string>();

    #endregion
  }
}
