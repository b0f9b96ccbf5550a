/*
 * Runs DLLFix.exe under mono in a temporary folder holding three random files named as DLLs, two
 * of which contain a marker byte pattern. It checks that the two bytes after each marker become
 * the numbers 00 and 01, one per file, and that nothing else in those files changes. The file
 * without the marker must stay untouched, and the tool's output must report each patch and say
 * Done.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class DLLFixTests
{
  [Fact]
  public void Patches_each_copy_with_the_next_number_and_leaves_other_files()
  {
    string folder = Path.Combine(Path.GetTempPath(), "dllfix-" + Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(folder);
    try
    {
      File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DLLFix.exe"), Path.Combine(folder, "DLLFix.exe"));
      byte[] pattern = Encoding.ASCII.GetBytes("RuntimeCompatibilityAttribute\0MultiShortcut");
      // A fixed seed gives the same file contents on every run.
      Random random = new Random(1);
      byte[] plain = new byte[2000], split = new byte[140000], other = new byte[70000];
      random.NextBytes(plain);
      random.NextBytes(split);
      random.NextBytes(other);
      int plainAt = 1000, splitAt = 65536 - 20; // the second straddles the first 64 KB read
      Array.Copy(pattern, 0, plain, plainAt, pattern.Length);
      Array.Copy(pattern, 0, split, splitAt, pattern.Length);
      File.WriteAllBytes(Path.Combine(folder, "plain.dll"), plain);
      File.WriteAllBytes(Path.Combine(folder, "split.dll"), split);
      File.WriteAllBytes(Path.Combine(folder, "other.dll"), other);

      ProcessStartInfo start = new ProcessStartInfo("mono", "DLLFix.exe") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
      string output;
      using (Process process = Process.Start(start))
      {
        // An empty line is written to the tool's standard input before its output is read to the
        // end.
        process.StandardInput.WriteLine();
        output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
      }

      string[] written = new string[2];
      int index = 0;
      foreach (var file in new[] { new { Name = "plain.dll", Bytes = plain, At = plainAt }, new { Name = "split.dll", Bytes = split, At = splitAt } })
      {
        byte[] patched = File.ReadAllBytes(Path.Combine(folder, file.Name));
        // The digits follow the pattern's 43 bytes: 1000 + 43 = 1043 in plain.dll, and 65516 + 43
        // = 65559 in split.dll.
        int digits = file.At + pattern.Length;
        written[index++] = Encoding.ASCII.GetString(patched, digits, 2);
        Assert.Contains(" - PATCHED: " + file.Name + " with " + written[index - 1] + " value.", output);
        // Putting the two original bytes back means the whole-file comparison proves that only the
        // two digit bytes changed.
        patched[digits] = file.Bytes[digits];
        patched[digits + 1] = file.Bytes[digits + 1];
        Assert.Equal(file.Bytes, patched);
      }
      // Sorted, so either file may get either number; the check is that each number is used
      // exactly once.
      Assert.Equal(new[] { "00", "01" }, written.OrderBy(s => s));
      Assert.Equal(other, File.ReadAllBytes(Path.Combine(folder, "other.dll")));
      Assert.Contains("Done", output);
    }
    finally
    {
      // Runs even when an assertion fails, so no temporary folder is left behind.
      Directory.Delete(folder, true);
    }
  }
}
