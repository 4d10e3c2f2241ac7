/*
 * Drives the game through scripted clicks, waits and shows via GameRun.Launch on profiles seeded
 * with Profile.Seed, then checks both the printed output and the saved profile. Player builds the
 * starting profile, ToArsenal is the shared route into the arsenal, and Owned and Levels look up
 * and edit the owned weapons. Owned and Levels read the static PlayerData, so they see the seeded
 * profile inside a Seed callback and see the saved profile only after Profile.Load has run. Each
 * job test walks a screen's flow, and each rule test pins down a single formula or limit.
 */
using System;
using System.IO;
using lormeRel;
using Xunit;
using static GameRun;

public class GearTests
{
    // ---- helpers ----

    // The title opens the city once level 0 is won (SettlementSuccess sets PlayerData.mIsTeachGame0,
    // and that win gives weapon 4). Such a player, levels 0-3 open, today's daily reward taken, the equip
    // and upgrade tutorials taught or not, plus what the test changes.
    static string Player(bool equipTaught = true, bool upgradeTaught = true, Action more = null) => Profile.Seed(() =>
    {
        PlayerData.mIsTeachAddeuip = equipTaught;
        PlayerData.mIsTeachUpgrade = upgradeTaught;
        PlayerData.OpenedLevel = 3;
        PlayerData.addWeapon(4);
        more?.Invoke();
    });

    /// <summary>
    /// After entering the arsenal, the script closes img_shopclose1, the gift offer that J19
    /// expects while weapon 10 is unowned; a later click would be refused if that popup stayed
    /// open.
    /// </summary>
    const string ToArsenal = ToCity + "click btn_cityskill_1\nwait 2\nclick img_shopclose1\n";

    static playerWeapon Owned(int weaponId)
    {
        // Matches on mWeaponId, the weapon's type, not on mId, the owned instance's id that
        // mCurUsedWeapon stores. It returns the first match, or null when none is owned, which
        // tests use to check a sale or a refused purchase.
        foreach (playerWeapon w in PlayerData.mListWeapon.Values) if (w.mWeaponId == weaponId) return w;
        return null;
    }

    static void Levels(int weaponId, int level)
    {
        // Sets all four upgrade tracks, indices 0 to 3, to the same level. The weapon must already
        // be owned, because a null from Owned would throw here.
        for (int i = 0; i < 4; i++) Owned(weaponId).setLevel(i, level);
    }

    // ---- jobs ----

    [Fact]
    public void J19_ArsenalBuysWithCashAndGems_ShortOpensTheCurrencyPopup_Back()
    {
        // Cash and gems are traced through the purchases: 7000 - 6000 = 1000 cash and 150 - 120 =
        // 30 gems. The third purchase is refused, so both totals stay there.
        string dir = Player(more: () => { PlayerData.Gold = 7000; PlayerData.Diamond = 150; });
        string output = GameRun.Launch(dir, ToArsenal + "click mCellItem(Clone)[3]/item1\nshow txt_equipmentdata\nclick bnt_bagbuy_1\nwait 1\n"
            + "click mCellItem(Clone)[1]/item1\nclick bnt_bagbuy_1\nwait 1\nshow img_arsenalbg_1/img_gold_1\n"
            + "click mCellItem(Clone)[2]/item1\nclick bnt_bagbuy_1\nwait 1\nshow UI_shop1(Clone)\nclick btnExit\nwait 1\n"
            + "click btn_gold_1\nwait 2\nshow UI_city(Clone)/Canvas/img_citybg_1\n");

        Assert.DoesNotContain("refused: no active object img_shopclose1", output);   // the gift offer while weapon 10 is not owned
        Assert.Contains("txt_bag_2 text=\"A heavy pistol that hits hard.\"", output);
        Assert.Contains("golfIcon sprite=battle_gold_1\n  txt_bar_1 text=\"6000\"", output);
        Assert.Contains("[android] onUse Cash 6000", output);
        Assert.Contains("[android] onPurchase FN P90 1 120", output);
        Assert.Contains("txt_strength_3 text=\"1000\"", output);
        Assert.Contains("txt_strength_1 (1) text=\"30\"", output);
        Assert.Contains("toastText text=\"need more cash\"", output);   // AK47: 12000
        Assert.Contains("img_citybg_1\n  img_gold_1", output);
        // Reloads the saved file so that the Owned and PlayerData checks below read what the game
        // wrote, not the seeded values.
        Profile.Load(dir);
        Assert.NotNull(Owned(12));
        Assert.NotNull(Owned(6));
        // The refused AK47 purchase leaves weapon 10 unowned.
        Assert.Null(Owned(10));
        Assert.Equal(1000, PlayerData.Gold);
        Assert.Equal(30, PlayerData.Diamond);
    }

