using Xunit;

/// <summary>
/// The start: the host builds the scene, the theme loads and the theme dialog opens.
/// </summary>
public class StartTests
{
    [Fact]
    public void StartLoadsTheThemeAndOpensTheThemeDialog()
    {
        string output = HostRun.Run("frames 300\nshow\nquit\n");

        Assert.Contains("Theme has finished being loaded correctly.", output);
        Assert.Contains("panel changeThemePanel ", output);
    }
}
