// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Graphics.GraphicsDevice. Nothing is rendered: the device records,
// per frame, what was drawn (text, sprites, 3D textures, models, free lines such as cues) and on Present prints the
// frame to standard output when it differs from the last frame printed. That text is the game's screen here.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice : IDisposable
    {
        static readonly object frameLock = new object();
        static readonly List<string> lines = new List<string>();
        static readonly Dictionary<string, int> counted = new Dictionary<string, int>();
        static string lastPrinted;
        static int frameNumber;

        // Stand-in only: the text of the last presented frame (its lines, '\n'-separated, without the header).
        public static string LastFrame { get; private set; } = "";

        // Stand-in only: adds a free line to the frame being drawn.
        public static void NoteLine(string line)
        {
            lock (frameLock) lines.Add(line);
        }

        // Lines drawn many times per frame (models, 3D textures) appear once, at their first place, with " xN" if N > 1.
        internal static void NoteCounted(string line)
        {
            lock (frameLock)
            {
                int n;
                if (!counted.TryGetValue(line, out n)) lines.Add(line);
                counted[line] = n + 1;
            }
        }

        public GraphicsDevice()
        {
            RenderState = new RenderState();
            Textures = new TextureCollection();
            Vertices = new VertexStreamCollection();
        }

        public RenderState RenderState { get; private set; }
        public TextureCollection Textures { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void Clear(Color color) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct { NoteTexture(); }
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { NoteTexture(); }

        void NoteTexture()
        {
            if (Textures[0] != null) NoteCounted("texture " + Textures[0].Name);
        }

        // Ends the frame: stores its text in LastFrame, prints it when it differs from the last printed, starts a new one.
        public void Present()
        {
            string text;
            lock (frameLock)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string line in lines)
                {
                    int n;
                    if (sb.Length > 0) sb.Append('\n');
                    sb.Append(line);
                    if (counted.TryGetValue(line, out n) && n > 1) sb.Append(" x").Append(n);
                }
                text = sb.ToString();
                lines.Clear();
                counted.Clear();
                frameNumber++;
                LastFrame = text;
                if (text == lastPrinted) return;
                lastPrinted = text;
            }
            Console.Out.Write("==== frame " + frameNumber + " ====\n" + (text.Length > 0 ? text + "\n" : ""));
            Console.Out.Flush();
        }

        public void Dispose() { }
    }

    // Stand-in for XNA 3.1 RenderState: plain properties with XNA's defaults.
    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
    }

    public sealed class TextureCollection
    {
        readonly Texture[] textures = new Texture[16];
        public Texture this[int index] { get { return textures[index]; } set { textures[index] = value; } }
    }

    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] streams = { new VertexStream(), new VertexStream(), new VertexStream(), new VertexStream() };
        public VertexStream this[int index] { get { return streams[index]; } }
    }

    public sealed class VertexStream
    {
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride) { }
    }
}
