// Stand-in for the CredentialManagement package (a wrapper over the Windows Credential Manager),
// with only the members the add-in calls. Entries are kept in a file of the user's profile,
// one line per target, so a credential saved by one run is loaded by the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CredentialManagement
{
    public enum PersistanceType
    {
        LocalComputer = 2
    }

    public class Credential
    {
        private static readonly object fileLock = new object();

        private static string StorePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CredentialManagement", "credentials.txt"); }
        }

        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public PersistanceType PersistanceType { get; set; }

        private static string Encode(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        private static string Decode(string value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }

        // Target -> the stored line's fields: target, user name, password, each Base64.
        private static Dictionary<string, string[]> ReadAll()
        {
            if (!File.Exists(StorePath))
                return new Dictionary<string, string[]>();
            return File.ReadAllLines(StorePath).Select(line => line.Split('\t')).Where(f => f.Length == 3)
                .ToDictionary(f => Decode(f[0]), f => f);
        }

        /// <summary>Stores the user name and password under Target, replacing an earlier entry.</summary>
        public bool Save()
        {
            if (string.IsNullOrEmpty(Target))
                return false;
            lock (fileLock)
            {
                var entries = ReadAll();
                entries[Target] = new[] { Encode(Target), Encode(Username), Encode(Password) };
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
                File.WriteAllLines(StorePath, entries.Values.Select(f => string.Join("\t", f)));
            }
            return true;
        }

        /// <summary>Reads the entry of Target; false when there is none.</summary>
        public bool Load()
        {
            string[] fields;
            lock (fileLock)
            {
                if (string.IsNullOrEmpty(Target) || !ReadAll().TryGetValue(Target, out fields))
                    return false;
            }
            Username = Decode(fields[1]);
            Password = Decode(fields[2]);
            return true;
        }
    }
}
