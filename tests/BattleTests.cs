using System;
using System.Linq;
using lormeRel;
using UnityEngine;
using Xunit;
using static GameRun;

// Battle (J24-J29, J35): the loading screen, the hero and the HUD, ammo, grenades, potion, pause, death.
public class BattleTests
{
    // From the title of a player past the first tutorial: the city, level 0's briefing, Fight, the loading screen.
    const string ToBattle = GameRun.ToCity + "click Content/mCellItem(Clone)[0]\nwait 1\nclick btn_missionfight\nwait 4\n";
    const string Fire = "press 480 270 img_battlebg_2\ndrag 0 -50 img_battlebg_2\n";
    const string Walk = "press 480 270 img_battlebg_1\ndrag 50 0 img_battlebg_1\nwait 1\nrelease img_battlebg_1\n";

    // A player past the first tutorials (levels 0-2 open, no reward due today, the equip tutorial taught) with
    // these guns in the three slots; change() adjusts the profile before it is saved.
    static string Veteran(Action change, params int[] guns) => Profile.Armed(2, change, guns);

    static int Hp(string s) => int.Parse(s);

    [Fact]
    public void J24_LoadingShowsATipAndProgressBuildsTheLevelsMapAndOpensTheFightAfterTheIntroCinema()
    {
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, "wait 7\nclick Panel\nwait 1\nclick mSkip\nframes 2\nshow\nwait 2\nshow Canvas\nwait 7\n"
            + Repeat("frames 1\nshow Canvas/mTxt\n", 30) + "wait 1\nshow level_0(Clone)\nshow role\n");

