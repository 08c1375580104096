/*
 * Loads a high-score table from compiled XNA content. HighScoresContentReader reads a count and
 * then a list of entries, and ReadObject is expected to hand each entry to ScoresContentReader.
 * The reads are positional, so they must follow the order the data was written in.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;


namespace XMLHighScores
{
    [Serializable]
    public class HighScores
    {
        public int numscores;
        public List<ScoresLoadMaster> scores = new List<ScoresLoadMaster>();
    }

    public class HighScoresContentReader : ContentTypeReader<HighScores>
    {
        protected override HighScores Read(ContentReader input, HighScores existingInstance)
        {
            HighScores highScores = new HighScores();
            // The count is read before the list. Nothing compares numscores with scores.Count, so
            // the two can disagree.
            highScores.numscores = input.ReadInt32();
            highScores.scores = input.ReadObject<List<ScoresLoadMaster>>();
            return highScores;
        }
    }

    [Serializable]
    public class ScoresLoadMaster
    {
        public int sortid;
        public string username;
        public int score;
        public float time;
    }

    public class ScoresContentReader : ContentTypeReader<ScoresLoadMaster>
    {
        protected override ScoresLoadMaster Read(ContentReader input, ScoresLoadMaster existingInstance)
        {
            ScoresLoadMaster Entry = new ScoresLoadMaster();
            // Each entry is read in a fixed binary order: int, string, int, then float. Changing
            // this order without changing the writer misreads every entry.
            Entry.sortid = input.ReadInt32();
            Entry.username = input.ReadString();
            Entry.score = input.ReadInt32();
            Entry.time = input.ReadSingle();
            return Entry;
        }
    }
}
