/*
 * Exercises the save store across boots: a value changed through GameManager or Play.Save is
 * written by saveJSON and read back by booting again from the same folder, a boot with no save
 * yields defaults, and the currency setters clamp.
 */
using System.IO;
using Xunit;

public class SaveTests
{
    [Fact]
    public void AChangedValueIsWrittenEncryptedAndReadBack()
    {
        var folder = Play.NewSaveFolder();
        Play.Boot(folder);
        GameManager.Instance.playerMoney(25);
        Play.Save["isaim"] = true;
        PlayerSaveManager.Instance.saveJSON(FileType.data);
        // The written file must not contain the key money in plain text.
        Assert.DoesNotContain("money", File.ReadAllText(Path.Combine(folder, "GameData.txt")));

        Play.Boot(folder);

        Assert.Equal(25, GameManager.Instance.money);
        Assert.True((bool)Play.Save["isaim"]);
    }

    [Fact]
    public void AMissingSaveGivesEveryKeyItsDefault()
    {
        Play.Boot();

        foreach (var key in new[] { "main_music", "bg_music", "sound", "money", "crystal" })
            Assert.Equal(0, (int)Play.Save[key]);
        foreach (var key in new[] { "shake", "atk_line", "isaim", "full_screen", "ispost" })
            Assert.NotNull((bool?)Play.Save[key]);
    }

    [Fact]
    public void CurrenciesStayWithinTheirLimits()
    {
        Play.Boot();
        var game = GameManager.Instance;
        // 990 + 20 clamps to 999 and -1000 clamps to 0; crystals clamp the same way at 9999.
        game.playerMoney(990);
        game.playerMoney(20);
        Assert.Equal(999, game.money);
        game.playerMoney(-1000);
        Assert.Equal(0, game.money);
        game.playerCrystal(9990);
        game.playerCrystal(20);
        Assert.Equal(9999, game.crystal);
        game.playerCrystal(-10000);
        Assert.Equal(0, game.crystal);
    }
}
