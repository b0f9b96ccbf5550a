using System;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using MediaPortal;
using MediaPortal.GUI.Library;
using MediaPortal.Profile;

/// <summary>
/// A media center folder with the plugin installed as a user installs it (the plugin in
/// plugins/windows/, its texts in language/MultiShortcut/), and an AppDomain based there in which
/// a test runs the stand-in's code as its start does.
/// </summary>
sealed class Host : IDisposable
{
  public readonly string Folder = Path.Combine(Path.GetTempPath(), "mp-" + Guid.NewGuid().ToString("N"));
  private AppDomain domain;

  public Host(string pluginFile = "MultiShortcut.dll", bool language = true)
  {
    string bin = AppDomain.CurrentDomain.BaseDirectory;
    string plugins = Path.Combine(Folder, "plugins", "windows");
    Directory.CreateDirectory(plugins);
    foreach (string file in new[] { "MediaPortal.exe", "Tests.dll", "xunit.assert.dll" })
      File.Copy(Path.Combine(bin, file), Path.Combine(Folder, file));
    File.Copy(Path.Combine(bin, "MultiShortcut.dll"), Path.Combine(plugins, pluginFile));
    File.Copy(Path.Combine(bin, "plugins", "windows", "libuser32.so"), Path.Combine(plugins, "libuser32.so"));
    if (language)
    {
      Directory.CreateDirectory(Path.Combine(Folder, "language", "MultiShortcut"));
      File.Copy(Path.Combine(bin, "language", "MultiShortcut", "strings_en.xml"), Path.Combine(Folder, "language", "MultiShortcut", "strings_en.xml"));
    }
    Restart();
  }

  /// <summary>Ends the media center's run and starts a new one in the same folder.</summary>
  public void Restart()
  {
    if (domain != null) AppDomain.Unload(domain);
    domain = AppDomain.CreateDomain("MediaPortal", null, new AppDomainSetup { ApplicationBase = Folder + Path.DirectorySeparatorChar });
  }

  /// <summary>Stores the plugin's settings (entry, value, entry, value, ...) in MultiShortcut.xml.</summary>
  public void Configure(params string[] entriesAndValues)
  {
    using (Settings settings = new Settings(Path.Combine(Folder, "MultiShortcut.xml")))
      for (int i = 0; i < entriesAndValues.Length; i += 2) settings.SetValue("MultiShortcut", entriesAndValues[i], entriesAndValues[i + 1]);
  }

  public void Run(CrossAppDomainDelegate code)
  {
    domain.DoCallBack(code);
  }

  public object this[string key]
  {
    get { return domain.GetData(key); }
    set { domain.SetData(key, value); }
  }

  public void Dispose()
  {
    AppDomain.Unload(domain);
    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory); // the plugin moves it into its programs' folders
    Directory.Delete(Folder, true);
  }

  // What follows runs inside the host's AppDomain.

  /// <summary>Loads the plugins as the stand-in's start does and gives the first.</summary>
  public static ISetupForm Plugin()
  {
    return MediaPortalApp.LoadPlugins()[0];
  }

  public static void Set(string key, object value)
  {
    AppDomain.CurrentDomain.SetData(key, value);
  }

  /// <summary>
  /// Hands each modal dialog that opens on this thread to the handler, once, as a user answers it.
  /// </summary>
  public static void OnDialog(Action<Form> handler)
  {
    Timer timer = new Timer { Interval = 100 };
    Form seen = null;
    timer.Tick += delegate
    {
      Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
      if (form == null || form == seen || !form.Visible) return;
      seen = form;
      handler(form);
    };
    timer.Start();
  }

  /// <summary>The texts a dialog shows: its title, its controls' texts and the strings it holds.</summary>
  public static string Text(Control control)
  {
    return control.Text + "|" + string.Join("|", control.Controls.Cast<Control>().Select(Text)) + "|" + string.Join("|",
      control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(control)));
  }

  /// <summary>The settings object that a dialog's property grid shows, or null.</summary>
  public static object Settings(Control control)
  {
    PropertyGrid grid = control as PropertyGrid;
    return grid != null ? grid.SelectedObject : control.Controls.Cast<Control>().Select(Settings).FirstOrDefault(o => o != null);
  }

  /// <summary>Enters a value in the property grid, as a user does.</summary>
  public static void Enter(object settings, string property, object value)
  {
    TypeDescriptor.GetProperties(settings)[property].SetValue(settings, value);
  }
}
