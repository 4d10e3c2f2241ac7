// The program: starts the engine stand-in with the project's scenes and prefabs, the game server
// stand-in, and reads device commands from a script file or standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = "./userdata", script = null;
            bool editor = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--editor") editor = true;
                else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
                else script = args[i];
            }
            Launch(data, editor);
            Device.Run(script != null ? File.OpenText(script) : Console.In);
            Engine.Shutdown();
        }

        // Everything up to the first scene; tests call it too.
        public static void Launch(string dataDir, bool editor)
        {
            // the phone's culture: the game shows its numbers with '.' decimals
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string data = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(data);
            Engine.Init(data, AppContext.BaseDirectory.TrimEnd('/', '\\'), editor);
            Scenes.Register();
            Prefabs.Register();
            Config.mServerUrl = Server.GameServer.Start();
            Engine.Start(editor ? Scenes.Editor : Scenes.First);
        }
    }
}
