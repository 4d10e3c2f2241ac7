using System.IO;
using lormeRel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TitleTests
{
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
    }
}
