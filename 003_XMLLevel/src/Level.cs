/*
 * Describes one level and rebuilds it from compiled game content: its arena, force field, sky,
 * paddle and ball settings, and its powerup and disable timing. LevelContentReader reads each
 * scalar and vector field in a fixed sequence from the binary stream. It then reads the block list
 * as a nested object, which hands each element to BlockContentReader. The stream carries no field
 * names, so this sequence must match the order the content was written in. Adding or moving a
 * field means changing the reader and the writer together.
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

namespace XMLLevel
{
        /// <summary>
        /// The field initializers only matter when a Level is built some other way, because the
        /// reader below overwrites every field and replaces the blocks list.
        /// </summary>
        [Serializable]
        public class Level
        {
            public int levelid = 0;
            public String levelname = "";
            public int initialstrength = 0;
            public int leveltype = 0;
            public String skycube = "";
            public String forcefield = "";
            public Vector4 forcefieldshieldcolor = new Vector4(0, 0, 0, 0);
            public Vector4 forcefieldwallcolor = new Vector4(0, 0, 0, 0);
            public Vector4 forcefieldwallhitcolor = new Vector4(0, 0, 0, 0);
            public Vector3 arenaminsize = new Vector3(0, 0, 0);
            public Vector3 arenamaxsize = new Vector3(0, 0, 0);
            public int numuniqueblocks = 0;
            public int numblockswide = 0;
            public int numblockshigh = 0;
            public int numblocksdeep = 0;
            public float paddlescale = 0;

            public float ballscale = 0.0f;
            public float ballstrength = 0;

            public Vector3 steepspeedslow = new Vector3(0, 0, 0);
            public Vector3 widespeedslow = new Vector3(0, 0, 0);
            public Vector3 steepspeedfast = new Vector3(0, 0, 0);
            public Vector3 widespeedfast = new Vector3(0, 0, 0);

            public int maxactivepowerups = 0;
            public int mintimebeforepowerup = 0;
            public float powerupfallaccel = 0;
            public Vector2 powerupscale = new Vector2(0, 0);

            public int mintimebeforedisable = 0;
            public int maxactivedisable = 0;
            public float disablefallaccel = 0;

            public float skyrotation = 0;

            public int mintimebeforeattack = 0;

            public List <BlockLoadMaster> blocks = new List<BlockLoadMaster> ();
        }

        public class LevelContentReader : ContentTypeReader<Level>
        {
            /// <summary>
            /// Builds a new Level rather than filling existingInstance. Vectors are read as packed
            /// floats, so a Vector3 such as arenaminsize consumes three singles and a Vector4
            /// colour consumes four.
            /// </summary>
            protected override Level Read(ContentReader input, Level existingInstance)
            {
                Level level = new Level();
                
                level.levelid = input.ReadInt32();
                level.levelname = input.ReadString();
                level.initialstrength = input.ReadInt32();
                level.leveltype = input.ReadInt32();
                level.skycube = input.ReadString();
                level.forcefield = input.ReadString();
                level.forcefieldshieldcolor = input.ReadVector4();
                level.forcefieldwallcolor = input.ReadVector4();
                level.forcefieldwallhitcolor = input.ReadVector4();
                level.arenaminsize = input.ReadVector3();
                level.arenamaxsize = input.ReadVector3();
                level.numuniqueblocks = input.ReadInt32();
                level.numblockswide = input.ReadInt32();
                level.numblockshigh = input.ReadInt32();
                level.numblocksdeep = input.ReadInt32();
                level.paddlescale = input.ReadSingle();
                level.ballscale = input.ReadSingle();
                level.ballstrength = input.ReadSingle();
                level.steepspeedslow = input.ReadVector3();
                level.widespeedslow = input.ReadVector3();
                level.steepspeedfast = input.ReadVector3();
                level.widespeedfast = input.ReadVector3();
                level.maxactivepowerups = input.ReadInt32();
                level.mintimebeforepowerup = input.ReadInt32();
                level.powerupfallaccel = input.ReadSingle();
                level.powerupscale = input.ReadVector2();
                level.mintimebeforedisable = input.ReadInt32();
                level.maxactivedisable = input.ReadInt32();
                level.disablefallaccel =input.ReadSingle();
                level.skyrotation = input.ReadSingle();
                level.mintimebeforeattack = input.ReadInt32();
                // ReadObject reads the list through the type reader registered for
                // List<BlockLoadMaster>, so the block records follow the level's scalar fields in
                // the stream and must be read last. The list read here replaces the one created by
                // the field initializer. Its length comes from the stream, not from
                // numuniqueblocks.
                level.blocks = input.ReadObject<List<BlockLoadMaster>>();

                return (level);
            }
        }
}
