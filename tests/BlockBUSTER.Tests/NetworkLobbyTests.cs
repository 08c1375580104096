/*
 * Exercises the System Link lobby against a remote session made with NetworkSession.HostAsRemote,
 * which the test starts and drops itself. The first test hosts alone and backs out, then finds and
 * joins the remote host, marks ready, and plays once the remote starts. It then checks the return
 * to the main menu after the remote leaves. The second test checks that choosing a network option
 * with nobody signed in leaves one gamer signed in, and that joining a host that has already gone
 * shows the failure message. ChooseOnNetworkSelection opens the selection screen by setting the
 * menu directly. Each test disposes the remote in finally so no session outlives it.
 */
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class NetworkLobbyTests
    {
        [Fact]
        public void SystemLinkLobbyHostsThenJoinsARemoteHostThatStartsAndLeaves()
        {
            BlockBUSTERGame game = GameHarness.StartAtMainMenu();
            // The local gamertag is read up front so the lobby's player lines can be matched
            // against it.
            string me = Gamer.SignedInGamers[0].Gamertag;
            NetworkSession remote = null;
            try
            {
                // With no session to find, the third option makes this game host and wait for a
                // player.
                ChooseOnNetworkSelection(game, 3);
                Assert.Equal(BlockBUSTERGame.NetStatus.WaitingForStartNetGame, game.GameNetStatus);
                Assert.True(game.netsession.IsHost);
                Assert.Contains("\"Waiting for player to join...\"", GameHarness.Screen);

                // Back from the lobby ends the session and returns to the network menu, on Create
                // Xbox LIVE Session.
                GameHarness.Press(Keys.Escape);
                // Escape leaves the lobby and clears the session, so the next choice starts from
                // no session.
                Assert.Null(game.netsession);

                // The remote is hosted with the same properties the game uses for Training, so the
                // third option now finds it instead of hosting.
                remote = NetworkSession.HostAsRemote(NetworkSessionType.SystemLink, "RemoteHost", TrainingProperties());
                ChooseOnNetworkSelection(game, 3);
                Assert.Equal(BlockBUSTERGame.NetStatus.WaitingForFindNetGame, game.GameNetStatus);
                Assert.Contains("Red \"RemoteHost: \"", GameHarness.Screen);
                Assert.Contains("\"1 players already in this session.\"", GameHarness.Screen);
                Assert.Contains("\"Average round trip time = 0 ms.\"", GameHarness.Screen);

                // A joins the listed host. The remote shows Ready while the local gamer is
                // prompted to press X.
                GameHarness.Press(Keys.A);
                Assert.Equal(BlockBUSTERGame.NetStatus.WaitingForJoinNetGame, game.GameNetStatus);
                Assert.Contains("\"RemoteHost        Ready\"", GameHarness.Screen);
                Assert.Contains("\"" + me + "        Press X to Mark as Ready\"", GameHarness.Screen);

                GameHarness.Press(Keys.X);
                Assert.Contains("\"" + me + "        Ready\"", GameHarness.Screen);
                Assert.Contains("\"Waiting for host to start the game...\"", GameHarness.Screen);

                // Two frames are stepped after the remote starts, so the local game can pick up
                // the start and switch to InGame.
                remote.StartGame();
                GameHarness.Frames(2);
                Assert.Equal(BlockBUSTERGame.NetStatus.InGame, game.GameNetStatus);
                Assert.False(game.GameOver);
                Assert.Contains("\"RemoteHost Score: 0\"", GameHarness.Screen);
                Assert.Contains("\"" + me + " Score: 0     Pot = 0\"", GameHarness.Screen);

                // The in-game menu and Return to Game leave the network game running.
                GameHarness.Press(Keys.Escape);
                Assert.True(game.MenuManager.ShowMenu);
                GameHarness.Press(Keys.Enter);
                Assert.False(game.MenuManager.ShowMenu);
                Assert.Equal(BlockBUSTERGame.NetStatus.InGame, game.GameNetStatus);

                // The remote leaving mid-game ends the network game. The session is cleared and
                // the main menu is shown again with Training listed.
                remote.Dispose();
                // Setting remote to null keeps the finally block from disposing it a second time.
                remote = null;
                GameHarness.Frames(2);
                Assert.Equal(BlockBUSTERGame.NetStatus.None, game.GameNetStatus);
                Assert.Null(game.netsession);
                Assert.True(game.MenuManager.ShowMenu);
                Assert.Equal(Menu.Menus.MainMenu, game.MenuManager.CurrentMenu);
                Assert.Contains("\"Training\"", GameHarness.Screen);
            }
            finally
            {
                if (remote != null) remote.Dispose();
            }
        }

        [Fact]
        public void NobodySignedInIsSignedInAndJoiningAHostThatLeftShowsTheFailedJoinMessage()
        {
            BlockBUSTERGame game = GameHarness.StartAtMainMenu();
            NetworkSession remote = NetworkSession.HostAsRemote(NetworkSessionType.SystemLink, "RemoteHost", TrainingProperties());
            try
            {
                // Signing out happens after the remote is hosted, so only the local sign-in state
                // is affected. Choosing option 4 then leaves exactly one gamer signed in.
                SignedInGamer.SignOut(PlayerIndex.One);
                ChooseOnNetworkSelection(game, 4);
                Assert.Equal(1, Gamer.SignedInGamers.Count);
                Assert.Equal(BlockBUSTERGame.NetStatus.WaitingForFindNetGame, game.GameNetStatus);
                Assert.Contains("Red \"RemoteHost: \"", GameHarness.Screen);

                // The host goes away after it was listed but before A is pressed, so the join
                // fails and no session is kept.
                remote.Dispose();
                GameHarness.Press(Keys.A);
                Assert.Equal(BlockBUSTERGame.NetStatus.FailedJoinNetGame, game.GameNetStatus);
                Assert.Null(game.netsession);
                Assert.Contains("\"Failed to Join Host, try again or select a different host.\"", GameHarness.Screen);
            }
            finally
            {
                // Runs whether or not the test body has already disposed the remote, and always
                // signs player one back in.
                remote.Dispose();
                SignedInGamer.SignIn(PlayerIndex.One);
            }
        }

        /// <summary>
        /// No menu item leads to the NetworkSelection screen, so the caller opens it from the main
        /// menu; Down moves from the item shown (at first none) by the count given (from none,
        /// 1 = Create Xbox LIVE Session).
        /// </summary>
        static void ChooseOnNetworkSelection(BlockBUSTERGame game, int downs)
        {
            // Setting CurrentMenu directly shows the screen without any key press.
            game.MenuManager.CurrentMenu = Menu.Menus.NetworkSelection;
            for (int i = 0; i < downs; i++)
            {
                GameHarness.Press(Keys.Down);
            }
            GameHarness.Press(Keys.Enter);
        }

        /// <summary>The properties the game hosts and searches with from the main menu's Training item.</summary>
        static NetworkSessionProperties TrainingProperties()
        {
            NetworkSessionProperties properties = new NetworkSessionProperties();
            // Property 0 carries the Training main-menu item as an int, and property 1 is 0.
            properties[0] = (int)Menu.MainMenuItems.Training;
            properties[1] = 0;
            return properties;
        }
    }
}
