// Stand-in for the MediaPortal media center's remote controls and other input devices,
// MediaPortal.InputDevices.InputDevices: each call is written to the console.
using System;

namespace MediaPortal.InputDevices
{
  public static class InputDevices
  {
    public static void Stop()
    {
      Console.WriteLine("InputDevices: stopped");
    }

    public static void Init()
    {
      Console.WriteLine("InputDevices: started");
    }
  }
}
