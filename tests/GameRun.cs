using System;
using System.Diagnostics;
using System.IO;
using lormeRel;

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

    // A new data folder holding what another holds (the cloud saves too), for a launch to go on from.
    public static string Copy(string from)
    {
        string dir = NewDataDir();
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        return dir;
    }

    public static string Launch(string dataDir, string script, string extraArgs = "")
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" --seed 1 --data \"" + dataDir + "\" " + extraArgs)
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

    // what a launch printed after the first mark
    public static string After(string output, string mark) => output.Substring(output.IndexOf(mark) + mark.Length);

    // ---- device scripts ----

    // from the title of a player past level 0: the city
    public const string ToCity = "wait 7\nclick Panel\nwait 2\n";
    // from the title of a later launch: the city's level list, the mission dialog, the fight
    public static string Fight(int level) => "wait 7\nclick Panel\nwait 4\nclick mCellItem(Clone)[" + level + "]\nwait 2\nclick btn_missionfight\nwait 12\n";
    // three taps through a cutscene
    public const string Taps = "click CinemaView(Clone)\nwait 3\nclick CinemaView(Clone)\nwait 3\nclick CinemaView(Clone)\nwait 1\n";
    // first launch: the title, the intro, level 0 and its opening cutscene
    public const string Level0 = "wait 7\nclick Panel\nwait 3\nclick mSkip\nwait 12\n" + Taps;
    public const string East = "press 480 270 img_battlebg_1\ndrag 60 0 img_battlebg_1\n";
    // in level 0, a few steps east: the gun and shoot-stick tutorial (its cutscene)
    public const string ToTheGun = East + "wait 0.5\nrelease img_battlebg_1\nwait 1\n" + Taps;
    public const string Fire = "press 480 270 img_battlebg_2\nwait 10\nrelease img_battlebg_2\n";
    // level 0 won on the first launch: the pistol kills the three, the success screen
    public const string Win0 = Level0 + ToTheGun + Fire + "wait 5\n";
    // level 1 won on a later launch: east to the depot, its cutscene tapped away
    public static readonly string Win1 = Fight(1) + East + "wait 7.5\nrelease img_battlebg_1\nclick CinemaView(Clone)\nwait 8\n";
}

// Reads a launch's progress file back with the game's own loader (GameLoder.initData reads the
// tables, then PlayerData.loadDataFromFile), into this process's static game state.
public static class Profile
{
    public static bool Load(string dataDir)
    {
        UnityEngine.Engine.Init(dataDir, AppContext.BaseDirectory, false);
        // the loader adds to these, as in a fresh process they start empty
        PlayerData.mStarNum.Clear();
        PlayerData.mLevelScore.Clear();
        PlayerData.mListWeapon.Clear();
        PlayerData.mListEquip.Clear();
        PlayerData.mListRole.Clear();
        GameLoder.initData();
        return File.Exists(Path.Combine(dataDir, "pdata.assets"));
    }

    // A new data folder with a player past level 0 and the first tutorials (level 1 open, today's daily
    // reward taken), written by the game's own saver and PlayerPrefs: the first profile, with what its loader
    // leaves from an earlier load in this process set here; change() adjusts it before it is saved.
    public static string Seed(Action change = null)
    {
        string dir = GameRun.NewDataDir();
        Load(dir);
        PlayerData.mIsTeachGame0 = PlayerData.mIsTeachAddeuip = PlayerData.mIsTeachUpgrade = PlayerData.mIsTeachChangeGun = true;
        PlayerData.OpenedLevel = 1;
        DateTime now = DateTime.Now;   // as the server's date gives it, months from 0
        PlayerData.mLastYear = now.Year; PlayerData.mLastMonth = now.Month - 1; PlayerData.mLastDay = now.Day;
        PlayerData.mCanGetDailyReward = PlayerData.misGetFbLoginGift = false;
        PlayerData.mRewardDay = 0;
        change?.Invoke();
        PlayerData.savtoFile();
        UnityEngine.PlayerPrefs.Save();
        return dir;
    }

    // Puts these guns in the role's slots (the first profile's gun leaves), with the equip tutorial done.
    public static void Arm(params int[] guns)
    {
        PlayerRole role = PlayerData.mListRole[0];
        if (guns.Length > 0) PlayerData.getWeaponByGetIdx(role.mCurUsedWeapon[0]).mIsUsed = false;
        for (int i = 0; i < guns.Length; i++)
        {
            playerWeapon w = PlayerData.addWeapon(guns[i]);
            w.mIsUsed = true;
            w.mUsedRoleId = role.mRoleId;
            role.mCurUsedWeapon[i] = w.mId;
        }
        UnityEngine.PlayerPrefs.SetString("teachequip", "True");
    }
}