    [Fact]
    public void J20_EquipPutsOnComparesSellsAndBuysGrenadesAndVideoGems()
    {
        // Cash is traced as 1000 + 100 from selling the Glock = 1100.
        string dir = Player(more: () => { PlayerData.Gold = 1000; PlayerData.Diamond = 100; });
        string output = GameRun.Launch(dir, ToArsenal + "click btn_buyBomb\nwait 2\n"   // the arsenal's way to equip
            + "click equip_btn_2\nclick ListView/Content/mCellItem(Clone)[0]\nshow txt_equipmentdata\nclick btn_on_1\n"
            + "click equip_btn_1\nclick btn_on_1\nwait 0.5\nclick ListView/Content/mCellItem(Clone)[0]\nclick btn_sell_1\nwait 1\n"
            + "show UI_equipbox 1(Clone)\nclick btn_sell2\nwait 1\nshow ListView\n"
            + "click equip_btn_4\nclick buyBomb\nwait 0.5\nshow ListView\nclick btn_ads\nwait 1\nshow img_equipbg_1/img_gold_1\nback\n");

        Assert.Contains("txt_hit22 text=\"25\"\n    txt_hit2 text=\"+25\"", output);   // Benelli against the empty slot
        Assert.Contains("txt_equipgun_1 text=\"Glock 17\"", output);
        Assert.Contains("txt_sell text=\"100\"", output);
        Assert.Contains("ListView\n  Content\n  mCellItem", output);   // no handgun left
        Assert.Contains("txt_bagbom_1 text=\"Grenade X6\"", output);
        Assert.Contains("txt_strength_3 text=\"1100\"", output);
        Assert.Contains("txt_strength_1 (1) text=\"92\"", output);   // 100 - 10 + 2
        Profile.Load(dir);   // the back key saved the video's gems
        Assert.Null(Owned(0));
        // mCurUsedWeapon holds owned-instance ids (mId), one per slot. The Benelli sits in slot 1,
        // and the sold Glock's slot 0 falls back to -1.
        Assert.Equal(Owned(4).mId, PlayerData.mListRole[0].mCurUsedWeapon[1]);
        Assert.Equal(-1, PlayerData.mListRole[0].mCurUsedWeapon[0]);
        Assert.Equal(1100, PlayerData.Gold);
        Assert.Equal(6, PlayerData.Bomb1);
        Assert.Equal(92, PlayerData.Diamond);
    }

    [Fact]
    public void J21_UpgradeWheelUpgradesWithCash_ShortOpensThePopup_GrenadesForGems_Back()
    {
        // 400 cash covers the first upgrade (220) and leaves 180, short of the next upgrade's 280.
        // The 20 gems pay 10 for grenades, leaving 10.
        string dir = Player(more: () => { PlayerData.Gold = 400; PlayerData.Diamond = 20; });
        string output = GameRun.Launch(dir, ToCity + "click btn_cityupgrade_1\nwait 2\nshow list_bg\nclick mObjectItem(Clone)[1]\n"
            + "show img_upgradebg_4\nclick bnt_bagupgrade_1\nwait 1\nshow txt_equipmentdata\nclick bnt_bagupgrade_1\nwait 1\nshow UI_shop1(Clone)/Canvas\n"
            + "click btnExit\nwait 1\nclick btn_upgradeitem_1\nclick btn_buyBomb\nwait 0.5\nshow list_bg\nclick btn_gold_1\nwait 2\nshow UI_city(Clone)/Canvas/img_role\n");

        Assert.Contains("txt_baggun_1 text=\"Glock 17\"\n    used", output);
        Assert.Contains("txt_equipgun_1 text=\"Benelli M3\"", output);
        Assert.Contains("[android] onUse Cash 220", output);
        Assert.Contains("txt_bar_1 text=\"280\"", output);
        // A fill of 0.1 is one upgrade level out of ten.
        Assert.Contains("pecent sprite=null fill=0.1", output);
        Assert.Contains("toastText text=\"need more cash\"", output);   // 180 left, 280 needed
        Assert.Contains("txt_baggun_1 text=\"Grenade X6\"", output);
        Assert.Contains("img_role\n  img_role_1 button", output);
        Profile.Load(dir);
        // getLevel(0) is the track the upgrade button raised once.
        Assert.Equal(1, Owned(4).getLevel(0));
        Assert.Equal(180, PlayerData.Gold);
        Assert.Equal(6, PlayerData.Bomb1);
        Assert.Equal(10, PlayerData.Diamond);
    }

