// The start (example/Player): the scenes as the player builds them, tapped through the start chain against the server stand-in.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("EngineLoop")]
public class StartTests
{
    [Fact]
    public void StartChainFromLogoToGame()
    {
        using (GameSession game = new GameSession())
        {
            game.Wait(1);
            Assert.True(UiPanel.IsShow("LogoPanel"));
            game.Wait(6);
            Assert.False(UiPanel.IsShow("LogoPanel"));
            Assert.True(UiPanel.IsShow("TitlePanel"));
            game.Tap("TitlePanel", "OnClickSkipBtn");
            game.Tap("TitlePanel", "OnClickPlayBtn");
            game.Wait(12);

            Assert.NotEqual(0L, GameContext.Options.PlayerId);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(UiPanel.IsShow("EtcPanel"));
            Assert.False(EngineLoop.QuitRequested);
        }
    }
}
