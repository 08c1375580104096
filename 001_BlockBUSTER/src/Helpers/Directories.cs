/*
 * Builds the game's folder paths from the title location. Levels and HighScores sit under Content,
 * while Content, Sounds and Screenshots sit under the base directory.
 */
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace BlockBUSTER.Helpers
{
    class Directories
    {
        /// <summary>
        /// Read once when the class is first used. Every property recombines its path from this
        /// value on each call.
        /// </summary>
        public static readonly string GameBaseDirectory = StorageContainer.TitleLocation;

        public static string ContentDirectory
        {
            get { return Path.Combine(GameBaseDirectory, "Content"); }
        }
        public static string LevelsDirectory
        {
            get { return Path.Combine(ContentDirectory, "Levels"); }
        }
        public static string HighScoresDirectory
        {
            get { return Path.Combine(ContentDirectory, "HighScores"); }
        }
        public static string SoundsDirectory
        {
            get { return Path.Combine(GameBaseDirectory, "Sounds"); }
        }
        public static string ScreenshotsDirectory
        {
            get { return Path.Combine(GameBaseDirectory, "Screenshots"); }
        }


    }
}
