// Tests of the game's start: the Loading scene, played by the Player, reaches the Login scene with the
// services initialized and the data of Assets/ loaded.
using StandInPlayer;
using UnityEngine.Internal;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingSceneReachesLoginWithTheRulesLoaded()
    {
        // On a data folder of its own: what an earlier test kept (a language chosen) is not this start's.
        PlayerHost player = new PlayerHost();
        player.Start("Loading", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "client-tests", System.Guid.NewGuid().ToString("N")));

        Assert.True(player.WaitUntil(() => Engine.ActiveScene == "Login", 30f));
        Assert.True(GlobalServiceLocator.ApplicationService.IsServiceInitializationComplete);
        GameRules rules = GlobalServiceLocator.GameRulesService.GetGameRules();
        Assert.Equal("Sheriff", rules.Roles[1].Name);
        Assert.Equal("Classic", rules.GameModes[1].Name);
        Assert.Equal("Connecting to the server...", GlobalServiceLocator.LocalizationService.GetLocalizedString("GUI_CONNECTING_TO_SERVER"));
    }
}
