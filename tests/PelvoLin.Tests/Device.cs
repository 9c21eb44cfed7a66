/*
 * Drives the app through Example and Phone, starting it each time as if freshly loaded by writing
 * back every writable static field of the app's assembly to the value captured when Device was
 * first initialised. Start gives each run new temporary folders for the app's data and for a copy
 * of the bundled server-data files, unless sameData keeps the previous run's folders so a restart
 * sees what the last run saved. Tests then send text commands with Do, change server files with
 * ServerFile and read the home list out of the screen text with List.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PelvoLin;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvoLin.Tests
{
    // Runs the app as the example does, each start a new process: the app's statics as they are at load.
    static class Device
    {
        public static string DataFolder, ServerData;
        /// <summary>
        /// Constants and readonly fields are skipped because they can't be written back, and open
        /// generic types are skipped because their statics can't be read.
        /// </summary>
        static readonly Dictionary<FieldInfo, object> statics = typeof(HomeActivity).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

        public static string Start(string package = null, int sdk = 28, bool sameData = false)
        {
            foreach (var field in statics)
                field.Key.SetValue(null, field.Value);
            if (!sameData)
            {
                DataFolder = NewFolder();
                ServerData = NewFolder();
                // Every bundled file is copied with its relative path kept, so tests can edit or
                // delete server files without touching the build output.
                foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "server-data"), "*", SearchOption.AllDirectories))
                {
                    string copy = Path.Combine(ServerData, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "server-data"), file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
            Example.Start(DataFolder, ServerData, package, sdk);
            return Phone.Command("launch");
        }

        // Runs the commands and returns every screen they showed.
        public static string Do(params string[] commands)
        {
            var screens = new StringBuilder();
            foreach (string command in commands)
                screens.Append(Phone.Command(command));
            return screens.ToString();
        }

        /// <summary>
        /// A null text deletes the file, and the stub then answers 404 for it.
        /// </summary>
        public static void ServerFile(string name, string text)
        {
            if (text == null) File.Delete(Path.Combine(ServerData, name));
            else File.WriteAllText(Path.Combine(ServerData, name), text);
        }

        // The home list as it stands on the screen: "Ad" for a banner, the paper's first line for a button.
        public static string List(string screen)
        {
            string home = screen.Substring(screen.LastIndexOf("== HomeActivity"));
            // For a trimmed line `Button "Samachar \n{Bengali}"`, Substring(8) drops `Button "`
            // and splitting on the literal backslash-n gives "Samachar"; only lines before the
            // first "--" line count.
            return string.Join(", ", home.Split('\n').TakeWhile(l => !l.StartsWith("--")).Select(l => l.Trim())
                .Where(l => l.StartsWith("AdView") || l.StartsWith("Button"))
                .Select(l => l.StartsWith("AdView") ? "Ad" : l.Substring(8).Split(" \\n")[0]));
        }

        static string NewFolder()
        {
            // Each folder gets a GUID name, so no run sees another run's files.
            string folder = Path.Combine(Path.GetTempPath(), "pelvolin-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
