/*
 * Drives the menus with key presses through GameHarness and checks both MenuManager state and the
 * screen transcript. PressAndSee bundles the repeated step: press a key, compare CurrentMenu, then
 * look for the exact texture line. One test walks the About sub-pages, Credits and the controller
 * view under Options. The other signs the player out and follows the trial-mode Campaign path
 * through the purchase and login-explanation screens. Both tests treat a Red label in the
 * transcript as the selected item.
 */
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class MenuTests
    {
        static void PressAndSee(Keys key, Menu.Menus menu, string texture)
        {
            GameHarness.Press(key);
            Assert.Equal(menu, GameHarness.Game.MenuManager.CurrentMenu);
            // Carriage returns are stripped and a newline is appended, so the texture name must
            // end a line. This means "about_pg1" cannot match a longer name, and a match on the
            // last line still works.
            Assert.Contains("texture Menus\\" + texture + "\n", GameHarness.Screen.Replace("\r", "") + "\n");
        }

        [Fact]
        public void AboutTabsCreditsAndViewControllerAreReachedAndDrawn()
        {
            GameHarness.StartAtMainMenu();
            // Four Downs from the main menu's starting selection reach About.
            for (int i = 0; i < 4; i++) GameHarness.Press(Keys.Down);
            PressAndSee(Keys.Enter, Menu.Menus.About, "about_pg1");
            Assert.Contains("Red \"Story\"", GameHarness.Screen);
            // Enter pages forward through Story, and Enter on its last page returns to About.
            PressAndSee(Keys.Enter, Menu.Menus.Story, "story_pg1");
            PressAndSee(Keys.Enter, Menu.Menus.Story, "story_pg2");
            PressAndSee(Keys.Enter, Menu.Menus.Story, "story_pg3");
            PressAndSee(Keys.Enter, Menu.Menus.About, "about_pg1");

            // Down moves the About selection to Gameplay while about_pg1 stays on screen.
            PressAndSee(Keys.Down, Menu.Menus.About, "about_pg1");
            Assert.Contains("Red \"Gameplay\"", GameHarness.Screen);
            PressAndSee(Keys.Enter, Menu.Menus.Gameplay, "Gameplay_pg1");
            PressAndSee(Keys.Enter, Menu.Menus.Gameplay, "Gameplay_pg2");
            PressAndSee(Keys.Enter, Menu.Menus.Gameplay, "Gameplay_pg3");
            // Back from a Gameplay page also returns to About.
            PressAndSee(Keys.Back, Menu.Menus.About, "about_pg1");

            PressAndSee(Keys.Down, Menu.Menus.About, "about_pg1");
            Assert.Contains("Red \"Power-ups\"", GameHarness.Screen);
            PressAndSee(Keys.Enter, Menu.Menus.Powerups, "powerups");
            PressAndSee(Keys.Enter, Menu.Menus.Powerups, "powerups_pg2");
            PressAndSee(Keys.Enter, Menu.Menus.About, "about_pg1");
            // Back from About returns to the main menu with About still selected, so one Down then
            // selects Credits.
            PressAndSee(Keys.Back, Menu.Menus.MainMenu, "blank_info_panel");

            GameHarness.Press(Keys.Down);
            PressAndSee(Keys.Enter, Menu.Menus.Credits, "Credits");
            PressAndSee(Keys.Back, Menu.Menus.MainMenu, "blank_info_panel");

            // Two Ups from Credits pass About and select Options.
            GameHarness.Press(Keys.Up);
            GameHarness.Press(Keys.Up);
            PressAndSee(Keys.Enter, Menu.Menus.Options, "blank_info_panel_with_select");
            Assert.Contains("Red \"View Controller\"", GameHarness.Screen);
            PressAndSee(Keys.Enter, Menu.Menus.Controls, "Controls");
            PressAndSee(Keys.Enter, Menu.Menus.Options, "blank_info_panel_with_select");
            PressAndSee(Keys.Back, Menu.Menus.MainMenu, "blank_info_panel");
        }

        [Fact]
        public void CampaignInATrialCopyLeadsToThePurchaseAndLoginScreensAndUnlocksNothing()
        {
            GameHarness.StartAtMainMenu();
            // Signing out first makes the login explanation matter. The finally block signs player
            // one back in so later tests start signed in.
            SignedInGamer.SignOut(PlayerIndex.One);
            try
            {
                GameHarness.Press(Keys.Down);
                PressAndSee(Keys.Enter, Menu.Menus.TrialMode, "trialmode");
                PressAndSee(Keys.Enter, Menu.Menus.ExplainLoginRequirements, "explainloginrequirements");
                // Back from the explanation returns to the main menu without signing anyone in.
                PressAndSee(Keys.Back, Menu.Menus.MainMenu, "blank_info_panel");
                Assert.Equal(0, Gamer.SignedInGamers.Count);

                PressAndSee(Keys.Enter, Menu.Menus.TrialMode, "trialmode");
                PressAndSee(Keys.Enter, Menu.Menus.ExplainLoginRequirements, "explainloginrequirements");
                // Enter on the explanation signs player one in and returns to the main menu.
                PressAndSee(Keys.Enter, Menu.Menus.MainMenu, "blank_info_panel");
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);

                // With the player signed in but the copy still a trial, Campaign stops at the
                // explanation screen. No menu item is selected and GameOver stays true, so no
                // level starts.
                Assert.True(Guide.IsTrialMode);
                PressAndSee(Keys.Enter, Menu.Menus.TrialMode, "trialmode");
                PressAndSee(Keys.Enter, Menu.Menus.ExplainLoginRequirements, "explainloginrequirements");
                Assert.False(GameHarness.Game.MenuManager.MenuSelected);
                Assert.True(GameHarness.Game.GameOver);
            }
            finally
            {
                SignedInGamer.SignIn(PlayerIndex.One);
            }
        }
    }
}
