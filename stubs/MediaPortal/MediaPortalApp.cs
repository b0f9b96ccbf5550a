// Stand-in for the MediaPortal media center's start: a window titled "MediaPortal - " that loads
// the window plugins of plugins/windows/, with a home button for each plugin that shows one and
// a setup button for each plugin that has a setup. A file named on the command line is played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MediaPortal.Dialogs;
using MediaPortal.GUI.Library;
using MediaPortal.Player;

namespace MediaPortal
{
  public static class MediaPortalApp
  {
    /// <summary>
    /// Loads each window plugin of plugins/windows/ in the media center's folder, and the
    /// virtual keyboard.
    /// </summary>
    public static List<ISetupForm> LoadPlugins()
    {
      GUIWindowManager.Add(new VirtualKeyboard());
      string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins", "windows");
      if (!Directory.Exists(folder)) return PluginManager.GUIPlugins;
      foreach (string file in Directory.GetFiles(folder, "*.dll"))
      {
        foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
        {
          if (!type.IsSubclassOf(typeof(GUIWindow)) || !typeof(ISetupForm).IsAssignableFrom(type)) continue;
          GUIWindow window = (GUIWindow)Activator.CreateInstance(type);
          window.Init();
          PluginManager.GUIPlugins.Add((ISetupForm)window);
          GUIWindowManager.Add(window);
        }
      }
      return PluginManager.GUIPlugins;
    }

    [STAThread]
    public static void Main(string[] args)
    {
      Form form = new Form { Text = "MediaPortal - ", ClientSize = new System.Drawing.Size(420, 240) };
      FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
      form.Controls.Add(panel);
      foreach (ISetupForm plugin in LoadPlugins())
      {
        string text, image, imageFocus, picture;
        if (plugin.GetHome(out text, out image, out imageFocus, out picture))
        {
          Button home = new Button { Text = text, AutoSize = true };
          home.Click += delegate { GUIWindowManager.ActivateWindow(plugin.GetWindowId()); };
          panel.Controls.Add(home);
        }
        if (plugin.HasSetup())
        {
          Button button = new Button { Text = "Setup " + plugin.PluginName(), AutoSize = true };
          button.Click += delegate { plugin.ShowPlugin(); };
          panel.Controls.Add(button);
        }
      }
      if (args.Length > 0) g_Player.Play(args[0]);
      Application.Run(form);
    }
  }
}
