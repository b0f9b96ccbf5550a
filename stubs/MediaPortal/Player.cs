// Stand-in for the MediaPortal media center's player, MediaPortal.Player.g_Player: it plays
// files itself (no TV, no external player), keeps the seconds played since Play or the last
// seek, and writes each action to the console.
using System;
using System.Diagnostics;
using MediaPortal.GUI.Library;

namespace MediaPortal.Player
{
  public static class g_Player
  {
    private static string currentFile;
    private static double startPosition;
    private static Stopwatch clock = new Stopwatch();

    public static bool Playing
    {
      get { return currentFile != null; }
    }

    public static string CurrentFile
    {
      get { return currentFile ?? string.Empty; }
    }

    public static double CurrentPosition
    {
      get { return Playing ? startPosition + clock.Elapsed.TotalSeconds : 0; }
    }

    public static bool IsTV
    {
      get { return false; }
    }

    public static bool IsExternalPlayer
    {
      get { return false; }
    }

    public static bool Play(string strFile)
    {
      currentFile = strFile;
      startPosition = 0;
      clock.Restart();
      GUIPropertyManager.SetProperty("#Play.Current.File", strFile);
      Console.WriteLine("Player: playing {0}", strFile);
      return true;
    }

    public static void Stop()
    {
      Console.WriteLine("Player: stopped {0} at {1:0.0} s", CurrentFile, CurrentPosition);
      currentFile = null;
      clock.Reset();
    }

    public static void SeekAbsolute(double dTime)
    {
      startPosition = dTime;
      clock.Restart();
      Console.WriteLine("Player: at {0:0.0} s", dTime);
    }
  }
}
