using System;
using lormeRel;
using Xunit;
using static GameRun;

// The Settlement scene (issue 12): the failure and success screens and the progress file, reached from battles
// played with the device. The profiles below are each made once: level 0 won on the first launch, then level 1
// (Progress), then level 2 (each launch starting from the one before's save).
public class ResultsTests
{
    const string Success = "show UI_MissionSuccess(Clone)\n";

    // the first wave, beside the hero, strikes (40 a blow) as the art's keyed events would; 30 rounds fell him
    static string Hits(int rounds) => "wait 2\n" + Repeat(Strikes(1) + "wait 0.2\n", rounds);
    static readonly string DieAndGiveUp = Hits(30) + "click btn_giveup\nwait 3\n";   // the revive dialog's give-up

    // levels 0 and 1 won (Progress), then level 2
    static string Won0 => Progress.Won0.Value.Dir;
    static string out0 => Progress.Won0.Value.Output;
    static string Won1 => Progress.Won1.Value.Dir;
    static string out1 => Progress.Won1.Value.Output;
    static string out2;
    static readonly Lazy<string> Won2 = new Lazy<string>(() => {
        string dir = Copy(Won1);
        out2 = GameRun.Launch(dir, Fight(2) + "wait 70\n" + Success + "show UI_equipbox 1(Clone)\nclick btn_sell2\nwait 2\n"
            + "show UI_appraise(Clone)\ntap RateView.keyToRate\nwait 1\n"
            + "tap SettlementSuccess.keyNext\nwait 2\nshow img_citybg_1\n");
        return dir;
    });

    static string Until(string output, string mark) => output.Substring(0, output.IndexOf(mark));

    [Fact]
    public void J36_FailureListsTheTasksMetFirstAndBackRetryAndUpgradeGoThroughTheGiftOffer()
    {
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, Level0 + DieAndGiveUp + "show UI_MissionFaild(Clone)\n"
            + "tap SettlementFaild.keyRetry\nwait 1\nshow UI_shopgift2(Clone)\nclick img_shopclose1\nwait 12\n"
            + "click CinemaView(Clone)\nwait 3\nclick CinemaView(Clone)\nwait 3\n"
            + DieAndGiveUp + "tap SettlementFaild.keyBack\nwait 1\nclick img_shopclose1\nwait 2\nshow UI_city(Clone)/Canvas/btn_cityequip_1\n");

        Assert.Contains("[android] onMissionFaild First Contact killed by monster", output);
        // met tasks take the first slots (passing counts as met), the HP one left at 0 % follows, empty
        string screen = Until(After(output, "> show UI_MissionFaild(Clone)"), "> ");
        Assert.Contains("star0 sprite=settle_star\n    task0 text=\"Complete the mission\"", screen);
        Assert.Contains("star1 sprite=settle_star\n    task1 text=\"Use only handguns\"", screen);
        Assert.Contains("star2 sprite=settle_star2\n    task2 text=\"Finish with at least 50% HP\"", screen);
        Assert.DoesNotContain("btn_upgrade", screen);   // not before level 2 is open
        // Retry: the gift offer (weapon 25 is not owned), closed, then the same level again
        Assert.Contains("[android] onEvent ShowGiftDilog:10 shopid,1", output);
        Assert.Contains("img_shopclose1 button", output);
        string retry = After(output, "[android] onEvent faild_clicRetry param,1");
        Assert.Contains("[scene] LoadingScene", retry);
        Assert.Contains("[android] onMissionBegin First Contact", retry);
        // Back: the offer again, then the city
        Assert.Contains("btn_cityequip_1 button", After(retry, "[android] onEvent faild_clickBack param,1"));
        // a failure pays and opens nothing
        Assert.True(Profile.Load(dir));
        Assert.Equal(1000, PlayerData.Gold);
        Assert.Equal(0, PlayerData.OpenedLevel);
        Assert.Equal(new[] { 0, 0, 0 }, PlayerData.mStarNum[0].ToArray());

