// Stand-in for the MediaPortal media center's MediaPortal.Profile.Settings: the XML profile
// <profile><section name=".."><entry name="..">value</entry></section></profile>, read when made
// and written back on Dispose when a value was set.
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MediaPortal.Profile
{
  public class Settings : IDisposable
  {
    private string fileName;
    private XmlDocument document = new XmlDocument();
    private bool changed;

    public Settings(string fileName)
    {
      this.fileName = fileName;
      if (File.Exists(fileName))
        document.Load(fileName);
      else
        document.AppendChild(document.CreateElement("profile"));
    }

    private XmlElement Child(XmlElement parent, string tag, string name, bool create)
    {
      if (parent == null) return null;
      foreach (XmlNode node in parent.ChildNodes)
      {
        XmlElement element = node as XmlElement;
        if (element != null && element.Name == tag && element.GetAttribute("name") == name) return element;
      }
      if (!create) return null;
      XmlElement child = document.CreateElement(tag);
      child.SetAttribute("name", name);
      parent.AppendChild(child);
      return child;
    }

    public string GetValueAsString(string section, string entry, string defaultValue)
    {
      XmlElement element = Child(Child(document.DocumentElement, "section", section, false), "entry", entry, false);
      return element == null ? defaultValue : element.InnerText;
    }

    public int GetValueAsInt(string section, string entry, int defaultValue)
    {
      int value;
      return int.TryParse(GetValueAsString(section, entry, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public bool GetValueAsBool(string section, string entry, bool defaultValue)
    {
      string value = GetValueAsString(section, entry, null);
      return value == null ? defaultValue : value == "yes";
    }

    public void SetValue(string section, string entry, object value)
    {
      Child(Child(document.DocumentElement, "section", section, true), "entry", entry, true).InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
      changed = true;
    }

    public void SetValueAsBool(string section, string entry, bool value)
    {
      SetValue(section, entry, value ? "yes" : "no");
    }

    public void Dispose()
    {
      if (changed) document.Save(fileName);
    }
  }
}
