/*
 * Loads the installed plugin in a host domain and stores what it reports as ISetupForm and as
 * GUIWindow in the domain's data. The tests check how the window id is chosen: a random id in 1000
 * to 8999 on a fresh install that survives a restart, a number taken from the DLL's file name, and
 * a stored pluginid that wins. They also check that the home button follows the stored caption,
 * images and menuhidden.
 */
using System;
using MediaPortal.GUI.Library;
using Xunit;

public class PluginTests
{
  private static void LoadAndKeep()
  {
    ISetupForm plugin = Host.Plugin();
    string text, image, imageFocus, picture;
    // The code runs inside the host domain, so results go into its data for the test to read. The
    // four out values are joined with | so that one string compares them all.
    Host.Set("home", plugin.GetHome(out text, out image, out imageFocus, out picture));
    Host.Set("home.text", text + "|" + image + "|" + imageFocus + "|" + picture);
    Host.Set("name", plugin.PluginName());
    Host.Set("id", plugin.GetWindowId());
    // Checked against GetWindowId, so the window registers under the same id it reports.
    Host.Set("window", ((GUIWindow)plugin).GetID);
    Host.Set("description", plugin.Description());
  }

  [Fact]
  public void Fresh_install_gets_a_random_id_that_the_next_load_reads_back()
  {
    using (Host host = new Host())
    {
      host.Run(LoadAndKeep);
      int id = (int)host["id"];
      Assert.Equal("MultiShortcut", host["name"]);
      Assert.InRange(id, 1000, 8999);
      Assert.Equal(id, host["window"]);
      Assert.Equal(true, host["home"]);
      Assert.Equal("-no name-|||", host["home.text"]);
      Assert.StartsWith("Adds a button to the home screen", (string)host["description"]);

      // A new domain loads the plugin again with fresh static fields, so getting the same id back
      // means the first load stored it on disk.
      host.Restart();
      host.Run(LoadAndKeep);
      Assert.Equal(id, host["id"]);
    }
  }

  [Fact]
  public void File_name_gives_a_static_id_and_a_stored_id_wins()
  {
    using (Host host = new Host("MultiShortcut_4711.dll"))
    {
      host.Run(LoadAndKeep);
      Assert.Equal("MultiShortcut", host["name"]);
      Assert.Equal(4711, host["id"]);

      // Written before Restart, so the next load reads 1234 instead of the 4711 in the file name.
      host.Configure("pluginid", "1234");
      host.Restart();
      host.Run(LoadAndKeep);
      Assert.Equal(1234, host["id"]);
    }
  }

  [Fact]
  public void Home_button_shows_the_caption_and_images_unless_hidden()
  {
    using (Host host = new Host())
    {
      host.Configure("caption", "Films", "buttonimage", "a.png", "buttonimagefocus", "b.png", "picture", "hover_c", "menuhidden", "no");
      host.Run(LoadAndKeep);
      Assert.Equal(true, host["home"]);
      Assert.Equal("Films|a.png|b.png|hover_c", host["home.text"]);

      // Only menuhidden changes; with yes, GetHome returns false and the host shows no home
      // button.
      host.Configure("menuhidden", "yes");
      host.Restart();
      host.Run(LoadAndKeep);
      Assert.Equal(false, host["home"]);
    }
  }
}
