using System;
using System.IO;
using lormeRel;
using Xunit;

// The battle's world (issue 11): monsters, pickups, world objects, level scripting and the objective, played from the
// start with the device. Level 0 comes on the first launch; later levels are opened by winning the ones before
// (the profiles below, each made once by its own launches).
public class WorldTests
{
    // first launch: the title, the intro, level 0 and its opening cutscene (three taps)
    const string Level0 = "wait 7\nclick Panel\nwait 3\nclick mSkip\nwait 12\n" + Taps;
    const string Taps = "click CinemaView(Clone)\nwait 3\nclick CinemaView(Clone)\nwait 3\nclick CinemaView(Clone)\nwait 1\n";
    // a few steps east, to the gun and shoot-stick tutorial (its cutscene, three taps)
    const string ToTheGun = "press 480 270 img_battlebg_1\ndrag 60 0 img_battlebg_1\nwait 0.5\nrelease img_battlebg_1\nwait 1\n" + Taps;
    const string Fire = "press 480 270 img_battlebg_2\nwait 10\nrelease img_battlebg_2\n";
    const string WinLevel0 = Level0 + ToTheGun + Fire + "wait 5\nshow\nclick btn_keep\nwait 1\n";
    // from the title of a later launch: the city's level list, the mission dialog, the fight
    static string Fight(int level) => "wait 7\nclick Panel\nwait 4\nclick mCellItem(Clone)[" + level + "]\nwait 2\nclick btn_missionfight\nwait 12\n";
    const string East = "press 480 270 img_battlebg_1\ndrag 60 0 img_battlebg_1\n";

    static string won0Output;
    static readonly Lazy<string> Won0 = new Lazy<string>(() => {
        string dir = GameRun.NewDataDir();
        won0Output = GameRun.Launch(dir, WinLevel0);
        return dir;
    });
    static readonly Lazy<string> Won1 = new Lazy<string>(() => {
        string dir = Copy(Won0.Value);
        GameRun.Launch(dir, Fight(1) + East + "wait 7.5\nrelease img_battlebg_1\nclick CinemaView(Clone)\nwait 8\n");
        return dir;
    });

    static string Copy(string from)
    {
        string dir = GameRun.NewDataDir();
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        return dir;
    }

    static string After(string output, string mark) => output.Substring(output.IndexOf(mark) + mark.Length);

    [Fact]
    public void J30_MonstersComeFromTheTriggerChaseHitTheHeroAndDieForAchievements()
    {
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, Level0 + "show level_0(Clone)\nwait 2\n"
            + "event monster_animation_1[0] attacking1 atkBox\nevent monster_animation_1[1] attacking1 atkBox\nevent monster_animation_1[2] attacking1 atkBox\n"
            + "show mHpTextObj\n" + ToTheGun + Fire + "show level_0(Clone)\nshow mCivilianMsg\nwait 5\n");

