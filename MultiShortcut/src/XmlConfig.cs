using MediaPortal.Profile;

namespace MediaPortal.MultiShortcut
{
  /// <summary>
  /// Writes one value to "fileName.xml" in the media center's config folder, in the profile format
  /// that Settings reads.
  /// </summary>
  public class XmlConfig
  {
    #region Methods

    /// <summary>
    /// Numbers and texts; a bool goes to the overload below.
    /// </summary>
    public void WriteXmlConfig(string fileName, string section, string entry, object value)
    {
      using (Settings xmlwriter = Open(fileName)) { xmlwriter.SetValue(section, entry, value); }
    }

    public void WriteXmlConfig(string fileName, string section, string entry, bool value)
    {
      using (Settings xmlwriter = Open(fileName)) { xmlwriter.SetValueAsBool(section, entry, value); }
    }

    private Settings Open(string fileName)
    {
      return new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, fileName + ".xml"));
    }

    #endregion
  }
}
