/*
 * Builds the plugin's setup dialog in code. A property grid fills the form and shows whatever
 * object SetPropertyGrid is given. A bottom strip holds the version label and two buttons that
 * close the dialog with OK or Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MediaPortal.MultiShortcut
{
  /// <summary>
  /// The setup form: the settings in a property grid, the OK and Cancel buttons and the version.
  /// </summary>
  public class Config : Form
  {
    #region Construction

    public Config()
    {
      ClientSize = new Size(520, 600);
      Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
      VarVersion.SetBounds(8, 10, 80, 20);
      button1.SetBounds(336, 6, 84, 24);
      button1.DialogResult = DialogResult.OK;
      button2.SetBounds(428, 6, 84, 24);
      button2.DialogResult = DialogResult.Cancel;
      buttons.Controls.AddRange(new Control[] { VarVersion, button1, button2 });
      m_Grid.Dock = DockStyle.Fill;
      Controls.Add(m_Grid);
      // The panel is added after the grid so that WinForms docks it first. The Fill grid then
      // takes only the space above it; in the other order the grid would cover the whole client
      // area under the panel.
      Controls.Add(buttons);
      // Enter presses button1 and Esc presses button2, so the keyboard closes the dialog with the
      // same results as the buttons.
      AcceptButton = button1;
      CancelButton = button2;
    }

    #endregion

    #region Methods

    public void SetPropertyGrid(object settings)
    {
      m_Grid.SelectedObject = settings;
    }

    #endregion

    #region Members

    public Button button1 = new Button();
    public Button button2 = new Button();
    public Label VarVersion = new Label();
    private PropertyGrid m_Grid = new PropertyGrid();

    #endregion
  }
}
