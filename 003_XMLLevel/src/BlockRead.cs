/*
 * Holds the settings for one kind of level block and rebuilds them from compiled game content.
 * BlockContentReader creates a fresh BlockLoadMaster and fills its fifteen fields straight from
 * the binary stream. Because the stream stores no field names, the order and type of each read
 * must match exactly what the content writer stored. Level's reader reaches this reader through
 * its list of blocks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XMLLevel
{
    [Serializable]
    public class BlockLoadMaster
    {
        public int blockid = 0;
        public String modelname;
        public string unbreakablemodelname;
        public float strength = 0;
        public Vector4 particleexplosioncolor = new Vector4();
        public String particleexplosiontexture;
        public String particlebigexplosiontexture;
        public String disableexplosiontexture;

        public bool enablefast = false;
        public int skipincwidth = 0;
        public int skipincdepth = 0;
        public int unbreakableskipincwidth = 0;
        public int unbreakableskipincdepth = 0;
        public float blockscale = 0;
        public float unbreakablescale = 0;

    }

    public class BlockContentReader : ContentTypeReader<BlockLoadMaster>
    {
        /// <summary>
        /// Ignores existingInstance and always returns a new object. A read that is out of place
        /// shifts every later field, so reordering or retyping one line yields wrong values or an
        /// end-of-stream error further on.
        /// </summary>
        protected override BlockLoadMaster Read(ContentReader input, BlockLoadMaster existingInstance)
        {
            BlockLoadMaster block = new BlockLoadMaster();

            block.blockid = input.ReadInt32();
            block.modelname = input.ReadString ();
            block.unbreakablemodelname = input.ReadString ();
            block.strength = input.ReadSingle();
            block.particleexplosioncolor = input.ReadVector4();
            block.particleexplosiontexture = input.ReadString();
            block.particlebigexplosiontexture = input.ReadString();
            block.disableexplosiontexture = input.ReadString();
            block.enablefast = input.ReadBoolean();
            block.skipincwidth = input.ReadInt32();
            block.skipincdepth = input.ReadInt32();
            block.unbreakableskipincwidth = input.ReadInt32();
            block.unbreakableskipincdepth = input.ReadInt32();
            block.blockscale = input.ReadSingle();
            block.unbreakablescale = input.ReadSingle();
            return (block);
        }
    }
}
