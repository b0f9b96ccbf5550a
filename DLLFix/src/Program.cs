/*
 * Stamps a two-digit ASCII number into every DLL in the program's own folder. Each file is read in
 * 64KB chunks and searched for a fixed byte pattern. At the first match, two digits are written
 * over the bytes just after it. One counter runs across all files, so each patched file gets the
 * next number in turn.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace DLLFix
{
    class Program
    {
        private const int fixStart = 11290;

        static void Main(string[] args)
        {
            byte[] pattern = { 0x52, 0x75, 0x6e, 0x74, 0x69, 0x6d, 0x65, 0x43, 0x6f, 0x6d, 0x70, 0x61, 0x74, 0x69, 0x62, 0x69, 0x6c, 0x69, 0x74, 0x79, 0x41, 0x74, 0x74, 0x72, 0x69, 0x62, 0x75, 0x74, 0x65, 0x00, 0x4d, 0x75, 0x6c, 0x74, 0x69, 0x53, 0x68, 0x6f, 0x72, 0x74, 0x63, 0x75, 0x74 };
            byte value = 0;

            // Current folder
            String exeFolder = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Cuts the path back to its last separator, leaving the folder that holds the running
            // assembly.
            exeFolder = exeFolder.Substring(0, exeFolder.LastIndexOf(Path.DirectorySeparatorChar));

            // Only the top folder is searched, not subfolders.
            String[] dllFiles = System.IO.Directory.GetFiles(exeFolder, "*.dll");          
                        
            Console.WriteLine("*******************************************************");
            Console.WriteLine("**                                                   **");
            Console.WriteLine("**    MultiShortcut DLL fix (.net metadata changer)  **");
            Console.WriteLine("**                                                   **");
            Console.WriteLine("*******************************************************");
            Console.WriteLine("");
            Console.WriteLine("1.) Patching files...\n");

            foreach (var dllFile in dllFiles)
            {
                // If a file cannot be opened for writing, the exception ends the run, and files
                // patched before it stay changed.
                using (Stream stream = new FileStream(dllFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    // Counts the bytes carried over from the previous chunk at the start of the
                    // buffer, so a match that crosses a chunk border is still found.
                    int realFillingDataCount = 0;
                    long oldPosition = 0;
                    int count = 0;
                    Byte[] buffer = new Byte[65536]; // 64KB

                    Boolean seqFound = false;

                    while ((count = stream.Read(buffer, realFillingDataCount, buffer.Length - realFillingDataCount)) > 0 && !seqFound)
                    {
                        // The bound keeps i + j inside the filled data. A match that starts in the
                        // last pattern.Length bytes is found on the next pass, after those bytes
                        // are carried over.
                        for (int i = 0; i < count + realFillingDataCount - pattern.Length; i++)
                        {
                            seqFound = true;
                            for (int j = 0; j < pattern.Length; j++)
                            {
                                if (pattern[j] != buffer[i + j])
                                { 
                                    seqFound = false;
                                    break;
                                }
                            }

                            if (seqFound)
                            {
                                // oldPosition is the file offset of buffer index
                                // realFillingDataCount. For example, with oldPosition 65536, 43
                                // carried bytes and i = 50, the match starts at offset 65543 and
                                // the write goes at 65586.
                                stream.Seek(oldPosition + i - realFillingDataCount + pattern.Length, SeekOrigin.Begin);

                                // A value of 7 gives "07" and 12 gives "12".
                                var numberValue = new[] { (byte)(0x30 + (value > 9 ? value / 10 : 0)), (byte)(0x30 + value % 10) };
                                var number = Encoding.ASCII.GetString(numberValue);
                                stream.Write(numberValue, 0, numberValue.Length);

                                Console.WriteLine(" - PATCHED: {0} with {1} value.", dllFile.Substring(dllFile.LastIndexOf(Path.DirectorySeparatorChar) + 1), number);
                                
                                // Files without a match do not advance the counter.
                                value++;

                                break;
                            }
                        }

                        oldPosition = stream.Position;

                        // Copies the buffer's last pattern.Length bytes to its front, ready for
                        // the next read.
                        realFillingDataCount = pattern.Length;
                        for (int i = 0; i < realFillingDataCount; i++)
                        {
                            buffer[i] = buffer[buffer.Length - realFillingDataCount + i];
                        }
                    }
                }
            }

            Console.WriteLine("\n2.) Done.");
            Console.WriteLine("\n3.) Press Enter to close...");
            // Keeps the console window open until a key is pressed.
            Console.ReadKey();
        }
    }
}
