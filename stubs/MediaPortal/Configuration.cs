// Stand-in for the MediaPortal media center's MediaPortal.Configuration.Config: the config
// folder is the media center's own folder, with language/ and skin/ in it.
using System;
using System.IO;

namespace MediaPortal.Configuration
{
  public static class Config
  {
    public enum Dir
    {
      Config,
      Language,
      Skin
    }

    public static string GetFolder(Dir dir)
    {
      string folder = AppDomain.CurrentDomain.BaseDirectory;
      if (dir == Dir.Language) return Path.Combine(folder, "language");
      if (dir == Dir.Skin) return Path.Combine(folder, "skin");
      return folder;
    }

    public static string GetFile(Dir dir, string fileName)
    {
      return Path.Combine(GetFolder(dir), fileName);
    }

    public static string GetSubFolder(Dir dir, string subFolder)
    {
      return Path.Combine(GetFolder(dir), subFolder);
    }
  }
}
