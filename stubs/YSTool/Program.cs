// Stand-in for YSTool.exe, the 7-Zip style unpacker that PelnoRen starts to open an .ofd file.
// It takes only the command PelnoRen gives: x -y "<archive>" -o"<folder>", and extracts the whole
// zip archive into the folder, overwriting what is there.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace YSTool
{
    static class Program
    {
        static int Main(string[] args)
        {
            string archive = args.Skip(1).FirstOrDefault(a => !a.StartsWith("-"));
            string folder = args.FirstOrDefault(a => a.StartsWith("-o"))?.Substring(2).Trim('"');
            if (args.FirstOrDefault() != "x" || archive == null || string.IsNullOrEmpty(folder))
            {
                Console.Error.WriteLine("usage: YSTool x -y \"<archive>\" -o\"<folder>\"");
                return 2;
            }
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(archive))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string target = Path.GetFullPath(Path.Combine(folder, entry.FullName));
                        if (entry.FullName.EndsWith("/"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
