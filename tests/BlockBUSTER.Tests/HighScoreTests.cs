/*
 * Checks the high-score file that the game keeps in its storage folder. It holds 30 rows, 10 each
 * for Easy, Normal and Hard in that order, and the default file has every name set to "Guest".
 * Each test reads the file directly with XmlSerializer, from under the temporary root that
 * GameHarness.Start sets in XNA_STORAGE_ROOT. The tests cover the menu pages, a lost game entering
 * its score, queued scores being merged, and an unreadable file being replaced.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using BlockBUSTER.Game;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using XMLHighScores;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class HighScoreTests
    {
        static string FileName
        {
            // Follows the <root>/<titleName> layout of StorageDevice.OpenContainer with the title
            // "BBusterGame"; it is only valid after GameHarness.Start has set the variable.
            get { return Path.Combine(Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT"), "BBusterGame", "HighScoresEMH.xml"); }
        }

        static HighScores ReadFile()
        {
            using (FileStream stream = File.OpenRead(FileName))
            {
                return (HighScores)new XmlSerializer(typeof(HighScores)).Deserialize(stream);
            }
        }

        /// <summary>A fresh game whose high-score file is written (by the test) before the intro ends.</summary>
        static BlockBUSTERGame StartWithFile(Action<string> write)
        {
            // The file is written after Start but before the intro ends, so when the game loads
            // its scores it finds the test's content.
            BlockBUSTERGame game = GameHarness.Start();
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            write(FileName);
            GameHarness.Frames(5);
            GameHarness.Press(Keys.Enter);
            return game;
        }

        static int Count(string text)
        {
            // Regex.Escape makes quotes and spaces match literally; the count covers the whole
            // current screen.
            return Regex.Matches(GameHarness.Screen, Regex.Escape(text)).Count;
        }

        [Fact]
        public void HighScorePagesShowTheDefaultFileAndALostCampaignGameEntersItsScore()
        {
            BlockBUSTERGame game = GameHarness.StartAtMainMenu();
            string me = game.GetPlayer(1);
            HighScores saved = ReadFile();
            Assert.Equal(30, saved.scores.Count);
            Assert.All(saved.scores, row => Assert.Equal("Guest", row.username));

            // Two Downs reach High Scores; each Enter then moves to the next page, and after Hard
            // it returns to the main menu.
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter);
            foreach (string page in new[] { "Easy", "Normal", "Hard" })
            {
                Assert.Contains("\"High Scores - " + page + "\"", GameHarness.Screen);
                Assert.Equal(10, Count("\"Guest\""));
                Assert.Equal(10, Count("Red \"0\""));
                GameHarness.Press(Keys.Enter);
            }
            Assert.Equal(Menu.Menus.MainMenu, game.MenuManager.CurrentMenu);

            Guide.SimulateTrialMode = false;
            try
            {
                GameHarness.Press(Keys.Up);
                GameHarness.Press(Keys.Enter);
                GameHarness.Press(Keys.Down);
                GameHarness.Press(Keys.Enter);
                Assert.False(game.GameOver);
                Assert.Equal(BlockBUSTERGame.DifficultyLevels.Normal, game.Difficulty);

                game.Player1Score = 1234;
                // Overwhelming shield damage loses the Normal campaign game; after 3 frames the
                // score is saved as row 10, the top of the Normal rows, and pushes Guest down to
                // row 11.
                game.ActiveLevel.ApplyShieldDamage(1e6f);
                GameHarness.Frames(3);
                saved = ReadFile();
                Assert.Equal(me, saved.scores[10].username);
                Assert.Equal(1234, saved.scores[10].score);
                Assert.Equal("Guest", saved.scores[0].username);
                Assert.Equal("Guest", saved.scores[11].username);

                // Escape leaves the lost game; Enter past the Easy page shows the Normal page,
                // where the new row is drawn in red.
                GameHarness.Press(Keys.Escape);
                GameHarness.Press(Keys.Down);
                GameHarness.Press(Keys.Down);
                GameHarness.Press(Keys.Enter);
                GameHarness.Press(Keys.Enter);
                Assert.Contains("\"High Scores - Normal\"", GameHarness.Screen);
                Assert.Contains("Red \"" + me + "\"", GameHarness.Screen);
                Assert.Contains("Red \"1234\"", GameHarness.Screen);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void QueuedScoresAreMergedIntoTheirDifficultysTenRowsAndSaved()
        {
            // The seeded Easy scores run 900 down to 0 in steps of 100, Normal and Hard run 9 down
            // to 0, every time is 50, and sortid counts 0 to 29.
            HighScores seeded = new HighScores { numscores = 30 };
            foreach (string block in new[] { "E", "N", "H" })
            {
                for (int i = 0; i < 10; i++)
                {
                    int score = block == "E" ? (9 - i) * 100 : 9 - i;
                    seeded.scores.Add(new ScoresLoadMaster { sortid = seeded.scores.Count, username = block + i, score = score, time = 50 });
                }
            }
            BlockBUSTERGame game = StartWithFile(delegate(string file)
            {
                using (FileStream stream = File.Create(file)) new XmlSerializer(typeof(HighScores)).Serialize(stream, seeded);
            });

            // After these inserts the Easy top ten ends with E6 at 300 with time 50; Low matches
            // E6 on both score and time and does not rank above it, so it falls to 11th place.
            game.HighScoresUpdateSave("Ins", 850, 10, BlockBUSTERGame.DifficultyLevels.Easy);      // inserted, E8 and E9 later shifted out
            game.HighScoresUpdateSave("TieFast", 700, 40, BlockBUSTERGame.DifficultyLevels.Easy);  // equal score, shorter time: above E2
            game.HighScoresUpdateSave("TieSlow", 600, 60, BlockBUSTERGame.DifficultyLevels.Easy);  // equal score, longer time: below E3
            game.HighScoresUpdateSave("Low", 300, 50, BlockBUSTERGame.DifficultyLevels.Easy);      // beats no row: dropped
            // Mid ties N4 on score 5, but its time of 0 beats 50, so it sorts above N4.
            game.HighScoresUpdateSave("Mid", 5, 0, BlockBUSTERGame.DifficultyLevels.Normal);
            game.HighScoresUpdateSave("Top", 10, 0, BlockBUSTERGame.DifficultyLevels.Hard);
            // The frames let the game take the queued entries from lNewHighScores and save the
            // file, which is why the queue is empty afterwards.
            GameHarness.Frames(3);

            string[] names = ReadFile().scores.Select(row => row.username).ToArray();
            Assert.Equal(new[] { "E0", "Ins", "E1", "TieFast", "E2", "E3", "TieSlow", "E4", "E5", "E6" }, names.Take(10));
            Assert.Equal(new[] { "N0", "N1", "N2", "N3", "Mid", "N4", "N5", "N6", "N7", "N8" }, names.Skip(10).Take(10));
            Assert.Equal(new[] { "Top", "H0", "H1", "H2", "H3", "H4", "H5", "H6", "H7", "H8" }, names.Skip(20));
            // The score column moves with the name, so row 1 holds Ins with 850.
            Assert.Equal(850, ReadFile().scores[1].score);
            Assert.Empty(game.lNewHighScores);
        }

        [Fact]
        public void AnUnreadableHighScoreFileIsRewrittenWithTheDefaultRows()
        {
            // The XML is cut off in the middle of an element. The game still reports Loaded, keeps
            // 30 rows in memory and overwrites the file with the default Guest rows, numbered 0 to
            // 29.
            BlockBUSTERGame game = StartWithFile(delegate(string file) { File.WriteAllText(file, "<HighScores><scores><Score"); });

            Assert.Equal(BlockBUSTERGame.eXMLFileLoaded.Loaded, game.highscoresloaded);
            Assert.Equal(30, game.HighScoresManager.scores.Count);
            HighScores saved = ReadFile();
            Assert.Equal(30, saved.scores.Count);
            Assert.All(saved.scores, row => Assert.Equal("Guest", row.username));
            Assert.Equal(29, saved.scores[29].sortid);
        }
    }
}
