using System;
using System.Diagnostics;
using System.IO;

// Runs the start as its own process, as a player would launch it: the game keeps its state in
// static fields, so each launch gets a fresh process. The device script goes in on standard input.
public static class GameRun
{
    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Launch(string dataDir, string script, string extraArgs = "")
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" --data \"" + dataDir + "\" " + extraArgs)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = dataDir,
        };
        using (var p = Process.Start(psi))
        {
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(script);
            p.StandardInput.Close();
            if (!p.WaitForExit(180000))
            {
                p.Kill(true);
                throw new TimeoutException("the game did not end:\n" + output.Result);
            }
            return output.Result + err.Result;
        }
    }
}

// Reads a launch's progress file back with the game's own loader (GameLoder.initData reads the
// tables, then PlayerData.loadDataFromFile), into this process's static game state.
public static class Profile
{
    public static bool Load(string dataDir)
    {
        UnityEngine.Engine.Init(dataDir, AppContext.BaseDirectory, false);
        // the loader adds to these, as in a fresh process they start empty
        lormeRel.PlayerData.mStarNum.Clear();
        lormeRel.PlayerData.mLevelScore.Clear();
        lormeRel.PlayerData.mListWeapon.Clear();
        lormeRel.PlayerData.mListEquip.Clear();
        lormeRel.PlayerData.mListRole.Clear();
        lormeRel.GameLoder.initData();
        return File.Exists(Path.Combine(dataDir, "pdata.assets"));
    }
}