        // the start's trigger zone woke the first wave: three from the level's scn file, beside the hero
        string wave = After(output, "> show level_0(Clone)");
        Assert.Equal(3, wave.Substring(0, wave.IndexOf("> wait")).Split("monster_animation_1 at").Length - 1);
        // those in reach hit the hero, 40 each (their level 0 and the role's level 0 add nothing)
        string hp = After(output, "mHpTextObj text=\"");
        int left = int.Parse(hp.Substring(0, hp.IndexOf('"')));
        Assert.True(left < 1900 && (1900 - left) % 40 == 0, "HP " + left);
        // the pistol killed three: the objective counted them
        Assert.Contains("mCivilianMsg text=\"Kill:3/3\"", output);
        Assert.Contains("[scene] Settlement", output);
        Assert.True(Profile.Load(dir));
        Assert.True(PlayerData.getAchiveValues(14) >= 3);  // common zombies (more came while the win played)
        Assert.Equal(PlayerData.getAchiveValues(14), PlayerData.getAchiveValues(0));   // all with a handgun
        Assert.Equal(2, PlayerData.getAchiveValues(18));   // the kinds met: _1
    }

    [Fact]
    public void J31_CashOnTheStreetAndTheTrialGunOfLevel2()
    {
        Assert.True(Profile.Load(Won0.Value));
        int gold = PlayerData.Gold;
        string output = GameRun.Launch(Copy(Won0.Value), Fight(1) + "show mGetPropTxt\nshow mGoldTextObj\n");
        // the bundle at the start
        Assert.Contains("mGetPropTxt text=\"Cash+100\"", output);
        Assert.Contains("mGoldTextObj text=\"" + (gold + 100) + "\"", output);

        // level 2 (the newest open): the AK47 lying at the start is picked up as a trial gun, and the offer opens
        output = GameRun.Launch(Copy(Won1.Value), Fight(2) + "show mCurGunIocn\nclick btnwp\nwait 1\nshow TrialDialog(Clone)\nclick btn_use\nwait 1\nshow mBulletNumObject\n");
        Assert.Contains("mCurGunIocn sprite=gun_10", output);
        Assert.Contains("txt_name text=\"AK47\"", output);
        Assert.Contains("mBulletNumObject text=\"30/1170\"", output);   // the free trial's rounds
    }

    [Fact]
    public void J32_TheSurvivorTheFindTheRotatingShotsAndTheGateOfLevel1()
    {
        string output = GameRun.Launch(Copy(Won0.Value), Fight(1).Replace("wait 12", "wait 2.5")
            + "show level_1(Clone)\nwait 9.5\n" + East + "wait 1.4\nshow level_1(Clone)\nrelease img_battlebg_1\nwait 3\nshow level_1(Clone)\n");
        string[] shows = output.Split("> show level_1(Clone)");
        // the survivor met at the start runs to the shelter (and is gone there later)
        Assert.Contains("npc_animation_1 at", shows[1]);
        Assert.DoesNotContain("npc_animation_1", shows[2]);
        // walking east: the find is picked up; the item fires its rotating shots, which hit the zombies behind
        Assert.Contains("  collection\n", shows[1]);
        Assert.DoesNotContain("  collection\n", shows[2]);
        Assert.Contains("  bufferItem\n", shows[1]);
        Assert.DoesNotContain("bufferItem", shows[3]);
        Assert.Contains("hit_eft(Clone)", shows[3]);
        // the gate opened as the hero came near: its dark cover faded away
        Assert.Contains("gate at (-2, 0)\n    objetBlackLayer", shows[2]);
        Assert.Contains("gate at (-2, 0)\n  barricade", shows[3]);
    }

    [Fact]
    public void J33_AMessageALookAtTheDepotAShortcutAndTheCutsceneOfLevel1()
    {
        string output = GameRun.Launch(Copy(Won0.Value), Fight(1) + East + "wait 1.3\nshow mTxtMsg\nwait 0.5\nclick mCurGunIocn\nwait 3\n"
            + "wait 3\nrelease img_battlebg_1\nshow role\nshow CinemaView(Clone)\nclick CinemaView(Clone)\nwait 6\n");
        Assert.Contains("mTxtMsg text=\"The depot is past the gate.\"", output);
        // the camera's look at the depot holds input off
        Assert.Contains("refused", After(output, "> click mCurGunIocn").Split('\n')[1]);
        // the shortcut put the hero beside the depot (map-local 16.5), the objective's cutscene followed
        Assert.Contains("role at (6.5", output);
        Assert.Contains("content text=\"Target down. Good work.\"", output);
        // a tap ended it, and the level was won
        Assert.Contains("[android] onMissionSuccess Supply Run", output);
    }

    [Fact]
    public void J34_Level0IsWonByItsKillsLevel1IsLostWhenItsTimeRunsOut()
    {
        string dir = Won0.Value;
        Assert.Contains("[android] onMissionSuccess First Contact", won0Output ?? "");
        Assert.Contains("  UI_MissionSuccess(Clone)", won0Output ?? "");
        Assert.True(Profile.Load(dir));
        Assert.Equal(1, PlayerData.OpenedLevel);

        string output = GameRun.Launch(Copy(dir), Fight(1) + "show mCivilianMsg\nwait 295\nshow\n");
        Assert.Contains("mCivilianMsg text=\"04:5", output);   // the level's 5 minutes running out
        Assert.Contains("[android] onMissionFaild Supply Run time over", output);
        Assert.Contains("  UI_MissionFaild(Clone)", After(output, "> wait 295"));
    }

    static int Count(string text, string what) => text.Split(what).Length - 1;
    static int Number(string output, string from)
    {
        string t = After(output, from);
        int n = 0;
        while (n < t.Length && char.IsDigit(t[n])) n++;
        return int.Parse(t.Substring(0, n));
    }

    [Fact]
    public void TriggerZones_AWaveComesOnlyInsideTheZoneAndRepeatsAfterItsDelay()
    {
        // level 0: the start's zone (2, 6) +-3 gave three; the next zone is (10, 6) +-2 x, +-5 y: twice two, 6 s apart
        string output = GameRun.Launch(GameRun.NewDataDir(), Level0 + "wait 3\nshow level_0(Clone)\n"
            + ToTheGun + "wait 2\nshow level_0(Clone)\nwait 6\nshow level_0(Clone)\nwait 6\nshow level_0(Clone)\n");
        string[] shows = output.Split("> show level_0(Clone)");
        Assert.Equal(3, Count(shows[1], "monster_animation_1 at"));   // the hero at map-local 7.4: outside
        Assert.Equal(5, Count(shows[2], "monster_animation_1 at"));   // one step in (local 8.1)
        Assert.Equal(7, Count(shows[3], "monster_animation_1 at"));
        Assert.Equal(7, Count(shows[4], "monster_animation_1 at"));   // its two waves spent
    }

    [Fact]
    public void DropChances_SumToAHundredSoEveryKillLeavesOneThing()
    {
        // a kill leaves ammo, cash, a grenade, a cryo grenade or a potion: on the ground, or picked up by the hero
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, Level0 + ToTheGun + Fire + "show level_0(Clone)\nshow Canvas\nwait 5\n");
        string ground = After(output, "> show level_0(Clone)").Split("> show Canvas")[0];
        int kills = Number(output, "mCivilianMsg text=\"Kill:");
        int left = Count(ground, "prop_")
            + (Number(output, "mGoldTextObj text=\"") - 1000) / 50
            + Number(output, "mTextBomb1Obj text=\"") - 3 + Number(output, "mTextBomb2Obj text=\"") - 3
            + Number(output, "mBulletNumObject text=\"" + Number(output, "mBulletNumObject text=\"") + "/") / 200;
        Assert.True(Profile.Load(dir));
        left += PlayerData.getAchiveValues(19);   // potions taken
        Assert.True(kills == 3 && left >= kills, kills + " kills, " + left + " left");
    }

    [Fact]
    public void DoorStates_ABarricadeStandsAtTwentyHpAndFallsAtZero()
    {
        // level 1: the first zombie comes against the barricade (300 HP) and hits it, 40 a blow
        string hits = "";
        for (int i = 0; i < 7; i++) hits += "event monster_animation_1[0] attacking1 atkBox\n";
        string output = GameRun.Launch(Copy(Won0.Value), Fight(1).Replace("wait 12", "wait 4") + hits + "wait 1.5\nshow barricade\n"
            + "event monster_animation_1[0] attacking1 atkBox\nwait 1.5\nshow level_1(Clone)\n");
        Assert.Contains("barricade at (-3, 2.4)\n  objetBlackLayer", output);   // 20 HP left: still standing
        Assert.DoesNotContain("objetBlackLayer", After(output, "> show level_1(Clone)").Split("gate at")[0]);
    }
}