    [Fact]
    public void J22_SkillTreeThroughUIManager_TabsInspectAndSpendAPoint()
    {
        // Two skill points are seeded; spending one leaves 1, which the checks below read back.
        string dir = Player(more: () => PlayerData.mListRole[0].SkillPoint = 2);
        // Opens the skill view by calling UIManager.setNextView and then loadView, instead of
        // clicking a city button. setNextView must come first so that loadView has a view to open.
        string output = GameRun.Launch(dir, ToCity + "tap UIManager.setNextView ui_view_skill\ntap UIManager.loadView\nwait 1\n"
            + "click btn_points\nshow img_skillbg_4\nclick btn_assault_1\nclick btn_skillicon_2\nshow img_skillbg_4\n"
            + "click btn_gold_1\nwait 1\nshow UI_city(Clone)/Canvas/img_role\nback\n");

        Assert.Contains("txt_points text=\"1\"\n  txt_skillbg_1 text=\"Raises your maximum HP.\"\n  txt_skillbg_1 (2) text=\"Cur:Max HP +10%\"\n  txt_skillbg_1 (1) text=\"Next:Max HP +15%\"", output);
        Assert.Contains("txt_skillbg_1 text=\"Heal yourself in battle.\"", output);
        Assert.Contains("img_role\n  img_role_1 button", output);
        Profile.Load(dir);   // the back key saved it
        Assert.Equal(1, PlayerData.mListRole[0].getNormalSkillLevel(0));
        Assert.Equal(1, PlayerData.mListRole[0].SkillPoint);
    }

    [Fact]
    public void J23_FirstRunTutorials_CityAndBriefingAfterTheIntro_ThenEquipThenUpgrade()
    {
        // A first launch: the intro leads to level 0; quitting it opens the city's first tutorial.
        string first = GameRun.Launch(GameRun.NewDataDir(), ToCity + "wait 11\ntap BattleUi.keyPause\nwait 0.5\ntap PauseView.keyQuit\nwait 2\n"
            + "show teachPanel(Clone)\nclick btn_cityequip_1\nclick ListView/Content/mCellItem(Clone)[0]\nwait 1\nshow UI_mission(Clone)\n");
        Assert.Contains("teachPanel(Clone) sprite=null\n  mArrow\n  mTxtPanel\n    mDescrib text=\"choose battle level\"", first);
        Assert.Contains("nothing on btn_cityequip_1 takes a touch", first);
        Assert.Contains("      txt_mission_3 text=\"Use only handguns\"\n    teachPanel(Clone) sprite=null\n      mArrow\n      mClip\n", first);   // its text panel hidden

        // Level 0 won, level 2 open: the weapon tutorial, then the upgrade tutorial.
        string dir = Player(false, false, () => PlayerData.OpenedLevel = 2);
        // The script clicks the upgrade button before the equip button while the first tutorial is
        // up, so that the refusal outside the tutorial's hole is recorded.
        string output = GameRun.Launch(dir, ToCity + "show mDescrib\nclick btn_cityupgrade_1\nclick btn_cityequip_1\nwait 2\nshow mDescrib\nclick equip_btn_2\nshow mDescrib\n"
            + "click ListView/Content/mCellItem(Clone)[0]\nclick btn_on_1\nclick btn_gold_1\nwait 2\nshow mDescrib\n"
            + "click btn_cityupgrade_1\nwait 2\nclick mObjectItem(Clone)[0]\nclick bnt_bagupgrade_1\nwait 1\nshow UI_upgrade(Clone)/Canvas\nclick btn_gold_1\nwait 2\nshow mDescrib\n");
        string[] steps = { "Try to change your weapon", "Tap here go to select main weapon", "Tap here go to select weapon and put it on",
            "Tap here go to Upgrade page" };
        int at = 0;
        // Each search starts at the previous match, which makes the four texts appear in this
        // order. IndexOf gives -1 when a step is missing or out of order, and that fails at > 0.
        foreach (string s in steps) { at = output.IndexOf("mDescrib text=\"" + s + "\"", at); Assert.True(at > 0, s + "\n" + output); }
        Assert.Contains("refused: teachPanel(Clone) lies over btn_cityupgrade_1", output);   // outside the hole
        Assert.Contains("[android] onEvent teach tid,4", output);
        Assert.Contains("[android] onEvent teach tid,5", output);
        Assert.Contains("  teachArrow(Clone)", output);
        // Carriage returns are stripped so the suffix check passes with either line ending. The
        // last show finds no tutorial text.
        Assert.EndsWith("refused: no active object mDescrib\n", output.Replace("\r", ""));   // no tutorial left
        Profile.Load(dir);
        Assert.True(PlayerData.mIsTeachAddeuip);
        Assert.True(PlayerData.mIsTeachUpgrade);
    }

