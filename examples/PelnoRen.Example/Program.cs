/*
 * Chooses one of four reader calls by the first argument and its count and prints the string
 * answer; any other command or count prints the usage and exits with 2.
 */
using System;

namespace PelnoRen.Example
{
    // Calls the invoice reader as a caller of the library does and prints what it answers.
    static class Program
    {
        static int Main(string[] args)
        {
            var reader = new PelnoRen.Program();
            // With no arguments the command is empty, matches no branch and so falls to the usage.
            string command = args.Length > 0 ? args[0] : "";
            if (command == "file" && args.Length == 2)
                Console.WriteLine(reader.GetFPDataInfo(args[1]));
            else if (command == "url" && args.Length == 3)
                Console.WriteLine(reader.GetUrlDataInfo(args[1], args[2]));
            else if (command == "enc" && args.Length == 2)
                Console.WriteLine(reader.OperateToolEncryptBase64(args[1]));
            else if (command == "dec" && args.Length == 2)
                Console.WriteLine(reader.OperateToolDecodeBase64(args[1]));
            else
            {
                Console.Error.WriteLine("usage: PelnoRen.Example file <path> | url <url> <param> | enc <text> | dec <base64>");
                return 2;
            }
            return 0;
        }
    }
}
