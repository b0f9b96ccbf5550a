// Stand-in for the MediaPortal media center's MediaPortal.GUI.Library (windows, plugins, skin
// properties, log): only what the MultiShortcut plugin calls, and what the stand-in's start needs.
using System;
using System.Collections.Generic;

namespace MediaPortal.GUI.Library
{
  public class GUIWindow
  {
    public enum Window
    {
      WINDOW_HOME = 0,
      WINDOW_VIRTUAL_KEYBOARD = 1002
    }

    private int id;

    public virtual int GetID
    {
      get { return id; }
      set { id = value; }
    }

    public virtual bool Init()
    {
      return true;
    }

    protected virtual void OnPageLoad()
    {
    }

    internal void PageLoad()
    {
      OnPageLoad();
    }
  }

  public interface ISetupForm
  {
    string PluginName();
    string Description();
    string Author();
    void ShowPlugin();
    bool CanEnable();
    bool DefaultEnabled();
    int GetWindowId();
    bool HasSetup();
    bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage);
  }

  public interface IShowPlugin
  {
    bool ShowDefaultHome();
  }

  /// <summary>
  /// The loaded plugins; the stand-in loads window plugins only.
  /// </summary>
  public static class PluginManager
  {
    public static List<ISetupForm> GUIPlugins = new List<ISetupForm>();
    public static List<ISetupForm> NonGUIPlugins = new List<ISetupForm>();
    public static List<ISetupForm> WakeablePlugins = new List<ISetupForm>();
  }

  public static class GUIWindowManager
  {
    private static Dictionary<int, GUIWindow> windows = new Dictionary<int, GUIWindow>();
    private static Stack<int> previous = new Stack<int>();

    public static int ActiveWindow { get; private set; }

    public static void Add(GUIWindow window)
    {
      windows[window.GetID] = window;
    }

    public static GUIWindow GetWindow(int id)
    {
      GUIWindow window;
      windows.TryGetValue(id, out window);
      return window;
    }

    public static void ActivateWindow(int id)
    {
      Console.WriteLine("Window {0} activated", id);
      previous.Push(ActiveWindow);
      ActiveWindow = id;
      GetWindow(id).PageLoad();
    }

    public static void ShowPreviousWindow()
    {
      ActiveWindow = previous.Count > 0 ? previous.Pop() : (int)GUIWindow.Window.WINDOW_HOME;
      Console.WriteLine("Window {0} activated", ActiveWindow);
    }
  }

  public static class GUIPropertyManager
  {
    private static Dictionary<string, string> properties = new Dictionary<string, string>();

    public static void SetProperty(string tag, string value)
    {
      lock (properties) { properties[tag] = value; }
    }

    /// <summary>
    /// Null for a property that was never set.
    /// </summary>
    public static string GetProperty(string tag)
    {
      string value;
      lock (properties) { properties.TryGetValue(tag, out value); }
      return value;
    }
  }

  public static class Log
  {
    /// <summary>
    /// Log.Error writes the exception to standard error here, unlike MediaPortal, whose Log writes
    /// to its log files.
    /// </summary>
    public static void Error(Exception ex)
    {
      Console.Error.WriteLine(ex);
    }
  }
}
