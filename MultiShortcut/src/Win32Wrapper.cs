using System.Runtime.InteropServices;

namespace MediaPortal.MultiShortcut
{
  /// <summary>
  /// Finds, hides and shows the media center's window.
  /// </summary>
  public static class Win32Wrapper
  {
    [DllImport("user32.dll")]
    public static extern int FindWindow(string className, string windowName);

    [DllImport("user32.dll")]
    public static extern int ShowWindow(int hwnd, int command);
  }
}
