/*
 * Checks that GameProgress writes each value to its data file at once and that the values come
 * back after Restart, which resets statics but keeps HOME.
 */
using System.IO;
using Xunit;

/// <summary>Progress is saved to the encrypted file and read back at the next start.</summary>
public class ProgressTests : Fresh
{
    [Fact]
    public void ProgressIsReadBackAfterARestart()
    {
        GameProgress.SetInt("LastStoryLevel", 3);
        GameProgress.SetBool("1.01s", true);
        GameProgress.SetString("player", "Ann");
        Assert.True(File.Exists(GameProgress.DataFile()));
        // The key name must not appear as plain text in the file.
        Assert.DoesNotContain("LastStoryLevel", File.ReadAllText(GameProgress.DataFile()));

        Restart();

        Assert.Equal(3, GameProgress.GetInt("LastStoryLevel"));
        Assert.True(GameProgress.GetBool("1.01s"));
        Assert.Equal("Ann", GameProgress.GetString("player"));
    }

    [Fact]
    public void AValueSetBeforeAnyReadKeepsWhatTheFileHeld()
    {
        GameProgress.SetInt("LastStoryLevel", 3);

        Restart();
        // This value is set before anything is read after the restart, yet the earlier value must
        // survive next to it.
        GameProgress.SetBool("1.01s", true);
        Restart();

        Assert.Equal(3, GameProgress.GetInt("LastStoryLevel"));
        Assert.True(GameProgress.GetBool("1.01s"));
    }

    [Fact]
    public void ATamperedFileIsNotLoaded()
    {
        GameProgress.SetInt("LastStoryLevel", 3);
        byte[] data = File.ReadAllBytes(GameProgress.DataFile());
        // XOR with a non-zero byte changes one byte, so the file fails to load, the key is absent
        // and the default 7 is returned.
        data[5] ^= 0x55;
        File.WriteAllBytes(GameProgress.DataFile(), data);

        Restart();

        Assert.False(GameProgress.HasKey("LastStoryLevel"));
        Assert.Equal(7, GameProgress.GetInt("LastStoryLevel", 7));
    }
}