    // ---- rules ----

    [Fact]
    public void SellPriceIsTheBasePlusAFifthOfTheAttackUpgradesPaid()
    {
        // Benelli at level 3: 600 + 0.2 x (220 + 280 + 380) = 776, sold from the upgrade wheel
        string dir = Player(more: () => { PlayerData.Gold = 0; Levels(4, 3); });
        // Upgrade item 1 is the Benelli, since the seeded Glock is item 0.
        string output = GameRun.Launch(dir, ToCity + "click btn_cityupgrade_1\nwait 2\nclick mObjectItem(Clone)[1]\nclick bnt_bagsell_1\nwait 1\n"
            + "show txt_sell\nclick btn_sell2\nwait 1\nshow list_bg\n");

        Assert.Contains("txt_sell text=\"776\"", output);
        // After the sale, the Glock's gun_0 heads the wheel's list.
        Assert.Contains("list_bg\n  mObjectItem(Clone) sprite=equip_bag_1\n    img_baggun_1 sprite=gun_0", output);
        // Only the output after the sell click is searched, because the list shown before it still
        // holds gun_4.
        Assert.DoesNotContain("gun_4\n", output.Substring(output.IndexOf("btn_sell2")));
        Profile.Load(dir);
        // With 0 cash seeded, the saved cash equals the sell price exactly.
        Assert.Equal(776, PlayerData.Gold);
        Assert.Null(Owned(4));
    }

    [Fact]
    public void UpgradesStopAtLevelTen()
    {
        // All Glock tracks start at 9, one below the limit, and 5000 cash covers the 1100 upgrade.
        string dir = Player(more: () => { PlayerData.Gold = 5000; Levels(0, 9); });
        string output = GameRun.Launch(dir, ToCity + "click btn_cityupgrade_1\nwait 2\nshow txt_bar_1\nclick bnt_bagupgrade_1\nwait 1\n"
            + "show pecent\nclick bnt_bagupgrade_1\n");

        Assert.Contains("txt_bar_1 text=\"1100\"", output);   // (0.1 x 100 + 1) x 100
        Assert.Contains("pecent sprite=null\n>", output);   // full
        // At level 10 the upgrade button is hidden, so the second click is refused and ends the
        // output.
        Assert.EndsWith("refused: no active object bnt_bagupgrade_1\n", output.Replace("\r", ""));
        Profile.Load(dir);
        Assert.Equal(10, Owned(0).getLevel(0));
        // Cash is traced as 5000 - 1100 = 3900, which shows only one upgrade was paid for.
        Assert.Equal(3900, PlayerData.Gold);
    }

    [Fact]
    public void TheLastWornWeaponCannotBeTakenOff()
    {
        // the Glock alone is worn; the Benelli sits unworn. Taking the Glock off from its list cell is refused.
        string dir = Player();
        // The default Player profile wears only the Glock, so clicking btn_on_1 on its cell tries
        // to take it off.
        string output = GameRun.Launch(dir, ToCity + "click btn_cityequip_1\nwait 2\nclick ListView/Content/mCellItem(Clone)[0]\n"
            + "click btn_on_1\nwait 0.5\nshow toastText\nshow ListView\nback\n");

        Assert.Contains("toastText text=\"At least carry one weapon\"", output);
        Assert.Contains("txt_bagbom_1 text=\"Glock 17\"\n      useflag", output);
        Profile.Load(dir);
        // The refused removal leaves the Glock in slot 0 and still marked as used.
        Assert.Equal(Owned(0).mId, PlayerData.mListRole[0].mCurUsedWeapon[0]);
        Assert.True(Owned(0).mIsUsed);
    }
}