        int loading = output.IndexOf("scene LoadingScene");
        Assert.True(loading > 0, output);
        string tip = Texts(output, "mTipText")[0];
        Assert.StartsWith("Tip: ", tip);
        Assert.Equal("90%", Texts(output, "mTxt")[0]);
        // the first run: the intro cinema plays on the loading screen before the fight
        Assert.Contains("  beginCinema_lv0(Clone)", output);
        string[] progress = Texts(output, "mTxt");
        Assert.Equal("100%", progress.Last());
        int game = output.IndexOf("[scene] GameScene");
        Assert.True(game > output.IndexOf("mTxt text=\"100%\""), output);
        // the level's map, kept across the switch, and the hero on it
        string fight = output.Substring(game);
        Assert.Contains("level_0(Clone)", fight);
        Assert.Single(Xs(fight, "role"));
    }

    [Fact]
    public void J25_TheHeroMovesAimsFiresReloadsAndSwitchesGunsWithTheHudShowingIt()
    {
        string dir = Veteran(null, 4, 9, 10);
        string output = GameRun.Launch(dir, ToBattle + "show Canvas\nshow role\n" + Walk + "show role\n"
            + Fire + "wait 0.5\nrelease img_battlebg_2\nshow Canvas/mBulletNumObject\n"        // the rifle, the last slot
            + "tap BattleUi.keyEquipBullet\nframes 1\nshow Canvas/mBulletNumObject\nwait 2.1\nshow Canvas/mBulletNumObject\n"
            + "tap BattleUi.BtnChangeGunRight\nshow Canvas/mCurGunIocn\n" + Fire + "frames 2\nrelease img_battlebg_2\nshow Canvas/mBulletNumObject\n"
            + "tap BattleUi.BtnChangeGunRight\nshow Canvas/mCurGunIocn\n" + Fire + "frames 2\nrelease img_battlebg_2\nshow Canvas/mBulletNumObject\n"
            + "show RocketBulet(Clone)\nwait 2.6\nshow Canvas/mBulletNumObject\nshow\n" + Repeat("tap BattleUi.BtnChangeGunRight\n", 3) + "show\n");

        Assert.Contains("mHpTextObj text=\"1900\"", output);
        Assert.Contains("mCurGunIocn sprite=gun_10", output);
        Assert.Contains("mBulletPriceObject text=\"100For $350\"", output);
        Assert.Contains("mTextBomb1Obj text=\"3\"", output);
        Assert.Contains("mHptxt text=\"x3\"", output);
        float[] x = Xs(output, "role");
        Assert.True(x[1] > x[0] + 1, output);   // a second of the move stick to the right
        string[] ammo = Texts(output, "mBulletNumObject");
        Assert.Equal("30/150", ammo[0]);
        Assert.Equal("27/150", ammo[1]);        // half a second at 6 rounds a second
        Assert.Equal("0/177", ammo[2]);         // the reload button puts the magazine back
        Assert.Equal("30/147", ammo[3]);        // and the reload time later one magazine is in
        Assert.Contains("mCurGunIocn sprite=gun_4", output);
        Assert.Equal("5/30", ammo[4]);          // one shotgun shot: one round, a spread of pellets
        Assert.Contains("mCurGunIocn sprite=gun_9", output);
        Assert.Equal("0/5", ammo[5]);
        Assert.Contains("RocketBulet(Clone)", output);   // flying or bursting
        Assert.Equal("1/4", ammo[6]);           // the empty launcher reloaded by itself
        // a round of the three guns leaves no more bullets in the scene than before it
        string[] scene = output.Split("> show\n");
        Assert.Equal(Count(scene[1], "sd_bullet(Clone)"), Count(scene[2], "sd_bullet(Clone)"));
    }

    [Fact]
    public void J26_BuyingAmmoTakesCashAndWhenShortOpensTheCurrencyPopupWhileTheFightWaits()
    {
        string dir = Veteran(() => PlayerData.Gold = 470, 10);
        string first = GameRun.Launch(dir, ToBattle + "tap BattleUi.buyBullet\nshow Canvas/mGoldTextObj\nshow Canvas/mBulletNumObject\n"
            + "tap BattleUi.buyBullet\nshow Canvas/mGoldTextObj\nback\n");
        string output = GameRun.Launch(dir, ToBattle + "tap BattleUi.buyBullet\nwait 1\nshow Canvas/mGoldTextObj\nshow UI_shop1(Clone)\nshow role\n" + Walk + "show role\n"
            + "click btnExit\nwait 1\n" + Walk + "show role\nback\n");

        Assert.Equal(new[] { "470", "120" }, Texts(first, "mGoldTextObj"));   // the tutorial's first purchase is free
        Assert.Equal("30/250", Texts(first, "mBulletNumObject")[0]);
        Assert.Equal("120", Texts(output, "mGoldTextObj")[0]);   // the next launch: no tutorial, short of cash
        Assert.Contains("UI_shop1(Clone)", output);
        float[] x = Xs(output, "role");
        Assert.Equal(x[0], x[1]);          // the fight waits behind the popup
        Assert.True(x[2] > x[1] + 1, output);
        Assert.True(Profile.Load(dir));
        Assert.Equal(120, PlayerData.Gold);
        Assert.Equal(200, PlayerData.getAchiveValues(16));
    }

    [Fact]
    public void J27_GrenadesBurstOnTheBlastEventAndWhenNoneAreLeftTheBuyDialogSellsThree()
    {
        string dir = Veteran(() => { PlayerData.Bomb2 = 0; PlayerData.Diamond = 15; }, 10);
        string output = GameRun.Launch(dir, ToBattle + "press 480 270 img_battlebg_1\ndrag 50 0 img_battlebg_1\nwait 0.5\nrelease img_battlebg_1\nwait 1\n"
            + "tap BattleUi.ThrowBomb\nwait 1\nshow bomb1(Clone)\nevent bomb1(Clone) attacking\nwait 2\nshow Canvas/mTextBomb1Obj\nshow Canvas/mCivilianMsg\n"
            + "tap BattleUi.ThrowBomb2\nwait 1\nshow ui_BuyDialog(Clone)\nclick btn_sell2\nwait 0.5\nshow Canvas/mTextBomb2Obj\nshow Canvas/mTxtDiamond\n"
            + "click btn_equipboxback_1\nwait 1\nback\n");

        Assert.Contains("bomb1(Clone)", output);
        Assert.Equal("2", Texts(output, "mTextBomb1Obj")[0]);
        Assert.NotEqual("Kill:0/3", Texts(output, "mCivilianMsg")[0]);   // the blast killed
        Assert.Contains("txt_equipgun_1 text=\"Cryo Grenade X3\"", output);
        Assert.Equal("3", Texts(output, "mTextBomb2Obj")[0]);
        Assert.Equal("5", Texts(output, "mTxtDiamond")[0]);
        Assert.True(Profile.Load(dir));
        Assert.Equal(2, PlayerData.Bomb1);
        Assert.Equal(3, PlayerData.Bomb2);
        Assert.Equal(5, PlayerData.Diamond);
        Assert.True(PlayerData.getAchiveValues(7) > 0);   // grenade kills
    }

    [Fact]
    public void J28_ThePotionHealsFortyPercentAndWhenNoneAreLeftOpensTheBuyDialog()
    {
        string dir = Veteran(() => PlayerData.HpNum = 1, 10);
        string output = GameRun.Launch(dir, ToBattle + "wait 8\n" + Strikes(10) + "frames 1\nshow Canvas/mHpTextObj\n"
            + "tap BattleUi.keyAddhp\nframes 1\nshow Canvas/mHpTextObj\nshow Canvas/mHptxt\ntap BattleUi.keyAddhp\nwait 1\nshow ui_BuyDialog(Clone)\nback\n");

        string[] hp = Texts(output, "mHpTextObj");
        Assert.True(Hp(hp[0]) < 1900, output);
        Assert.Equal(Math.Min(1900, Hp(hp[0]) + 760), Hp(hp[1]));   // 40% of 1900, up to the full bar
        Assert.Equal("x0", Texts(output, "mHptxt")[0]);
        Assert.Contains("txt_equipgun_1 text=\"Get 3 Remedy:Recovery 40% HP\"", output);
        Assert.True(Profile.Load(dir));
        Assert.Equal(0, PlayerData.HpNum);
    }

    [Fact]
    public void J29_PauseShowsTheTargetFreezesSwitchesChangesTheControlModeResumesAndQuitsAsFailed()
    {
        string dir = Veteran(null, 10);
        string output = GameRun.Launch(dir, ToBattle + "tap BattleUi.keyPause\nwait 2\nshow UI_paused(Clone)\nshow role\n" + Walk + "show role\n"
            + "tap PauseView.keyMusic btn_paused_music\ntap PauseView.keySound btn_paused_sfx\ntap PauseView.keyBlood btn_paused_gore\n"
            + "tap PauseView.setCustomContral contral_flag2\nwait 0.5\nshow UI_ContralDialog(Clone)\nclick btnok\nwait 0.5\nshow UI_paused(Clone)\n"
            + "show Canvas/img_battlebg_2\ntap PauseView.keyResume\n" + Walk + "show role\ntap BattleUi.keyPause\nwait 1\ntap PauseView.keyQuit\nwait 2\nshow\n");

        Assert.Contains("txt_target_1 text=\"Clear the street of zombies.\"", output);
        float[] x = Xs(output, "role");
        Assert.Equal(x[0], x[1]);            // frozen while paused
        Assert.True(x[2] > x[1] + 1, output);
        Assert.Contains("btn_paused_music sprite=paused_unmusic", output);
        Assert.Contains("btn_paused_sfx sprite=paused_unsfx", output);
        Assert.Contains("btn_paused_gore sprite=paused_ungore", output);
        Assert.Contains("This mode is suit skillful player", output);
        Assert.Contains("img_battlebg_2 sprite=battle_bg_1", output);   // the manual shoot stick
        Assert.Contains("[android] onMissionFaild First Contact user quit", output);
        Assert.Contains("  UI_city(Clone)", output.Substring(output.IndexOf("[scene] UIScene", output.IndexOf("keyQuit"))));
    }

    [Fact]
    public void J35_DeathOffersARevivalByVideoOnceAndGivingUpFailsTheMission()
    {
        string dir = Veteran(null, 10);
        string output = GameRun.Launch(dir, ToBattle + "wait 8\n" + Strikes(100) + "wait 1\nshow Canvas/mHpTextObj\nshow UI_relifeDialog(Clone)\n"
            + "click btn_video\nwait 1\nshow Canvas/mHpTextObj\n" + Strikes(5) + "frames 1\nshow Canvas/mHpTextObj\n"
            + "wait 5\n" + Strikes(100) + "wait 1\nshow UI_relifeDialog(Clone)\nclick btn_giveup\nwait 4\nshow\n");

        string[] hp = Texts(output, "mHpTextObj");
        Assert.Equal(new[] { "0", "1900", "1900" }, hp);   // revived, then five seconds unhurt
        Assert.Contains("[ads] show rewardedVideo: Finished", output);
        string second = output.Substring(output.LastIndexOf("show UI_relifeDialog(Clone)"));
        Assert.Contains("btn_giveup", second);
        Assert.DoesNotContain("btn_video", second.Substring(0, second.IndexOf("click btn_giveup")));
        Assert.Contains("[android] onMissionFaild First Contact killed by monster", output);
        Assert.Contains("UI_MissionFaild(Clone)", second);
    }

    // Rule: a hit is reduced by the square root of the hero's defence in percent (playerContral.excuteDamage).
    [Fact]
    public void Rule_ArmourCutsEachHitBySquareRootOfDefencePercent()
    {
        string bare = Veteran(null, 10);
        string armoured = Veteran(() => {
            playerEquip vest = PlayerData.addEquip(1);
            vest.mIsUsed = true;
            vest.mUsedRoleId = 0;
            PlayerData.mListRole[0].mCurUsedVest = vest.mId;
        }, 10);
        string script = ToBattle + "wait 8\nshow Canvas/mHpTextObj\n" + Strikes(4, "show Canvas/mHpTextObj\n");
        float perHit(string dir)
        {   // the whole loss over the strikes that landed
            int[] hp = Texts(GameRun.Launch(dir, script), "mHpTextObj").Select(Hp).ToArray();
            int landed = Enumerable.Range(1, hp.Length - 1).Count(i => hp[i] < hp[i - 1]);
            Assert.True(landed > 0);
            return (float)(hp[0] - hp.Last()) / landed;
        }
        float lost = perHit(bare), lostArmoured = perHit(armoured);

        Assert.True(Profile.Load(armoured));
        float def = PlayerData.mListRole[0].getDef();
        Assert.True(Profile.Load(bare));
        float def0 = PlayerData.mListRole[0].getDef();
        Assert.True(def > def0);
        float expected = lost / (1 - Mathf.Sqrt(def0) / 100) * (1 - Mathf.Sqrt(def) / 100);
        Assert.InRange(lostArmoured, expected - 0.5f, expected + 0.5f);   // the HUD shows whole points
    }

    // Rule: a reload moves at most one magazine; with less in reserve it takes all of it.
    [Fact]
    public void Rule_AReloadWithLessThanAMagazineLeftTakesTheWholeReserve()
    {
        string dir = Veteran(() => {
            playerWeapon rifle = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[0].mCurUsedWeapon[0]);
            rifle.BulletNum = 12;
            rifle.BulletNumInCharger = 1;
        }, 10);
        string output = GameRun.Launch(dir, ToBattle + "show Canvas/mBulletNumObject\n" + Fire + "frames 2\nrelease img_battlebg_2\nwait 2.1\nshow Canvas/mBulletNumObject\n");

        Assert.Equal(new[] { "1/12", "12/0" }, Texts(output, "mBulletNumObject"));
    }
}
