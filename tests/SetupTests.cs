/*
 * Runs the plugin's setup dialog through a Host that executes plugin code inside Run and hands
 * recorded values back by key, so assertions happen only after Run returns. Each test registers an
 * OnDialog handler before calling ShowPlugin, and that handler answers every dialog the plugin
 * opens. The tests cover localized labels, settings that survive a restart, the chain of
 * validation messages, a missing language folder and the fallback to English strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using MediaPortal.Profile;
using Xunit;

public class SetupTests
{
  [Fact]
  public void Setup_shows_the_localized_grid_and_saves_what_the_next_load_reads_back()
  {
    using (Host host = new Host())
    {
      host.Run(() =>
      {
        ISetupForm plugin = Host.Plugin();
        Host.OnDialog(form =>
        {
          object settings = Host.Settings(form);
          Host.Set("dialog", Host.Text(form));
          // Records each property as Category:DisplayName so one string captures both the grid
          // grouping and the localized label.
          Host.Set("grid", string.Join("|", new[] { "PreExefile", "Exefile", "PostExefile", "Picture", "PluginID" }
            .Select(name => TypeDescriptor.GetProperties(settings)[name]).Select(p => p.Category + ":" + p.DisplayName)));
          Host.Enter(settings, "PluginID", 4321);
          Host.Enter(settings, "ButtonCaption", "Films");
          Host.Enter(settings, "Exefile", "/bin/sh");
          Host.Enter(settings, "Arguments", "-c true");
          Host.Enter(settings, "HideMPWhileExecuting", true);
          Host.Enter(settings, "StopPlayer", true);
          Host.Enter(settings, "RestartPlayer", true);
          ((Button)form.AcceptButton).PerformClick();
        });
        plugin.ShowPlugin();
      });
      string dialog = (string)host["dialog"];
      // Wrapping each text in bars, and prefixing the dialog with one, makes a text match only as
      // a whole bar-separated entry, not as part of a longer one.
      foreach (string text in new[] { "MultiShortcut setup", "OK", "Cancel", "1.0" }) Assert.Contains("|" + text + "|", "|" + dialog);
      Assert.Equal("Pre program:Program file|Program:Program file|Post program:Program file|Home screen:Picture|Plugin ID:Window ID", host["grid"]);
      // Keeps the saved bytes so the second run can show that Cancel writes nothing.
      byte[] saved = File.ReadAllBytes(Path.Combine(host.Folder, "MultiShortcut.xml"));

      // The second load must read the values back from MultiShortcut.xml rather than from the
      // first run's objects.
      host.Restart();
      host.Run(() =>
      {
        ISetupForm plugin = Host.Plugin();
        Host.OnDialog(form =>
        {
          object settings = Host.Settings(form);
          Host.Set("values", string.Join("|", new[] { "PluginID", "ButtonCaption", "Exefile", "Arguments", "HideMPWhileExecuting", "StopPlayer", "RestartPlayer", "RestartMP" }
            .Select(name => TypeDescriptor.GetProperties(settings)[name].GetValue(settings))));
          // This edit is cancelled below, so it must reach neither the file nor the next load.
          Host.Enter(settings, "ButtonCaption", "Other");
          ((Button)form.CancelButton).PerformClick();
        });
        plugin.ShowPlugin();
        Host.Set("id", plugin.GetWindowId());
      });
      // RestartMP was never entered, so False is its stored default.
      Assert.Equal("4321|Films|/bin/sh|-c true|True|True|True|False", host["values"]);
      // The window id comes from the saved PluginID 4321.
      Assert.Equal(4321, host["id"]);
      Assert.Equal(saved, File.ReadAllBytes(Path.Combine(host.Folder, "MultiShortcut.xml")));
    }
  }

  [Fact]
  public void Each_failing_check_shows_its_message_and_reopens_the_dialog_until_all_pass()
  {
    using (Host host = new Host())
    {
      // The skin name and its Media folder let the picture check find hover_ok.png under
      // skin/Default/Media.
      using (Settings mediaPortal = new Settings(Path.Combine(host.Folder, "MediaPortal.xml"))) mediaPortal.SetValue("skin", "name", "Default");
      Directory.CreateDirectory(Path.Combine(host.Folder, "skin", "Default", "Media"));
      File.WriteAllText(Path.Combine(host.Folder, "skin", "Default", "Media", "hover_ok.png"), "");
      host.Run(() =>
      {
        ISetupForm plugin = Host.Plugin();
        // Each step enters values (property, value, ...) and presses OK.
        Queue<object[]> steps = new Queue<object[]>(new[]
        {
          new object[0],
          new object[] { "Picture", "bad.png" },
          new object[] { "Picture", "hover_none" },
          new object[] { "Picture", "hover_ok", "PreDirectory", "/nonexistent" },
          new object[] { "PreDirectory", "", "Exefile", "/nonexistent/program" },
          new object[] { "Exefile", "/bin/sh", "PreUseVirtualKeyboard", true },
          new object[] { "PreUseVirtualKeyboard", false, "RestartPlayer", true },
          new object[] { "StopPlayer", true, "RestartMP", true },
          new object[] { "RestartMP", false, "RunAfterPreviousExited", true },
          new object[] { "RunAfterPreviousExited", false, "Exefile", "", "PostExefile", "/bin/sh", "PostRunAfterPreviousExited", true },
          new object[] { "Exefile", "/bin/sh" },
        });
        List<string> messages = new List<string>();
        Host.OnDialog(form =>
        {
          object settings = Host.Settings(form);
          // A dialog without a settings grid is a message box: its text is recorded and it is
          // closed with OK, after which the test expects the setup dialog to reopen.
          if (settings == null) { messages.Add(Host.Text(form)); form.DialogResult = DialogResult.OK; return; }
          // Each reopening takes the next step; one reopening too many would dequeue from an empty
          // queue and throw.
          object[] step = steps.Dequeue();
          for (int i = 0; i < step.Length; i += 2) Host.Enter(settings, (string)step[i], step[i + 1]);
          ((Button)form.AcceptButton).PerformClick();
        });
        plugin.ShowPlugin();
        Host.Set("messages", messages.ToArray());
        Host.Set("left", steps.Count);
      });
      // There is one message per step except the last: the final step restores Exefile and passes,
      // so eleven steps give ten messages. Step three still has no main program, yet its expected
      // message is about the directory.
      string[] expected =
      {
        "No program is given", "The picture name must start with hover_", "Picture not found: ", "Directory not found: /nonexistent",
        "Program not found: /nonexistent/program", "The virtual keyboard needs a program", "Resuming playback needs", "Resuming playback needs",
        "Waiting needs a previous program", "Waiting needs a previous program"
      };
      string[] shown = (string[])host["messages"];
      Assert.Equal(expected.Length, shown.Length);
      for (int i = 0; i < expected.Length; i++) Assert.Contains(expected[i], shown[i]);
      // Only hover_none was entered, so the message shows that .png is appended to the picture
      // name.
      Assert.Contains("hover_none.png", shown[2]);
      // Zero steps left means the dialog closed on the final step and was not reopened.
      Assert.Equal(0, host["left"]);
      using (Settings saved = new Settings(Path.Combine(host.Folder, "MultiShortcut.xml")))
      {
        Assert.Equal("hover_ok", saved.GetValueAsString("MultiShortcut", "picture", null));
        Assert.Equal("/bin/sh", saved.GetValueAsString("MultiShortcut", "PostExefile", null));
        Assert.True(saved.GetValueAsBool("MultiShortcut", "RestartPlayer", false));
      }
    }
  }

  [Fact]
  public void Without_the_language_file_setup_only_says_it_is_missing()
  {
    using (Host host = new Host(language: false))
    {
      host.Run(() =>
      {
        ISetupForm plugin = Host.Plugin();
        List<string> dialogs = new List<string>();
        Host.OnDialog(form => { dialogs.Add(Host.Text(form)); form.DialogResult = DialogResult.OK; });
        plugin.ShowPlugin();
        Host.Set("dialogs", dialogs.ToArray());
      });
      string dialog = Assert.Single((string[])host["dialogs"]);
      // The path is host.Folder plus language, and it must be the only dialog shown.
      Assert.Contains("Missing file ! : " + Path.Combine(host.Folder, "language"), dialog);
    }
  }

  [Fact]
  public void Texts_come_from_the_media_center_language_else_English()
  {
    using (Host host = new Host())
    {
      using (Settings mediaPortal = new Settings(Path.Combine(host.Folder, "MediaPortal.xml"))) mediaPortal.SetValue("skin", "language", "German");
      host.Run(() => Host.Set("description", Host.Plugin().Description()));
      // No strings_de.xml exists yet, so German falls back to the English description.
      Assert.StartsWith("Adds a button to the home screen", (string)host["description"]);

      // String id 12 holds the description text.
      File.WriteAllText(Path.Combine(host.Folder, "language", "MultiShortcut", "strings_de.xml"), "<Language><String id=\"12\">Fügt einen Knopf hinzu</String></Language>");
      // The restart gives a fresh load that reads the newly written German file.
      host.Restart();
      host.Run(() => Host.Set("description", Host.Plugin().Description()));
      Assert.Equal("Fügt einen Knopf hinzu", host["description"]);
    }
  }
}
