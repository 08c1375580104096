/*
 * Checks that the intro runs until Enter, after which the main menu lists its items.
 */
using BlockBUSTER.Game;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class StartTests
    {
        [Fact]
        public void EnterEndsTheIntroAndTheMainMenuShows()
        {
            BlockBUSTERGame game = GameHarness.Start();
            // Ten frames alone do not end the intro.
            GameHarness.Frames(10);
            Assert.True(game.bShowIntro);
            Assert.Contains("Opening_Title_Animation", GameHarness.Screen);

            GameHarness.Press(Microsoft.Xna.Framework.Input.Keys.Enter);

            Assert.False(game.bShowIntro);
            Assert.Equal(Menu.Menus.MainMenu, game.MenuManager.CurrentMenu);
            foreach (string item in new[] { "Training", "Campaign", "High Scores", "Options", "About", "Credits", "Exit Game" })
            {
                Assert.Contains("\"" + item + "\"", GameHarness.Screen);
            }
            // The first item, Training, is drawn in red as the selection.
            Assert.Contains("Red \"Training\"", GameHarness.Screen);
        }
    }
}
