using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using lormeRel;
using Xunit;
using static GameRun;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TitleTests
{
    // A profile past the first tutorials with levels 0-3 open and no daily reward taken yet (the title opens
    // the city; the server's date makes the day's reward due).
    static string Seeded(Action change = null) => Profile.Seed(() =>
    {
        PlayerData.mLastYear = PlayerData.mLastMonth = PlayerData.mLastDay = 0;
        PlayerData.OpenedLevel = 3;
        change?.Invoke();
    });

    static string LaunchOn(string date, string dir, string script)
    {
        Environment.SetEnvironmentVariable("SERVER_DATE", date);
        try { return GameRun.Launch(dir, script); }
        finally { Environment.SetEnvironmentVariable("SERVER_DATE", null); }
    }

    [Fact]
    public void J1_FirstLaunchLoadsTablesMakesTheFirstProfileAndOpensTheTitle()
    {
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, "wait 1\nshow\nwait 6\nshow\nback\n");

        Assert.Contains("scene LogoScene", output);
        Assert.Contains("    imgLogo", output);
        int title = output.IndexOf("scene UIScene");
        Assert.True(title > 0, output);
        Assert.Contains("  UI_MianView(Clone)", output.Substring(title));
        // The server's date made the day's rewards due (MianCamera.getTimeCallBack).
        Assert.Contains("s\tfbshre\tTrue", File.ReadAllText(Path.Combine(dir, "playerprefs.txt")));

        // The back key saved the profile: the first one, made from the ten tables.
        Assert.True(Profile.Load(dir));
        Assert.Equal(1000, PlayerData.Gold);
        Assert.Equal(3, PlayerData.HpNum);
        Assert.Equal(3, PlayerData.Bomb1);
        Assert.Equal(3, PlayerData.Bomb2);
        Assert.Equal(0, PlayerData.OpenedLevel);
        Assert.True(PlayerData.isGetWeapon(0));
        Assert.Equal(Config.mLevelData.Count, PlayerData.mLevelScore.Count);

        // a phone set to a comma culture reads the tables' '.' decimals alike: the Glock reloads in 1.2 s
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Profile.Load(dir); } finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(1.2f, Config.mWeapons[0].BulletTime);
    }

    [Fact]
    public void J2_TheFirstTapPlaysTheIntroIntoLevel0AfterwardsItOpensTheCity()
    {
        string skip = GameRun.Launch(GameRun.NewDataDir(), "wait 7\nclick Panel\nwait 0.5\nshow\nclick mSkip\nwait 4\nshow\n");
        Assert.Contains("  UI_StartCinema(Clone)", skip);
        Assert.Contains("    beginCinema_lv0(Clone)", skip.Substring(skip.IndexOf("scene LoadingScene")));

        string end = GameRun.Launch(GameRun.NewDataDir(), "wait 7\nclick Panel\nwait 5\nshow\n");
        Assert.Contains("    beginCinema_lv0(Clone)", end.Substring(end.IndexOf("scene LoadingScene")));

        string city = GameRun.Launch(Seeded(), ToCity + "wait 1\nshow\n");
        Assert.Contains("  UI_city(Clone)", city);
        Assert.DoesNotContain("UI_StartCinema", city);
    }

    [Fact]
    public void J3_TheFirstFacebookLogInGivesFiveGemsOnceWithThePopup()
    {
        string dir = GameRun.NewDataDir();
        string output = GameRun.Launch(dir, "wait 7\ntap MianView.keyFaceBook\nwait 1\nshow\ntap MianView.keyFaceBook\nwait 1\nback\n");

        Assert.Contains("[facebook] logged in", output);
        Assert.Contains("toastText text=\"First Login Gold +5\"", output);
        Assert.Contains("  UI_watchad(Clone)", output);
        Assert.Contains("txtNum text=\"x 5\"", output);
        Assert.True(Profile.Load(dir));
        Assert.Equal(5, PlayerData.Diamond);
        Assert.True(PlayerData.misGetFbLoginGift);
    }

    [Fact]
    public void J4_TheProgressFileGoesToTheCloudAndComesBack()
    {
        string dir = GameRun.NewDataDir();
        // the log-in gift is saved, then backed up
        string save = GameRun.Launch(dir, "wait 7\ntap MianView.keyFaceBook\nwait 1\ntap MianView.DataBackUp\nwait 1\nclick btnsave\nwait 1\n");
        Assert.Contains("[social] signed in", save);
        Assert.Matches(@"\[cloud\] wrote save\S+ [1-9]\d* bytes", save);
        Assert.Contains("googleatsave", File.ReadAllText(Path.Combine(dir, "playerprefs.txt")));

        // the phone's progress is lost; a save with nothing to send leaves the backup, which brings it back
        File.Delete(Path.Combine(dir, "pdata.assets"));
        string load = GameRun.Launch(dir, "wait 7\ntap MianView.DataBackUp\nwait 1\nclick btnsave\nwait 1\nclick btnload\nwait 1\n");
        Assert.Contains("SaveGameLoaded, success=Success", load);
        Assert.True(Profile.Load(dir));
        Assert.Equal(5, PlayerData.Diamond);
        Assert.True(PlayerData.misGetFbLoginGift);
    }

    [Fact]
    public void J5_TheCityOpensTheDailyRewardTheClaimIsSavedAndRatingGivesFiveGems()
    {
        string dir = Seeded();
        string output = GameRun.Launch(dir, "wait 7\nclick Panel\nwait 2\nshow UI_register(Clone)\nwait 1\nclick btn_registerback\nwait 1\nshow UI_appraise(Clone)\ntap RateView.keyToRate\nwait 1\n"
            + "click btnDaily\nwait 1\nshow UI_register(Clone)\nclick btn_registerback\nwait 1\nshow\nback\n");

        Assert.Contains("[android] onEvent dailyReward day,1", output);
        Assert.Contains("toastText text=\"Gold x1000\"", output);
        // the button opens it again, day 1 ticked, nothing more to claim; its back closes it
        int again = output.IndexOf("click_dailyReward");
        Assert.True(again > 0, output);
        Assert.Contains("btn_register_1\n        register_1 sprite=null\n        gou\n      btn_register_2\n", output.Substring(again));
        Assert.DoesNotContain("dailyReward day", output.Substring(again));
        Assert.DoesNotContain("UI_register", output.Substring(output.LastIndexOf("scene UIScene")));
        Assert.Contains("UI_appraise(Clone)", output);
        Assert.Contains("[android] Rate: open market://", output);
        Assert.Contains("i\trate\t1", File.ReadAllText(Path.Combine(dir, "playerprefs.txt")));
        Assert.True(Profile.Load(dir));
        Assert.Equal(2000, PlayerData.Gold);
        Assert.Equal(5, PlayerData.Diamond);
        Assert.Equal(1, PlayerData.mRewardDay);
        Assert.False(PlayerData.mCanGetDailyReward);
    }

    [Fact]
    public void J18_BackSavesAndQuitsPauseSavesAndResumeMovesTheSideMissionTimers()
    {
        string dir = Seeded(() => PlayerData.mTaskLevelTime0 = 500);
        using (var p = Process.Start(GameRun.Start(dir)))
        {
            p.StandardInput.Write("wait 7\npause\nwait 10\n");
            p.StandardInput.Flush();
            for (string l = ""; l != null && l != "> wait 10"; l = p.StandardOutput.ReadLine()) { }
            // the pause saved the profile, with the timer where it stood
            Assert.True(Profile.Load(dir));
            float paused = PlayerData.mTaskLevelTime0;
            Assert.InRange(paused, 490f, 500f);
            Thread.Sleep(3000);   // the phone is away; the game's frames do not count the time
            p.StandardInput.Write("resume\nback\nwait 1\nshow\n");
            p.StandardInput.Close();
            string rest = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Contains("[android] back key: quit", rest);
            Assert.DoesNotContain("scene", rest);   // the game ended at the back key: no show after it
            Assert.True(Profile.Load(dir));
            Assert.InRange(paused - PlayerData.mTaskLevelTime0, 2.5f, 3.5f);
        }
    }

    // MianCamera.getTimeCallBack: the server's date against the last reward's date (months from 0).
    [Theory]
    [InlineData("2024-06-15", 2024, 5, 14, true)]    // the next day of the same month
    [InlineData("2024-07-01", 2024, 5, 30, true)]    // a new month
    [InlineData("2025-01-01", 2024, 11, 31, true)]   // a new year
    [InlineData("2024-06-14", 2024, 5, 14, false)]   // the same day
    public void ARewardIsDueOnANewDayOfTheServersDate(string today, int year, int month, int day, bool due)
    {
        string dir = Seeded(() => { PlayerData.mLastYear = year; PlayerData.mLastMonth = month; PlayerData.mLastDay = day; PlayerData.mCanGetDailyReward = false; });
        LaunchOn(today, dir, "wait 7\nback\n");
        Assert.True(Profile.Load(dir));
        Assert.Equal(due, PlayerData.mCanGetDailyReward);
        DateTime last = due ? DateTime.Parse(today) : new DateTime(year, month + 1, day);
        Assert.Equal(new[] { last.Year, last.Month - 1, last.Day }, new[] { PlayerData.mLastYear, PlayerData.mLastMonth, PlayerData.mLastDay });
    }

    // DailyReward: the seventh day gives 30 gems; the next day the week starts again at day 1.
    [Fact]
    public void TheSeventhDayGivesGemsThenTheWeekStartsOver()
    {
        string dir = Seeded(() => PlayerData.mRewardDay = 6);
        Assert.Contains("[android] onEvent dailyReward day,7", LaunchOn("2024-06-14", dir, ToCity + "wait 1\nback\n"));
        Assert.True(Profile.Load(dir));
        Assert.Equal(30, PlayerData.Diamond);
        Assert.Equal(1000, PlayerData.Gold);

        Assert.Contains("[android] onEvent dailyReward day,1", LaunchOn("2024-06-15", dir, ToCity + "wait 1\nback\n"));
        Assert.True(Profile.Load(dir));
        Assert.Equal(2000, PlayerData.Gold);
        Assert.Equal(1, PlayerData.mRewardDay);
    }
}
