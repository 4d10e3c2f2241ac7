/*
 * Drives the game's city screen with device scripts and checks three things: what it prints, the
 * PlayerPrefs file and the saved profile. Every test first seeds a data folder through Player,
 * which builds on Profile.Seed. Most then launch the game as a separate process through City. A
 * few use InProcess instead, because they must set stub fields or change game state between two
 * scripts. Assertions match the printed show and refused lines, Prefs reads playerprefs.txt, and
 * Profile.Load pulls the save into this process's static PlayerData before its fields are checked.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using lormeRel;
using UnityEngine;
using Xunit;

public class CityTests
{
    // ---- helpers ----

    // The title opens the city once level 0 is won (PlayerData.mIsTeachGame0), and the city's guides mask all
    // but their own taps until level 2 is open and the weapon and upgrade are taught. Such a player, with
    // today's daily reward due (and with it the day's counts: the server's date made it so); plus what the test changes.
    static string Player(Action more = null) => Profile.Seed(() =>
    {
        // Seed has already set OpenedLevel to 1 before this callback runs, so this value wins; a
        // test's own `more` runs after it and can raise it again, as J16 does with 4.
        PlayerData.OpenedLevel = 2;
        PlayerData.mCanGetDailyReward = true;
        // Each of the three Facebook rewards starts at "True", the state J12 expects before a
        // claim; a paid claim leaves it "False", and a repeat then pays nothing.
        foreach (string reward in new[] { "fbshre", "fbinvite", "fbWeb" }) PlayerPrefs.SetString(reward, "True");
        // Runs last, so anything the test sets here overrides the defaults above before Seed saves
        // the profile.
        more?.Invoke();
    });

    /// <summary>
    /// A separate process per launch, with ToCity put in front so the script starts once the city
    /// is on screen.
    /// </summary>
    static string City(string dir, string script) => GameRun.Launch(dir, GameRun.ToCity + script);

    // Opening the 7-day panel claims the day's reward: until then each launch starts a new day's counts.
    const string ClaimTheDay = "click btnDaily\nwait 3\nclick btn_registerback\nwait 1\n";

    /// <summary>
    /// Tests look in this file for tab-separated entries such as "i\tAdsNum\t5".
    /// </summary>
    static string Prefs(string dir) => File.ReadAllText(Path.Combine(dir, "playerprefs.txt"));

    // What only the test's own calls can set (billing's paid answer, the engine's random seed) needs
    // the start in this process: in an assembly context of its own, so its static game state is fresh.
    static string InProcess(string dir, string script, Action<Assembly> before, Action<Assembly> then = null, string more = "")
    {
        // A new context per call loads its own copies of Stubs, Start and Game, so static state
        // left by an earlier run or by Profile.Load in this process is not shared.
        var context = new Fresh();
        Assembly stubs = context.LoadFromAssemblyName(new AssemblyName("Stubs"));
        Assembly start = context.LoadFromAssemblyName(new AssemblyName("Start"));
        // Runs after the stubs are loaded but before Launch, so a field set here (AnswerPaid, the
        // Random seed) is already in place when the game starts.
        before(stubs);
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Everything the game writes to the console between here and the finally block becomes the
        // returned text that the assertions search.
        Console.SetOut(output);
        try
        {
            start.GetType("Start.Program").GetMethod("Launch").Invoke(null, new object[] { dir, false });
            // The first script, ToCity plus the test's lines, is fed to Device.Run from a string
            // reader.
            start.GetType("Start.Device").GetMethod("Run").Invoke(null, new object[] { new StringReader(GameRun.ToCity + script) });
            // Loading "Game" through the same context returns the copy the running game uses, so a
            // property set here changes the live game and not the test's own PlayerData.
            then?.Invoke(context.LoadFromAssemblyName(new AssemblyName("Game")));
            // The second script runs after `then`; with the default "" it is an empty reader.
            start.GetType("Start.Device").GetMethod("Run").Invoke(null, new object[] { new StringReader(more) });
            stubs.GetType("UnityEngine.Engine").GetMethod("Shutdown").Invoke(null, null);
        }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    class Fresh : AssemblyLoadContext
    {
        /// <summary>
        /// Only these three names are loaded from the base directory into this context; returning
        /// null for any other name leaves it to the default context.
        /// </summary>
        protected override Assembly Load(AssemblyName name) => name.Name == "Stubs" || name.Name == "Game" || name.Name == "Start"
            ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    // ---- jobs ----

    [Fact]
    public void J6_LevelMapOpensTheBriefingAndFightLoadsTheLevel_ALockedLevelRefuses()
    {
        // Cell 3 is a locked level, so the mission dialog never opens; cell 1 opens its briefing,
        // which is then closed before the map is dragged.
        string output = City(Player(), "show ListView\nclick mCellItem(Clone)[3]\nwait 1\nshow UI_mission(Clone)\n"
            + "click mCellItem(Clone)[1]\nwait 1\nshow UI_mission(Clone)\nclick btn_missionback\nwait 1\n"
            // the map dragged to its end (the last cell built) and back, then its first cell tapped where it shows
            + "press 480 270 ListView\n" + GameRun.Repeat("drag -300 0 ListView\n", 8) + "release ListView\nshow ListView\n"
            + "press 480 270 ListView\n" + GameRun.Repeat("drag 300 0 ListView\n", 8) + "release ListView\n"
            + "press 140 270 ListView\nrelease ListView\nwait 1\nshow img_missionbg_1/txt_mission_1\nclick btn_missionfight\nwait 1\nshow\n");

        Assert.Contains("txt_city_1 text=\"Hospital\"", output);
        Assert.Contains("      img_citylucked_1", output);
        Assert.Contains("refused: no active object UI_mission(Clone)", output);   // level 3 is locked
        Assert.Contains("txt_mission_1 text=\"Fight through to the supply depot.\"", output);
        Assert.Contains("txt_mission_2 text=\"Finish with at least 50% HP\"", output);
        Assert.Contains("mCellItem(Clone) sprite=city_mission_9", output);   // the map's last cell
        Assert.Contains("txt_mission_1 text=\"Clear the street of zombies.\"", output);   // First Contact after the drags
        // Tapping fight on the first cell's briefing switches to the loading scene.
        Assert.Contains("[scene] LoadingScene", output);
        Assert.Contains("scene LoadingScene\n  Main Camera\n  Canvas\n    mTxt", output);
    }

    [Fact]
    public void J7_ASideMissionAppearsInItsSlot_FightingItClearsTheSlot()
    {
        // Both side-mission timers start at 2, so after "wait 2" a bounty shows in slots 5 and 6.
        string dir = Player(() => PlayerData.mTaskLevelTime0 = PlayerData.mTaskLevelTime1 = 2);
        string output = City(dir, "wait 2\nshow img_citybg_5\nshow img_citybg_6\nclick img_citybg_5\nwait 1\n"
            + "show img_missionbg_1/txt_mission_1\nclick btn_missionfight\nwait 1\nback\n");

        Assert.Contains("img_citybg_5 button\n  txt_city_11 text=\"Expires In\"\n  txt_comingsoon text=\"Bounty: Cash Run\"", output);
        Assert.Contains("txt_comingsoon text=\"Bounty: Gem Hunt\"", output);
        Assert.Contains("txt_mission_1 text=\"A short mission that pays well in cash.\"", output);
        Assert.Contains("[scene] LoadingScene", output);
        // Reads the save the launch wrote into this process's statics, so the checks below see the
        // saved values.
        Profile.Load(dir);
        // Fighting the slot-0 bounty clears its id to -1 and restarts its timer above 850, while
        // slot 1 keeps level 11.
        Assert.Equal(-1, PlayerData.mTaskLevelId0);
        Assert.True(PlayerData.mTaskLevelTime0 > 850, "slot 0 waits again: " + PlayerData.mTaskLevelTime0);
        Assert.Equal(11, PlayerData.mTaskLevelId1);
    }

    [Fact]
    public void J8_ARewardedVideoGivesTwoGems()
    {
        string dir = Player();
        string output = City(dir, "click btn_ads\nwait 1\nshow\nback\n");

        Assert.Contains("[ads] show rewardedVideo: Finished", output);
        Assert.Contains("txt_strength_1 (1) text=\"2\"", output);
        Assert.Contains("toastText text=\" Gold X 2 \"", output);
        Assert.Contains("UI_watchad(Clone)", output);
        Assert.Contains("txtNum text=\"x 2\"", output);
        // One video of the day's six leaves 5; the six-video rule test below brings it to 0.
        Assert.Contains("i\tAdsNum\t5", Prefs(dir));
        Profile.Load(dir);
        Assert.Equal(2, PlayerData.Diamond);
    }

    [Fact]
    public void J9_CurrencyPopupShowsShortageAndSendsRealMoneyPacksToBilling()
    {
        string dir = Player(() => PlayerData.Diamond = 10);
        // The PauchesComplete tap comes before any purchase and is refused, because only billing's
        // own answer may grant a pack.
        string output = City(dir, "tap MianCamera.PauchesComplete 7,1\nclick img_gold_3\nwait 1\nclick img_shopbg1/btn_shop1\nclick img_shopbg1/btn_shop1\n"
            + "click img_shopbg2/btn_shop2\nwait 1\nshow UI_shop1(Clone)\nclick btnExit\nwait 1\nshow UI_shop1(Clone)\nshow txt_strength_3\nback\n");

        Assert.Contains("toastText text=\"Get cash X 10000\"", output);   // 10 gems for 10000 cash
        Assert.Contains("toastText text=\"need more gold\"", output);      // and again, with none left
        Assert.Contains("[android] Pauches 4 gem_01 Gems x100 4.99 100", output);
        Assert.Contains("refused: no active object UI_shop1(Clone)", output);
        Assert.Contains("refused: MianCamera is no button's target", output);   // no paid answer but billing's
        Assert.Contains("txt_strength_3 text=\"12000\"", output);   // with the day's 1000
        Profile.Load(dir);   // billing answered unpaid
        // The 10 gems were spent on cash and the 100-gem pack never arrived, because the billing
        // stub answers unpaid unless AnswerPaid is set.
        Assert.Equal(0, PlayerData.Diamond);
        Assert.Equal(12000, PlayerData.Gold);
    }

    [Fact]
    public void J10_ShopScreenOffersTheGiftPackSellsAndGoesBack()
    {
        string output = City(Player(), "click btn_cityshop\nwait 2\nshow UI_shopgift1(Clone)\nclick img_shopclose1\nwait 1\n"
            + "click Scroll View/Content/btn_shopbg_1\nclick img_shopbg_2/img_shopbg1/btn_shop1\nwait 1\nshow UI_shop2(Clone)\n"
            + "click btn_gold_1\nwait 2\nshow\n");

        Assert.Contains("[android] onEvent ShowGiftDilog:9 shopid,1", output);   // weapon 6 not owned
        Assert.Contains("UI_shopgift1(Clone)\n  EventSystem\n  Canvas\n    img_shopgift1", output);
        Assert.Contains("[android] Pauches 8 package_01 Starter Pack 9.99 0", output);
        Assert.Contains("toastText text=\"need more gold\"", output);
        // Only the last UIScene dump is checked, the one printed by the final show after going
        // back from the shop.
        int back = output.LastIndexOf("scene UIScene");
        Assert.Contains("UI_city(Clone)", output.Substring(back));
        Assert.DoesNotContain("UI_shop2", output.Substring(back));
    }

    [Fact]
    public void J11_GiftPackPopupGoesToBillingAndCloses()
    {
        string dir = Player();
        string output = City(dir, "click package\nwait 1\nshow UI_shopgift(Clone)\nclick btn_shopgift_1\nwait 1\n"
            + "click img_shopclose1\nwait 1\nshow UI_shopgift(Clone)\nshow package\nback\n");

        Assert.Contains("[android] onEvent ShowGiftDilog:8 shopid,1", output);
        Assert.Contains("btn_shopgift_1 button", output);
        Assert.Contains("[android] Pauches 8 package_01 Starter Pack 9.99 0", output);
        Assert.Contains("refused: no active object UI_shopgift(Clone)", output);
        Assert.Contains("\npackage button", output);   // unpaid: the pack is still offered
        Profile.Load(dir);
        // With billing unpaid, weapon 10 is still not owned after the pack popup closes.
        Assert.False(PlayerData.isGetWeapon(10));
    }

    [Fact]
    public void J12_ContactDialogSharesInvitesAndOpensTheFanPage_EachRewardOnce()
    {
        string dir = Player();
        string output = City(dir, "click btn_fb\nwait 1\ntap FaceBookDialog.share\nwait 1\nshow UI_contact(Clone)\ntap FaceBookDialog.invite\nwait 1\n"
            + "tap FaceBookDialog.toFacebookWeb\nwait 1\nshow UI_contact(Clone)\ntap FaceBookDialog.share\nwait 1\ntap FaceBookDialog.toFacebookWeb\nwait 1\n"
            + "tap FaceBookDialog.exit\nwait 1\nshow txt_strength_1 (1)\n");

        Assert.Contains("[facebook] share link", output);
        Assert.Contains("[facebook] invite", output);
        Assert.Contains("[android] toWeb: open https://www.facebook.com/", output);
        Assert.Contains("text=\"Reward 5 gold for the first time each day\"", output);
        Assert.Contains("text=\"Reward 2 gold for the first time each day\"", output);
        Assert.Contains("txt_strength_1 (1) text=\"12\"", output);   // 5 + 5 + 2, the repeats pay nothing
        string prefs = Prefs(dir);
        // Each claimed reward's pref ends "False"; the second share and fan-page taps found them
        // so and paid nothing.
        Assert.Contains("s\tfbshre\tFalse", prefs);
        Assert.Contains("s\tfbinvite\tFalse", prefs);
        Assert.Contains("s\tfbWeb\tFalse", prefs);
        Profile.Load(dir);
        Assert.Equal(12, PlayerData.Diamond);
    }

    [Fact]
    public void J13_RedeemCodeDialogOpensAndClosesHandingTheCitysCallbackOn()
    {
        // the cash changes while the dialog is open; the city shows it once the closing calls mRewardCallBack
        string output = InProcess(Player(), "click btn_acode\nwait 1\nshow UI_activeCodeView(Clone)\n", stubs => { },
            game => game.GetType("lormeRel.PlayerData").GetProperty("Gold").SetValue(null, 1500),
            "show txt_strength_3\nclick btn_close\nwait 1\nshow UI_activeCodeView(Clone)\nshow txt_strength_3\n");

        Assert.Contains("UI_activeCodeView(Clone)\n  EventSystem\n  Canvas\n    img_codebg\n      btn_close button", output);
        Assert.Contains("refused: no active object UI_activeCodeView(Clone)", output);
        // Texts returns the shown values in order: "1000" while the dialog is open, since setting
        // Gold does not refresh the city, then "1500" once closing calls the city's callback.
        Assert.Equal(new[] { "1000", "1500" }, GameRun.Texts(output, "txt_strength_3"));
    }

    [Fact]
    public void J14_CharacterInfoShowsTheHerosStatsAndCloses()
    {
        string output = City(Player(), "click img_role_1\nwait 1\nshow UI_info(Clone)\nclick btn_info_1\nwait 1\nshow UI_info(Clone)\n");

        Assert.Contains("txt_lv_1 text=\"LV. 1\"", output);
        Assert.Contains("txt_replace22 text=\"1900\"", output);   // HP
        Assert.Contains("txt_number22 text=\"0\"", output);      // defence
        Assert.Contains("txt_speed22 text=\"3\"", output);
        Assert.Contains("txt_hit22 text=\"30\"", output);         // damage
        // The hero's second health bar is shown with no sprite and an empty fill.
        Assert.Contains("role_blood_2 sprite=null fill=0", output);
        Assert.Contains("refused: no active object UI_info(Clone)", output);
    }

    [Fact]
    public void J15_SettingsSwitchSoundMusicAndGore()
    {
        string output = City(Player(), "click btn_instll_1\nwait 1\nshow Canvas/btn_paused_sfx\nclick btn_paused_sfx\nclick btn_paused_music\n"
            + "click btn_paused_gore\nshow UI_instal(Clone)\nclick btn_instal_1\nwait 1\nshow UI_instal(Clone)\n");

        // The first show gives the sound button's "on" sprite; one click switches it to
        // paused_unsfx, and music and gore switch the same way.
        Assert.Contains("btn_paused_sfx sprite=paused_sfx button", output);
        Assert.Contains("btn_paused_sfx sprite=paused_unsfx button", output);
        Assert.Contains("btn_paused_music sprite=paused_unmusic button", output);
        Assert.Contains("btn_paused_gore sprite=paused_ungore button", output);
        Assert.Contains("refused: no active object UI_instal(Clone)", output);
    }

    [Fact]
    public void J16_LimitedM134OfferCountsDownAndOpensItsTrialDialog()
    {
        // MianCamera offers the M134 to a level-4 player on 30% of launches: the launch is picked
        // by the engine's random seed.
        string dir = Player(() => PlayerData.OpenedLevel = 4), output = "";
        // Each attempt is a fresh context with a new seed; the loop stops at the first seed whose
        // launch shows btnwp, up to 40 seeds.
        for (int seed = 0; seed < 40 && !output.Contains("btnwp button"); seed++)
            output = InProcess(dir, "show btnwp\nclick btnwp\nwait 1\nshow TrialDialog(Clone)\nclick btn_buy\nwait 1\nclick btn_close\nwait 1\n"
                + "show TrialDialog(Clone)\n", stubs => stubs.GetType("UnityEngine.Random").GetMethod("InitState").Invoke(null, new object[] { seed }));

        // The countdown text must be between 09:50 and 09:59.
        Assert.Matches("btnwp button\n  times text=\"09:5\\d\"", output);
        Assert.Contains("txt_name text=\"M134\"", output);
        Assert.Contains("txt_price text=\"$12.99\"", output);
        // The trial dialog opened from the city offers no "use" button, only buy.
        Assert.DoesNotContain("btn_use", output);   // no trial in the city
        Assert.Contains("[android] Pauches 12 weapon_25 M134 12.99 0", output);
        Assert.Contains("refused: no active object TrialDialog(Clone)", output);
    }

    [Fact]
    public void J17_AchievementsListClaimGooglePlayAndBack()
    {
        // "Veteran": 10 levels cleared; "Bestiary": one kind of monster of three met (its bit 10)
        string dir = Player(() => { PlayerData.setAvhiveValue(10, 10); PlayerData.setAvhiveValue(18, 1024); });
        string output = City(dir, "show btnachive\nclick btnachive\nwait 2\nshow mCellItem(Clone)[3]/cell_item_1\n"
            + "click mCellItem(Clone)[3]/cell_item_1\nwait 1\nshow\nclick mCellItem(Clone)[3]/cell_item_1\nwait 1\n"
            + "press 480 270 ListView\ndrag 0 300 ListView\nrelease ListView\nwait 1\nshow ListView\nclick mCellItem(Clone)[4]/cell_item_0\nwait 1\n"   // "Bestiary"
            + "click btnGameplay\nwait 1\nclick UI_Achivement(Clone)/Canvas/img_gold_1/btn_gold_1\nwait 2\nshow btnachive\n");

        // The Image child under btnachive marks a reward waiting to be claimed.
        Assert.Contains("btnachive button\n  Image\n", output);   // a reward waits
        Assert.Contains("name text=\"Veteran\"", output);
        Assert.Contains("txt_progress text=\"10/10\"", output);
        Assert.Contains("txt_progress text=\"1/3\"", output);
        Assert.Contains("txtNum text=\"x 20\"", output);
        Assert.Contains("txt_strength_1 (1) text=\"20\"", output);
        Assert.Contains("[social] achievement achievement_10 100% unlocked", output);
        Assert.Contains("[social] achievement achievement_18 33.3", output);   // one kind of three
        Assert.Contains("[social] achievements UI", output);
        // The last show prints btnachive without its Image child, so no reward waits once Veteran
        // is claimed; "\r" is removed first so the match holds on either line ending.
        Assert.EndsWith("> show btnachive\nbtnachive button\n", output.Replace("\r", ""));
        Profile.Load(dir);
        Assert.Equal(20, PlayerData.Diamond);   // claimed once, and "Bestiary" not yet
        // A negative value marks Veteran as claimed, while Bestiary keeps its raw bit value 1024,
        // unclaimed.
        Assert.True(PlayerData.getAchiveValues(10) < 0);
        Assert.Equal(1024, PlayerData.getAchiveValues(18));
    }

    // ---- rules ----

    [Fact]
    public void ARealMoneyPackIsGrantedOnlyWhenBillingAnswersPaid()
    {
        string dir = Player();
        // Setting AnswerPaid on the stub before launch makes billing report the 100-gem pack as
        // paid.
        string output = InProcess(dir, "click img_gold_3\nwait 1\nclick img_shopbg2/btn_shop2\nwait 1\nclick btnExit\nwait 1\nshow txt_strength_1 (1)\n",
            stubs => stubs.GetType("UnityEngine.AndroidPlugin").GetField("AnswerPaid").SetValue(null, true));

        Assert.Contains("[android] Pauches 4 gem_01 Gems x100 4.99 100", output);
        Assert.Contains("[toast] gold X 100", output);
        Assert.Contains("txt_strength_1 (1) text=\"100\"", output);
        // The gems survive a reload, so the paid answer was saved and not just shown.
        Profile.Load(dir);   // PauchesComplete saved it
        Assert.Equal(100, PlayerData.Diamond);
    }

    [Fact]
    public void SixVideosADay_TheAdButtonIsGoneUntilTheNextDay()
    {
        string dir = Player();
        string ads = "click btn_ads\nwait 1\n";
        // Claiming the day first starts today's counts, so the six videos count against the daily
        // limit and the launch's next day does not reset them.
        string output = City(dir, ClaimTheDay + ads + ads + ads + ads + ads + ads + "show btn_ads\nback\n");

        Assert.Contains("refused: no active object btn_ads", output);
        // Six videos use up the day's count, which ends at 0.
        Assert.Contains("i\tAdsNum\t0", Prefs(dir));
        // A second launch on the same folder on the same day still hides the button.
        string again = City(dir, "show btn_ads\n");   // the same day
        Assert.Contains("refused: no active object btn_ads", again);
        Profile.Load(dir);
        // Six videos at 2 gems each give 12.
        Assert.Equal(12, PlayerData.Diamond);
    }
}
