// Stand-in for the MediaPortal media center's on-screen keyboard, MediaPortal.Dialogs.VirtualKeyboard:
// a small modal text dialog, masked for a password.
using System.Windows.Forms;
using MediaPortal.GUI.Library;

namespace MediaPortal.Dialogs
{
  public class VirtualKeyboard : GUIWindow
  {
    public VirtualKeyboard()
    {
      GetID = (int)Window.WINDOW_VIRTUAL_KEYBOARD;
    }

    public string Text { get; set; }

    public bool Password { get; set; }

    public bool IsConfirmed { get; private set; }

    public void Reset()
    {
      Text = string.Empty;
      Password = false;
      IsConfirmed = false;
    }

    /// <summary>
    /// Ignores dwParentId, unlike MediaPortal, which shows the keyboard over that window.
    /// </summary>
    public void DoModal(int dwParentId)
    {
      using (Form form = new Form())
      {
        TextBox box = new TextBox { Text = Text, PasswordChar = Password ? '*' : '\0', Dock = DockStyle.Top };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        form.Text = "Keyboard";
        form.ClientSize = new System.Drawing.Size(300, 60);
        form.AcceptButton = ok;
        form.Controls.Add(box);
        form.Controls.Add(ok);
        IsConfirmed = form.ShowDialog() == DialogResult.OK;
        if (IsConfirmed) Text = box.Text;
      }
    }
  }
}
