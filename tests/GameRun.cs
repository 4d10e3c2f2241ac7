using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

    // The start on that data folder, its standard input and output redirected.
    public static ProcessStartInfo Start(string dataDir, string args = "") =>
        new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\" " + args + "--data \"" + dataDir + "\"")
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = dataDir };

    public static string Launch(string dataDir, string script, string extraArgs = "")
    {
        var psi = Start(dataDir, "--seed 1 " + extraArgs + " ");
        psi.RedirectStandardError = true;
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
    public static int Count(string text, string what) => text.Split(what).Length - 1;
    // the whole number printed right after the first mark
    public static int Number(string output, string mark)
    {
        string t = After(output, mark);
        int n = 0;
        while (n < t.Length && char.IsDigit(t[n])) n++;
        return int.Parse(t.Substring(0, n));
    }
    // the texts show lines gave that object, in order
    public static string[] Texts(string output, string name) =>
        Regex.Matches(output, "^ *" + Regex.Escape(name) + " text=\"([^\"]*)\"", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    // the x of that physics body in each show line, in order
    public static float[] Xs(string output, string name) =>
        Regex.Matches(output, "^ *" + Regex.Escape(name) + " at \\(([-0-9.]+), ", RegexOptions.Multiline)
            .Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();

    // ---- device scripts ----

    // from the title of a player past level 0: the city
    public const string ToCity = "wait 7\nclick Panel\nwait 2\n";
    // from the title of a later launch: the city's level list, the mission dialog, the fight
    public static string Fight(int level) => "wait 7\nclick Panel\nwait 4\nclick mCellItem(Clone)[" + level + "]\nwait 2\nclick btn_missionfight\nwait 12\n";
    public static string Repeat(string lines, int n) => string.Concat(Enumerable.Repeat(lines, n));
    // the level's first three monsters strike n times, as their art's "attacking1" event would (after each, those lines);
    // those within reach hurt the hero
    public static string Strikes(int n, string after = "") =>
        Repeat(string.Concat(Enumerable.Range(0, 3).Select(i => "event monster_animation_1[" + i + "] attacking1 atkBox\n" + after)), n);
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
    // the city's guides, whose mask lets only the guided taps through: after level 0, change the weapon; after level 1, upgrade it
    public const string WeaponGuide = "click btn_cityequip_1\nwait 2\nclick equip_btn_2\nclick ListView/Content/mCellItem(Clone)[0]\nclick btn_on_1\nclick btn_gold_1\nwait 2\n";
    public const string UpgradeGuide = "click btn_cityupgrade_1\nwait 2\nclick mObjectItem(Clone)[0]\nclick bnt_bagupgrade_1\nwait 1\nclick btn_gold_1\nwait 2\n";
    // level 1 won on a later launch: east to the depot, its cutscene tapped away
    public static readonly string Win1 = Fight(1) + East + "wait 7.5\nrelease img_battlebg_1\nclick CinemaView(Clone)\nwait 8\n";
}

// The progress of the first sessions, each made once (each launch starting from the one before's save): level 0 won on
// the first launch (the success screen shown, its box kept, Next, the city's weapon guide), then level 1 (Back to the
// city, its upgrade guide).
public static class Progress
{
    public static readonly Lazy<(string Dir, string Output)> Won0 = new Lazy<(string, string)>(() => {
        string dir = GameRun.NewDataDir();
        return (dir, GameRun.Launch(dir, GameRun.Win0 + "show\nshow UI_MissionSuccess(Clone)\nshow UI_equipbox 1(Clone)\nclick btn_sell2\nwait 1\n"
            + "show UI_equipbox 1(Clone)\nclick btn_keep\nwait 2\nshow btn_next\ntap SettlementSuccess.keyNext\nwait 2\n" + GameRun.WeaponGuide));
    });
    public static readonly Lazy<(string Dir, string Output)> Won1 = new Lazy<(string, string)>(() => {
        string dir = GameRun.Copy(Won0.Value.Dir);
        return (dir, GameRun.Launch(dir, GameRun.Win1 + "show UI_MissionSuccess(Clone)\ntap SettlementSuccess.keyBack\nwait 2\n" + GameRun.UpgradeGuide));
    });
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

    // Seed() with the levels up to `opened` open and these guns in the slots (Arm); change() adjusts it before it is saved.
    public static string Armed(int opened, Action change, params int[] guns) => Seed(() =>
    {
        PlayerData.OpenedLevel = opened;
        Arm(guns);
        change?.Invoke();
    });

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
