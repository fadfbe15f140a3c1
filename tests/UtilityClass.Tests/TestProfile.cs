/*
 * Builds, on first use, one fresh temp folder per test run and sends the profile's config lookups
 * there, then lets a test sign in by saving the service URL and setting ConfigurationHandler's
 * static user name and password. Home is created lazily under a lock. SignIn reads Home first, so
 * the environment variable is set before ConfigurationHandler writes the config file.
 */
using System;
using System.IO;
using UtilityClass;

namespace UtilityClass.Tests
{
    // Points the user profile at a fresh folder for this test run: the settings file, credential
    // vault, drafts and logs all live under the parent of ApplicationData.
    static class TestProfile
    {
        static readonly object gate = new object();
        static string home;

        public static string Home
        {
            get
            {
                lock (gate)
                {
                    // Only the first caller creates the folder; later calls, from any thread, get
                    // the same path.
                    if (home == null)
                    {
                        home = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N"));
                        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
                        string configFolder = Path.Combine(home, "Local", "SylaRo", "ConfigFiles", "SylaRo Plugin Navisworks");
                        Directory.CreateDirectory(configFolder);
                        // The config folder is created first because WriteAllBytes does not create
                        // missing directories.
                        File.WriteAllBytes(Path.Combine(configFolder, "FenriZo.dll"), new byte[0]);
                    }
                    return home;
                }
            }
        }

        public static void SignIn(string serviceUrl, string user, string password)
        {
            string unused = Home;
            ConfigurationHandler.UpdateConfigFile(ConfigurationHandler.WEBSERVICE_URL, serviceUrl, true);
            ConfigurationHandler.userName = user;
            ConfigurationHandler.password = password;
        }
    }
}
