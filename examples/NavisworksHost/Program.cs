using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Navisworks.Api.Plugins;
using Navisworks = Autodesk.Navisworks.Api.Application;

namespace NavisworksHost
{
    // Does the host's part and no more: opens a model in the stand-in document, loads the add-in
    // from its folder, and runs one of its commands inside a WinForms message loop.
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: NavisworksHost <command id> [model file]");
                return 2;
            }
            // The add-in's WPF windows run on the host's WPF application, as inside Navisworks.
            new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
            if (args.Length == 2)
                Navisworks.ActiveDocument.OpenFile(args[1]);
            Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenriZo.dll"));
            PluginRecord record = Navisworks.Plugins.FindPlugin("FenriZo.SylaRo");
            record.LoadPlugin();
            var plugin = (CommandHandlerPlugin)record.LoadedPlugin;

            var hostWindow = new Form { Text = "Navisworks host: " + args[0], Width = 400, Height = 120 };
            hostWindow.Shown += (sender, e) => plugin.ExecuteCommand(args[0]);
            System.Windows.Forms.Application.Run(hostWindow);
            return 0;
        }
    }
}
