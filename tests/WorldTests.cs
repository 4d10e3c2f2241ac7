using System;
using System.IO;
using lormeRel;
using Xunit;
using static GameRun;

// The battle's world (issue 11): monsters, pickups, world objects, level scripting and the objective, played from the
// start with the device. Level 0 comes on the first launch; later levels are opened by winning the ones before
// (the profiles below, each made once by its own launches).
public class WorldTests
{
    // the scripts (Level0, ToTheGun, Fire, East, Fight, Win0, Win1), Copy, After, Count and Number are GameRun's; the first
    // sessions' progress is Progress's
    static string Won0 => Progress.Won0.Value.Dir;
    static string Won1 => Progress.Won1.Value.Dir;

    // A player past the tutorials with the levels up to `opened` open and these guns in the slots, written by the game's own
    // saver; such a list scrolled to its newest shows the levels in its recycled cells, so a fight names its cell.
    static string Opened(int opened, params int[] guns) => Profile.Armed(opened, null, guns);
    static string Cell(int cell) => ToCity + "click Content/mCellItem(Clone)[" + cell + "]\nwait 2\nclick btn_missionfight\nwait 4\n";
    const string Walk = East + "wait ";

    [Fact]
    public void J30_MonstersComeFromTheTriggerChaseHitTheHeroAndDieForAchievementsEachKillLeavingOneThing()
    {
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, Level0 + "show level_0(Clone)\nwait 2\n"
            + Strikes(1) + "show mHpTextObj\n" + ToTheGun + "show level_0(Clone)\n" + Fire + "show level_0(Clone)\nshow Canvas\nwait 5\n");