        // once level 2 is open, Upgrade takes the player to the upgrade view
        output = GameRun.Launch(Copy(Won1), Fight(2) + DieAndGiveUp + "tap SettlementFaild.keyUpgrade\nwait 2\nshow UI_upgrade(Clone)\n");
        Assert.Contains("[android] onEvent faild_clickupgrade param,1", output);
        Assert.Contains("> show UI_upgrade(Clone)\nUI_upgrade(Clone)\n", output);
    }

    [Fact]
    public void J37_SuccessOpensTheNextLevelPaysCashAndExpCarriedOverALevelUpOpensTheBoxesAndOffersTheRating()
    {
        string won2 = Won2.Value;
        // level 0, won fast with all three tasks: the best grade, 1.4 x 300 cash, 1.4 x 100 exp of the 204 for level 2
        Assert.Contains("[android] onMissionSuccess First Contact", out0);
        string screen = Until(After(out0, "> " + Success), "> ");
        Assert.Contains("star2 sprite=settle_star\n    task2 text=\"Use only handguns\"", screen);
        Assert.Contains("score sprite=settle_img_s", screen);
        Assert.Contains("gold_num text=\"x 420\"", screen);
        Assert.Contains("level text=\"LV. 1\"", screen);
        Assert.Contains("exppecent sprite=null fill=0.686", screen);
        // the tutorial's box: the shotgun, which cannot be sold; Sell does nothing, Keep closes it, then Back and Next show
        Assert.Contains("boxNum text=\"X 1\"", screen);
        string box = After(out0, "> click btn_sell2");
        Assert.Contains("txt_equipgun_1 text=\"Benelli M3\"", box);
        Assert.Contains("btn_keep button", Until(box, "> click btn_keep"));
        Assert.Contains("btn_next sprite=null", After(box, "> show btn_next"));
        Assert.Contains("[scene] UIScene", After(out0, "> tap SettlementSuccess.keyNext"));
        // level 0: 1.4 x 100 = 140 of 204
        Assert.True(Profile.Load(Won0));
        Assert.Equal(0, PlayerData.mListRole[0].Level);
        Assert.Equal(140, PlayerData.mListRole[0].Experience);
        // level 1: the exp crosses 204, the role goes up a level; 1.4 x 150 = 210 more: level 1 with 140 + 210 - 204 = 146 of 264
        Assert.Contains("[android] EventLevel 1", out1);
        Assert.Contains("level text=\"LV. 2\"", out1);
        Assert.Contains("exppecent sprite=null fill=0.553", out1);
        Assert.True(Profile.Load(Won1));
        Assert.Equal(1, PlayerData.mListRole[0].Level);
        Assert.Equal(146, PlayerData.mListRole[0].Experience);
        // level 2 (two tasks of three): a lower grade; opening level 3 offers the rating, which gives 5 gems
        screen = Until(After(out2, "> " + Success), "> ");
        Assert.Contains("star2 sprite=settle_star2\n    task2 text=\"Use only the AK47\"", screen);
        Assert.Contains("score sprite=settle_img_b", screen);
        // the gold box found at the start opens: an AK47, sold for its price (2500) before the rating
        Assert.Contains("boxNum text=\"X 1\"", screen);
        Assert.Contains("txt_equipgun_1 text=\"AK47\"", out2);
        Assert.Contains("[android] onPurchase Cash 2500 0", After(out2, "> click btn_sell2"));
        Assert.Contains("[android] onEvent showRateView param,1", out2);
        Assert.Contains("[android] onTdReward rate 5", out2);
        Assert.Contains("txt_strength_1 (1) text=\"5\"", out2);
        // three levels won: three open, the "clear 10 levels" achievement at 3
        Assert.True(Profile.Load(won2));
        Assert.Equal(3, PlayerData.OpenedLevel);
        Assert.Equal(3, PlayerData.getAchiveValues((int)achive.achiveType_passLevel));
        Assert.False(PlayerData.isGetWeapon(10));   // the AK47 sold
    }

    [Fact]
    public void J38_WhatTheSessionsChangedIsThereAtTheNextLaunchAndInTheProgressFileFieldByField()
    {
        string dir = Copy(Won2.Value);
        string before = After(out2, "> show img_citybg_1");
        string output = GameRun.Launch(dir, "wait 7\nclick Panel\nwait 4\nshow UI_city(Clone)\n");
        string city = After(output, "> show UI_city(Clone)");
        // cash and gems as the last session left them
        Assert.Contains("txt_strength_3", before);
        foreach (string line in before.Split('\n'))
            if (line.Contains("txt_strength")) Assert.Contains(line.Trim(), city);
        // levels 0 to 3 open, the stars and grades won, the role's level
        Assert.DoesNotContain("img_citylucked_1", Until(After(city, "text=\"Hospital\""), "mCellItem"));
        Assert.Contains("img_citylucked_1", After(city, "text=\"Subway\""));
        Assert.Contains("txt_city_1 text=\"The Bridge\"\n          img_citystar_1 sprite=settle_star\n          img_citystar_2 sprite=settle_star\n"
            + "          img_citystar_3 sprite=settle_star1\n          txt_city_1 (1) text=\"B\"", city);
        Assert.Contains("txt_lv_1 text=\"LV. 3\"", city);
        // the progress file reads back field by field
        Assert.True(Profile.Load(Won2.Value));
        Assert.Equal(Number(before, "txt_strength_3 text=\""), PlayerData.Gold);
        Assert.Equal(5, PlayerData.Diamond);
        Assert.Equal(3, PlayerData.OpenedLevel);
        Assert.Equal(new[] { 1, 1, 1 }, PlayerData.mStarNum[0].ToArray());
        Assert.Equal(new[] { 1, 1, 1 }, PlayerData.mStarNum[1].ToArray());
        Assert.Equal(new[] { 1, 1, 0 }, PlayerData.mStarNum[2].ToArray());
        Assert.Equal(new[] { 0, 0, 0 }, PlayerData.mStarNum[3].ToArray());
        Assert.Equal(new[] { 5, 5, 3, -1 }, PlayerData.mLevelScore.GetRange(0, 4).ToArray());
        // level 2: 1.1 x (200 + 0.5) = 220 more: level 2 with 146 + 220 - 264 = 102
        Assert.Equal(2, PlayerData.mListRole[0].Level);
        Assert.Equal(102, PlayerData.mListRole[0].Experience);
        Assert.True(PlayerData.isGetWeapon(0) && PlayerData.isGetWeapon(4));
        Assert.True(PlayerData.mIsTeachGame0);
        Assert.Equal(3, PlayerData.getAchiveValues((int)achive.achiveType_passLevel));
    }

    [Fact]
    public void TheGradeAndTheCashBonusFollowTheTasksMetAndAReplayKeepsTheStarsWon()
    {
        string dir = Copy(Won2.Value);
        string output = GameRun.Launch(dir, Fight(2) + Hits(6) + "wait 70\n" + Success + "show UI_appraise(Clone)\n");
        string screen = Until(After(output, "> " + Success), "> ");
        // below 80 % HP: only passing is met, the grade below, no cash bonus: 500 + 10 x role level 2
        Assert.Contains("star1 sprite=settle_star2", screen);
        Assert.Contains("score sprite=settle_img_c", screen);
        Assert.Contains("gold_num text=\"x 520\"", screen);
        Assert.Contains("> show UI_appraise(Clone)\nrefused", output);   // rated already
        Assert.True(Profile.Load(dir));
        Assert.Equal(2, PlayerData.mLevelScore[2]);   // the grade is the last one
        Assert.Equal(new[] { 1, 1, 0 }, PlayerData.mStarNum[2].ToArray());   // stars are never taken back
        Assert.Equal(3, PlayerData.OpenedLevel);   // a replay opens nothing
    }
}
