/*
 * Loads hand-written XML files from a Data folder through ContentManager and checks that every
 * field of a Level, its blocks and a HighScores table comes back with the exact value and type
 * written in the file. Each test builds its own ContentManager, loads by absolute path and
 * compares fields either singly or grouped into arrays. Grouping means one failed assertion prints
 * the whole group, such as all four block counts, rather than only the first field that differs.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using XMLHighScores;
using XMLLevel;
using Xunit;

namespace BlockBUSTER.Tests
{
    /// <summary>
    /// The two content libraries: XML content in tests/BlockBUSTER.Tests/Data loads through
    /// ContentManager and comes back through the project's own ContentTypeReaders.
    /// </summary>
    public class ContentLibraryTests
    {
        static string DataFile(string name)
        {
            // Resolves against AppContext.BaseDirectory, not the working directory, so the Data
            // folder has to sit beside the test assembly; "TestLevel" becomes
            // <base>/Data/TestLevel, passed on without an extension.
            return Path.Combine(AppContext.BaseDirectory, "Data", name);
        }

        [Fact]
        public void LevelLoadsFieldForFieldThroughLevelAndBlockReaders()
        {
            Level level = new ContentManager(null).Load<Level>(DataFile("TestLevel"));

            Assert.Equal(7, level.levelid);
            Assert.Equal("Test Level", level.levelname);
            Assert.Equal(120, level.initialstrength);
            Assert.Equal(3, level.leveltype);
            Assert.Equal("TestSkyCube", level.skycube);
            Assert.Equal("TestForceField", level.forcefield);
            // The colour channels come back as the raw 0 to 255 numbers from the file, not scaled
            // to 0..1; (0, 128, 255, 96) is expected as written.
            Assert.Equal(new Vector4(0, 128, 255, 96), level.forcefieldshieldcolor);
            Assert.Equal(new Vector4(1, 2, 3, 4), level.forcefieldwallcolor);
            Assert.Equal(new Vector4(255, 254, 253, 252), level.forcefieldwallhitcolor);
            // Negative and fractional components in the arena bounds check that the sign and the
            // decimal part both survive reading.
            Assert.Equal(new Vector3(-8, -7.5f, -9), level.arenaminsize);
            Assert.Equal(new Vector3(8, 7.5f, 9), level.arenamaxsize);
            // The order is fixed: unique block types, then blocks wide, high and deep, matching
            // the order of the expected numbers.
            Assert.Equal(new[] { 2, 5, 3, 5 }, new[] { level.numuniqueblocks, level.numblockswide, level.numblockshigh, level.numblocksdeep });
            Assert.Equal(new[] { 1.7f, 0.5f, 10.25f }, new[] { level.paddlescale, level.ballscale, level.ballstrength });
            Assert.Equal(new Vector3(1.2f, -3.5f, 1.2f), level.steepspeedslow);
            Assert.Equal(new Vector3(2.4f, -3, 2.4f), level.widespeedslow);
            Assert.Equal(new Vector3(1.8f, -5, 1.8f), level.steepspeedfast);
            Assert.Equal(new Vector3(3.5f, -4, 3.5f), level.widespeedfast);
            Assert.Equal(new[] { 3, 12000, 25000, 2, 40000 },
                new[] { level.maxactivepowerups, level.mintimebeforepowerup, level.mintimebeforedisable, level.maxactivedisable, level.mintimebeforeattack });
            Assert.Equal(new[] { 1.5f, 0.8f, 0.25f }, new[] { level.powerupfallaccel, level.disablefallaccel, level.skyrotation });
            Assert.Equal(new Vector2(1.25f, 0.75f), level.powerupscale);

            // Two block entries, the same as numuniqueblocks above.
            Assert.Equal(2, level.blocks.Count);
            BlockLoadMaster b0 = level.blocks[0], b1 = level.blocks[1];
            // Comparing object arrays compares boxed values, so 10f only matches if strength reads
            // back as a float, and 0 or true only match as an int or a bool; each position lines
            // up with the field list on the next lines.
            Assert.Equal(new object[] { 0, "shuttle01", "steelblock", 10f, new Vector4(255, 128, 0, 255), "destroy", "BigExplosion", "disable", true, 2, 0, -3, 3, 0.75f, 0.7f },
                new object[] { b0.blockid, b0.modelname, b0.unbreakablemodelname, b0.strength, b0.particleexplosioncolor, b0.particleexplosiontexture,
                    b0.particlebigexplosiontexture, b0.disableexplosiontexture, b0.enablefast, b0.skipincwidth, b0.skipincdepth,
                    b0.unbreakableskipincwidth, b0.unbreakableskipincdepth, b0.blockscale, b0.unbreakablescale });
            // The second block holds the opposite cases to the first: enablefast false and
            // negative skip increments.
            Assert.Equal(new object[] { 1, "spacefighter03", "crystal01", 20.5f, new Vector4(64, 128, 255, 200), "smallboom", "bigboom", "fizzle", false, -2, -2, 0, 0, 0.6f, 0.65f },
                new object[] { b1.blockid, b1.modelname, b1.unbreakablemodelname, b1.strength, b1.particleexplosioncolor, b1.particleexplosiontexture,
                    b1.particlebigexplosiontexture, b1.disableexplosiontexture, b1.enablefast, b1.skipincwidth, b1.skipincdepth,
                    b1.unbreakableskipincwidth, b1.unbreakableskipincdepth, b1.blockscale, b1.unbreakablescale });
        }

        [Fact]
        public void HighScoreTableLoadsThroughHighScoresAndScoresReaders()
        {
            HighScores table = new ContentManager(null).Load<HighScores>(DataFile("TestHighScores"));

            // numscores is the count stored in the file and scores.Count is the number of rows
            // read; both are 3 here.
            Assert.Equal(3, table.numscores);
            Assert.Equal(3, table.scores.Count);
            // ConvertAll pulls one column from every row, so each assertion also checks that the
            // rows keep their order from the file.
            Assert.Equal(new[] { 1, 2, 3 }, table.scores.ConvertAll(s => s.sortid).ToArray());
            Assert.Equal(new[] { "Ace Pilot", "Wingman", "Rookie" }, table.scores.ConvertAll(s => s.username).ToArray());
            Assert.Equal(new[] { 98765, 4321, 10 }, table.scores.ConvertAll(s => s.score).ToArray());
            Assert.Equal(new[] { 123.5f, 61.25f, 0.5f }, table.scores.ConvertAll(s => s.time).ToArray());
        }
    }
}