        // the start's trigger zone woke the first wave: three from the level's scn file, beside the hero
        string wave = After(output, "> show level_0(Clone)");
        Assert.Equal(3, Count(wave.Substring(0, wave.IndexOf("> wait")), "monster_animation_1 at"));
        // those in reach hit the hero, 40 each (their level 0 and the role's level 0 add nothing)
        int left = Number(output, "mHpTextObj text=\"");
        Assert.True(left < 1900 && (1900 - left) % 40 == 0, "HP " + left);
        // having struck, they follow the hero as he walks east: the two beside him step after him
        float[] xs = Xs(output, "monster_animation_1");
        Assert.True(xs[3] > xs[0] && xs[4] > xs[1], string.Join(" ", xs));
        // the pistol killed three: the objective counted them
        Assert.Contains("mCivilianMsg text=\"Kill:3/3\"", output);
        Assert.Contains("[scene] Settlement", output);
        // the drop chances sum to a hundred: a kill leaves ammo, cash, a grenade, a cryo grenade or a potion, on the ground
        // or picked up by the hero
        string ground = output.Split("> show level_0(Clone)")[3].Split("> show Canvas")[0];
        int kills = Number(output, "mCivilianMsg text=\"Kill:");
        int dropped = Count(ground, "prop_")
            + (Number(output, "mGoldTextObj text=\"") - 1000) / 50
            + Number(output, "mTextBomb1Obj text=\"") - 3 + Number(output, "mTextBomb2Obj text=\"") - 3
            + Number(output, "mBulletNumObject text=\"" + Number(output, "mBulletNumObject text=\"") + "/") / 200;
        Assert.True(Profile.Load(dir));
        dropped += PlayerData.getAchiveValues(19);   // potions taken
        Assert.True(kills == 3 && dropped >= kills, kills + " kills, " + dropped + " left");
        Assert.True(PlayerData.getAchiveValues(14) >= 3);  // common zombies (more came while the win played)
        Assert.Equal(PlayerData.getAchiveValues(14), PlayerData.getAchiveValues(0));   // all with a handgun
        Assert.Equal(2, PlayerData.getAchiveValues(18));   // the kinds met: _1
    }

    [Fact]
    public void J31_CashOnTheStreetAndTheTrialGunOfLevel2()
    {
        Assert.True(Profile.Load(Won0));
        int gold = PlayerData.Gold;
        string output = GameRun.Launch(Copy(Won0), Fight(1) + "show mGetPropTxt\nshow mGoldTextObj\n");
        // the bundle at the start
        Assert.Contains("mGetPropTxt text=\"Cash+100\"", output);
        Assert.Contains("mGoldTextObj text=\"" + (gold + 100) + "\"", output);

        // level 2 (the newest open): the AK47 lying at the start is picked up as a trial gun, and the offer opens
        output = GameRun.Launch(Copy(Won1), Fight(2) + "show mCurGunIocn\nclick btnwp\nwait 1\nshow TrialDialog(Clone)\nclick btn_use\nwait 1\nshow mBulletNumObject\n");
        Assert.Contains("mCurGunIocn sprite=gun_10", output);
        Assert.Contains("txt_name text=\"AK47\"", output);
        Assert.Contains("mBulletNumObject text=\"30/1170\"", output);   // the free trial's rounds
    }

    [Fact]
    public void J32_TheSurvivorTheFindTheRotatingShotsAndTheGateOfLevel1()
    {
        string output = GameRun.Launch(Copy(Won0), Fight(1).Replace("wait 12", "wait 2.5")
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
        string output = GameRun.Launch(Copy(Won0), Fight(1) + East + "wait 1.3\nshow mTxtMsg\nwait 0.5\nclick mCurGunIocn\nwait 3\n"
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
        string dir = Won0, won0Output = Progress.Won0.Value.Output;
        Assert.Contains("[android] onMissionSuccess First Contact", won0Output);
        Assert.Contains("  UI_MissionSuccess(Clone)", won0Output);
        Assert.True(Profile.Load(dir));
        Assert.Equal(1, PlayerData.OpenedLevel);

        string output = GameRun.Launch(Copy(dir), Fight(1) + "show mCivilianMsg\nwait 295\nshow\n");
        Assert.Contains("mCivilianMsg text=\"04:5", output);   // the level's 5 minutes running out
        Assert.Contains("[android] onMissionFaild Supply Run time over", output);
        Assert.Contains("  UI_MissionFaild(Clone)", After(output, "> wait 295"));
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
    public void DoorStates_ABarricadeStandsAtTwentyHpAndFallsAtZero()
    {
        // level 1: the first zombie comes against the barricade (300 HP) and hits it, 40 a blow
        string hits = Repeat("event monster_animation_1[0] attacking1 atkBox\n", 7);
        string output = GameRun.Launch(Copy(Won0), Fight(1).Replace("wait 12", "wait 4") + hits + "wait 1.5\nshow barricade\n"
            + "event monster_animation_1[0] attacking1 atkBox\nwait 1.5\nshow level_1(Clone)\n");
        Assert.Contains("barricade at (-3, 2.4)\n  objetBlackLayer", output);   // 20 HP left: still standing
        Assert.DoesNotContain("objetBlackLayer", After(output, "> show level_1(Clone)").Split("gate at")[0]);
    }
    static float X(string output, string name) => Xs(output, name)[0];

    [Fact]
    public void Burning_TheFlameSetsAZombieAlightForFiveSecondsAndAShotBarrelBlastsTheZombiesNearIt()
    {
        // level 0 with the flamethrower: a short burst sets the zombies in reach burning (one "fire" on each), out 5 s later
        string output = GameRun.Launch(Opened(2, 11), Cell(0) + "wait 6\npress 480 270 img_battlebg_2\nframes 9\nrelease img_battlebg_2\n"
            + "show level_0(Clone)\nwait 5.5\nshow level_0(Clone)\n");
        string[] shows = output.Split("> show level_0(Clone)");
        Assert.Contains("    fire\n", shows[1]);
        Assert.DoesNotContain("fire\n    fire", shows[1]);
        Assert.DoesNotContain("    fire\n", shows[2]);

        // level 1, aimed by hand (the pause menu's custom control): the barrel at map-local (6, 7) goes up; its blast
        // (keyed "attacking") kills the zombies beside it, and its fire burns on
        output = GameRun.Launch(Opened(1), Cell(1) + "tap BattleUi.keyPause\nwait 0.5\ntap PauseView.setCustomContral contral_flag2\n"
            + "wait 0.5\nclick btnok\nwait 0.5\ntap PauseView.keyResume\npress 540 285 img_battlebg_2\nwait 1.5\nrelease img_battlebg_2\nshow level_1(Clone)\n"
            + "event barrel attacking\nframes 1\nshow level_1(Clone)\nwait 1\nshow barrel\n");
        shows = output.Split("> show level_1(Clone)");
        Assert.DoesNotContain("mFire", shows[1]);
        Assert.True(Count(shows[2], "    atkBox") < Count(shows[1], "    atkBox"), output);
        Assert.Contains("      explosive\n        mFire", output);
    }

    [Fact]
    public void Subway_TheFogLightsTheHeroTheTrainBringsAZombieAndTheMapsEdgeStopsHim()
    {
        string output = GameRun.Launch(Opened(4), Cell(4) + "show level_4(Clone)\n" + Walk + "1.2\nshow role\nwait 2.4\nshow role\n"
            + "wait 3\nshow level_4(Clone)\nwait 3\nshow role\n");
        string[] roles = output.Split("> show role"), level = output.Split("> show level_4(Clone)");
        Assert.Contains("light(Clone)", roles[1]);         // in the fog (map-local 3 to 9) he carries the ring light
        Assert.DoesNotContain("light(Clone)", roles[2]);   // past it, not
        Assert.Contains("platform\n  train", level[1]);    // the zombie rides out of sight
        Assert.Contains("platform\n  monster_animation_1 at", level[2]);   // the train ran past the platform and left it there
        // through the passage to map-local (18, 3), then east: the map's edge (local 20, less his radius 0.2) holds him
        float x = X(roles[3], "role");
        Assert.True(x > 9.6f && x <= 9.8f, roles[3]);
    }

    [Fact]
    public void LastStand_TheWormBitesAndCallsTheBossFiresAFanAndTheSpitterSpits()
    {
        string output = GameRun.Launch(Opened(9), Cell(4) + Walk + "2.7\nrelease img_battlebg_1\nwait 1\n"
            + "event worm_1 attacking1\nevent worm_1 call mouth\nshow mHpTextObj\nshow level_9(Clone)\nwait 2.5\nshow level_9(Clone)\n"
            + Walk + "7\nrelease img_battlebg_1\n" + Repeat("click CinemaView(Clone)\nwait 1\n", 4)
            + "event monster_animation_Boss_1 shoot muzzle\nframes 2\nshow level_9_1(Clone)\nwait 0.8\nshow mHpTextObj\n"
            + "event monster_animation_2 shoot mouth\nwait 0.5\nshow mHpTextObj\n");
        // the ambush at map-local 10: the worm's bite (150) and the zombie it calls; its three animations done, it is gone
        Assert.Contains("mHpTextObj text=\"1750\"", output);
        string[] worm = output.Split("> show level_9(Clone)");
        Assert.Contains("  monster_animation_1(Clone) at", worm[1]);
        Assert.DoesNotContain("worm_1", worm[2]);
        // the second map: the boss's fan of three flies; the middle one hits (his 80), then a spitter's shot
        Assert.Equal(3, Count(After(output, "> show level_9_1(Clone)"), "boss_shoot_1(Clone) at"));
        Assert.Contains("mHpTextObj text=\"1670\"", output);
        Assert.True(Number(After(output, "> event monster_animation_2"), "mHpTextObj text=\"") < 1670, output);
    }

    [Fact]
    public void Escort_TheVipFollowsTheSoldierFightsAndTheGasStationsTurretFires()
    {
        // level 7: found, the VIP follows to the exit; the soldier kills on the way (the hero never fires); the level is won
        string output = GameRun.Launch(Opened(7), Cell(2) + "show mTaskMsgTxt\n" + Walk + "3.3\nrelease img_battlebg_1\nshow mTaskMsgTxt\n"
            + "wait 3\n" + Walk + "3.5\nrelease img_battlebg_1\nwait 2\nshow level_7(Clone)\nwait 3\n");
        Assert.Contains("mTaskMsgTxt text=\"Find the VIP\"", output);
        Assert.Contains("mTaskMsgTxt text=\"Take him to the exit\"", output);
        string level = After(output, "> show level_7(Clone)");
        Assert.True(X(level, "npc_vip") > 8 && X(level, "soldier") > 8, level);
        Assert.Contains("prop_", level);
        Assert.Contains("[android] onMissionSuccess Escort", output);

        // level 5: the turret at map-local (14, 10) wakes within 4 units, turns to the hero and fires two tracers (60 each)
        output = GameRun.Launch(Opened(7), Cell(0) + "press 480 270 img_battlebg_1\ndrag 60 20 img_battlebg_1\nwait 4.6\n"
            + "release img_battlebg_1\nshow mHpTextObj\nwait 3\nshow mHpTextObj\n");
        Assert.Contains("mHpTextObj text=\"1900\"", output);
        int hp = Number(After(output, "> wait 3"), "mHpTextObj text=\"");
        Assert.True(hp < 1900 && (1900 - hp) % 60 == 0, output);
    }
}
