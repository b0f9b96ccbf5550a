/*
 * Runs the installed plugin inside a host domain with small shell scripts as its programs. Each
 * script sleeps, then appends its name, working directory and arguments to log.txt. From that log
 * and from the console output captured inside the domain, the tests check the order and folders of
 * pre, main and post programs, argument substitution from skin properties and keyboard input,
 * pausing and resuming playback, and hiding and showing the media center's window while input
 * devices stop and start. The log is polled because the scripts can still be running after the
 * domain callback returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using Xunit;

public class RunTests
{
  /// <summary>A program that waits, then writes its name, working directory and arguments to log.txt.</summary>
  private static string Program(Host host, string name, double seconds)
  {
    string file = Path.Combine(host.Folder, name + ".sh");
    File.WriteAllText(file, "#!/bin/sh\nsleep " + seconds + "\necho \"" + name + " $(pwd) $*\" >> " + Path.Combine(host.Folder, "log.txt") + "\n");
    // The script needs execute permission before the plugin can start it as a program.
    Process.Start("chmod", "+x " + file).WaitForExit();
    return file;
  }

  private static string[] Log(Host host, int lines)
  {
    string log = Path.Combine(host.Folder, "log.txt");
    // Polls up to 100 times every 100 ms, about 10 s, until the log has the wanted number of
    // lines. It then returns whatever is there, so a failing assertion shows what did run.
    for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < lines); i++) Thread.Sleep(100);
    return File.ReadAllLines(log);
  }

  /// <summary>Inside the host: captures what the stand-in writes to the console.</summary>
  private static StringWriter Capture()
  {
    StringWriter output = new StringWriter();
    // Wrapped with TextWriter.Synchronized so that writes from other threads are serialized with
    // the test's reads.
    Console.SetOut(TextWriter.Synchronized(output));
    return output;
  }

  /// <summary>Inside the host: waits until the stand-in has written the text.</summary>
  private static void WaitFor(StringWriter output, string text)
  {
    // Gives up silently after about 10 s; the caller's later checks then fail instead.
    for (int i = 0; i < 100 && !output.ToString().Contains(text); i++) Thread.Sleep(100);
  }

  [Fact]
  public void Home_button_runs_pre_main_and_post_in_order_in_their_directories()
  {
    using (Host host = new Host())
    {
      string pre = Path.Combine(host.Folder, "pre"), main = Path.Combine(host.Folder, "main");
      Directory.CreateDirectory(pre);
      Directory.CreateDirectory(main);
      // Post has no directory of its own, and the expected log shows it running in main's folder.
      host.Configure("PreDirectory", pre, "PreExefile", Program(host, "pre", 1), "PreArguments", "one",
        "directory", main, "exefile", Program(host, "main", 1), "arguments", "two", "RunAfterPreviousExited", "yes",
        "PostExefile", Program(host, "post", 0), "PostArguments", "three", "PostRunAfterPreviousExited", "yes");
      host.Run(() =>
      {
        // The whole run happens inside ActivateWindow, which calls the plugin's page load on this
        // thread.
        GUIWindowManager.ActivateWindow(Host.Plugin().GetWindowId());
        Host.Set("active", GUIWindowManager.ActiveWindow);
      });
      // Pre and main each sleep 1 s before writing. This order therefore holds only if each
      // program waits for the one before it to exit.
      Assert.Equal(new[] { "pre " + pre + " one", "main " + main + " two", "post " + main + " three" }, Log(host, 3));
      // ActivateWindow pushed the previous value, 0, so WINDOW_HOME active here means the plugin
      // left its window again.
      Assert.Equal((int)GUIWindow.Window.WINDOW_HOME, host["active"]);
    }
  }

  [Fact]
  public void Arguments_take_skin_properties_and_keyboard_input()
  {
    using (Host host = new Host())
    {
      // Only pre uses skin properties and a password-masked keyboard; main and post ask for
      // keyboard input without either.
      host.Configure("PreExefile", Program(host, "pre", 0), "PreArguments", "-f #title #never x", "PreReplaceArguments", "yes", "PreClearProperties", "yes",
        "PreUseVirtualKeyboard", "yes", "PreUsePassword", "yes",
        "exefile", Program(host, "main", 0), "arguments", "two #title", "UseVirtualKeyboard", "yes",
        "PostExefile", Program(host, "post", 0), "PostArguments", "three", "PostUseVirtualKeyboard", "yes");
      host.Run(() =>
      {
        ISetupForm plugin = Host.Plugin();
        GUIPropertyManager.SetProperty("#title", "Film");
        string masks = "";
        int dialog = 0;
        Host.OnDialog(form =>
        {
          TextBox box = form.Controls.OfType<TextBox>().Single();
          masks += box.PasswordChar == '*' ? "*" : "-";
          // The dialogs are answered in the order they open. The first (pre's, masked) gets " kb",
          // the second (main's) is cancelled, and the third (post's) is confirmed empty.
          box.Text = ++dialog == 1 ? " kb" : dialog == 2 ? "cancelled" : "";
          form.DialogResult = dialog == 2 ? DialogResult.Cancel : DialogResult.OK;
        });
        GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        Host.Set("masks", masks);
        Host.Set("title", GUIPropertyManager.GetProperty("#title"));
      });
      // Each log line is name, folder, arguments, and the folder is dropped. The lines are sorted
      // because none of these programs waits for another. Pre shows #title replaced by Film, the
      // unset #never dropped and " kb" added. Main keeps "two #title", since its dialog was
      // cancelled and its arguments are not replaced.
      Assert.Equal(new[] { "main two #title", "post three", "pre -f Film x kb" }, Log(host, 3).Select(l => l.Split(' ')[0] + " " + l.Split(new[] { ' ' }, 3)[2]).OrderBy(l => l));
      Assert.Equal("*--", host["masks"]);
      // After PreClearProperties the used property reads back as a single space.
      Assert.Equal(" ", host["title"]);
    }
  }

  [Fact]
  public void Playback_stops_for_the_programs_and_resumes_where_it_was()
  {
    using (Host host = new Host())
    {
      // Main sleeps 1 s, so playback is stopped while it runs.
      host.Configure("exefile", Program(host, "main", 1), "StopPlayer", "yes", "RestartPlayer", "yes");
      host.Run(() =>
      {
        StringWriter output = Capture();
        ISetupForm plugin = Host.Plugin();
        g_Player.Play("film.mkv");
        // Half a second of playback, so the position at the stop is about 0.5 s or more.
        Thread.Sleep(500);
        GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        Host.Set("stopped", !g_Player.Playing);
        // g_Player writes "Player: at" on a seek, which shows the plugin has restarted playback
        // and sought.
        WaitFor(output, "Player: at");
        // SeekAbsolute sets the start position to the value it is given. A position of at least
        // 0.5 therefore means playback resumed where it stopped, not at 0.
        Host.Set("resumed", g_Player.CurrentFile + " " + (g_Player.CurrentPosition >= 0.5));
        g_Player.Stop();
        // A second run with nothing playing must not start playback; 2 s is longer than main's 1 s
        // sleep.
        GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        Thread.Sleep(2000);
        Host.Set("replayed", g_Player.Playing);
      });
      Assert.Equal(true, host["stopped"]);
      Assert.Equal("film.mkv True", host["resumed"]);
      Assert.Equal(false, host["replayed"]);
    }
  }

  [DllImport("libX11.so.6")]
  private static extern IntPtr XOpenDisplay(IntPtr name);

  [DllImport("libX11.so.6")]
  private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, byte[] attributes);

  [DllImport("libX11.so.6")]
  private static extern int XCloseDisplay(IntPtr display);

  /// <summary>Inside the host: whether the media center's window is shown (map_state, at byte 92 of XWindowAttributes, is IsViewable).</summary>
  private static bool Shown(ISetupForm plugin)
  {
    // FindWindow is called by reflection through the plugin's own assembly with the media center's
    // window title. Its int result is used as the X window id.
    int window = (int)plugin.GetType().Assembly.GetType("MediaPortal.MultiShortcut.Win32Wrapper").GetMethod("FindWindow").Invoke(null, new object[] { null, "MediaPortal - " });
    IntPtr display = XOpenDisplay(IntPtr.Zero);
    byte[] attributes = new byte[256];
    XGetWindowAttributes(display, (IntPtr)window, attributes);
    XCloseDisplay(display);
    return BitConverter.ToInt32(attributes, 92) == 2;
  }

  [Fact]
  public void Media_center_hides_while_programs_run_then_shows_and_restarts()
  {
    using (Host host = new Host())
    {
      // The script is renamed to restart.vbs in the media center's folder; the log shows it ran
      // once RestartMP is set.
      File.Move(Program(host, "restart", 0), Path.Combine(host.Folder, "restart.vbs"));
      host.Configure("exefile", Program(host, "main", 1), "handlempwindow", "0", "RestartMP", "yes");
      host.Run(() =>
      {
        StringWriter output = Capture();
        ISetupForm plugin = Host.Plugin();
        Form window = new Form { Text = "MediaPortal - " };
        window.Show();
        // DoEvents lets the form be shown before the first check.
        Application.DoEvents();
        string states = Shown(plugin) + " ";
        GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        // Right after ActivateWindow returns, the window is hidden and input devices are stopped
        // while main still sleeps.
        states += Shown(plugin) + " " + output.ToString().Contains("InputDevices: stopped") + " ";
        // Polls up to about 10 s for the window to be shown again after main exits.
        for (int i = 0; i < 100 && !Shown(plugin); i++) Thread.Sleep(100);
        Host.Set("states", states + Shown(plugin) + " " + output.ToString().Contains("InputDevices: started"));
        // The form is closed inside the domain before the host unloads it.
        window.Close();
        Application.DoEvents();
      });
      Assert.Equal("True False True True True", host["states"]);
      Assert.Equal(new[] { "main", "restart" }, Log(host, 2).Select(l => l.Split(' ')[0]).OrderBy(l => l));
    }
  }

  [Fact]
  public void Media_center_shows_after_a_waited_last_program_and_input_stops_only_with_the_window_hidden()
  {
    using (Host host = new Host())
    {
      host.Configure("PreExefile", Program(host, "pre", 0.5), "RunAfterPreviousExited", "yes", "handlempwindow", "0");
      host.Run(() =>
      {
        StringWriter output = Capture();
        ISetupForm plugin = Host.Plugin();
        Form window = new Form { Text = "MediaPortal - " };
        window.Show();
        Application.DoEvents();
        GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        // The only program is waited for, so the window is shown again by the time ActivateWindow
        // returns.
        string states = Shown(plugin) + " ";
        window.Close();
        Application.DoEvents();
        // With the window closed, a second run finds no window to hide. The single stopped/started
        // pair in the output shows that input devices stop only when the window is hidden.
        GUIWindowManager.ActivateWindow(plugin.GetWindowId());
        Host.Set("states", states + string.Join(" ", output.ToString().Split('\n').Where(l => l.StartsWith("InputDevices"))));
      });
      Assert.Equal("True InputDevices: stopped InputDevices: started", host["states"]);
    }
  }
}
