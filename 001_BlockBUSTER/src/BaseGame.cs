using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BlockBUSTER.Graphics;
using BlockBUSTER.Sounds;

namespace BlockBUSTER
{
    /// <summary>
    /// Base class of the game. Holds the screen size and the scaling from 800x600 and 1024x768
    /// layouts, the shared device, content and matrices, and the helpers that collect text,
    /// sprites and lines during a frame.
    /// </summary>
    public class BaseGame : Microsoft.Xna.Framework.Game
    {
        #region Variables

        /// <summary>
        /// Render callback handed to the shadow mapping passes.
        /// </summary>
        public delegate void RenderHandler();

        /// <summary>
        /// Screen size. The layouts are written for 800x600 (XToRes800, YToRes600) and for
        /// 1024x768 (XToRes, YToRes) and scaled to this size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float aspectRatio = (float)width / (float)height;

        static ContentManager content;
        static GraphicsDevice device;
        GraphicsDeviceManager graphics;

        static Matrix worldMatrix = Matrix.Identity;
        static Matrix viewMatrix = Matrix.Identity;
        static Matrix inverseViewMatrix = Matrix.Identity;
        static Matrix projectionMatrix = Matrix.CreatePerspectiveFieldOfView(
            MathHelper.PiOver4, aspectRatio, 0.1f, 1000.0f);

        /// <summary>
        /// Direction the light shines in, normalized.
        /// </summary>
        public static Vector3 LightDirection = Vector3.Normalize(new Vector3(-1, -1, -1));

        static float totalTimeMs = 0;

        protected static TextureFont font;
        protected static LineManager2D lineManager2D;
        protected static LineManager3D lineManager3D;
        static MeshRenderManager meshRenderManager = new MeshRenderManager();
        #endregion

        #region Properties

        public static int Width
        {
            get { return width; }
        }
        public static int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Hides Game.Content so that every class can load through BaseGame.Content.
        /// </summary>
        public static new ContentManager Content
        {
            get { return content; }
        }
        public static GraphicsDevice Device
        {
            get { return device; }
        }

        public static Matrix WorldMatrix
        {
            get { return worldMatrix; }
            set { worldMatrix = value; }
        }
        /// <summary>
        /// Setting the view matrix also updates InverseViewMatrix.
        /// </summary>
        public static Matrix ViewMatrix
        {
            get { return viewMatrix; }
            set
            {
                viewMatrix = value;
                inverseViewMatrix = Matrix.Invert(value);
            }
        }
        public static Matrix InverseViewMatrix
        {
            get { return inverseViewMatrix; }
        }
        public static Matrix ProjectionMatrix
        {
            get { return projectionMatrix; }
            set { projectionMatrix = value; }
        }

        /// <summary>
        /// Game time in milliseconds since the start, advanced in Update.
        /// </summary>
        public static float TotalTimeMs
        {
            get { return totalTimeMs; }
        }

        public static MeshRenderManager MeshRenderManager
        {
            get { return meshRenderManager; }
        }
        #endregion

        #region Resolution scaling

        /// <summary>
        /// Converts an x position on an 800 wide screen to this screen.
        /// </summary>
        public static int XToRes800(int x)
        {
            return x * width / 800;
        }
        /// <summary>
        /// Converts a y position on a 600 high screen to this screen.
        /// </summary>
        public static int YToRes600(int y)
        {
            return y * height / 600;
        }
        /// <summary>
        /// Converts an x position on a 1024 wide screen to this screen.
        /// </summary>
        public static int XToRes(int x)
        {
            return x * width / 1024;
        }
        /// <summary>
        /// Converts a y position on a 768 high screen to this screen.
        /// </summary>
        public static int YToRes(int y)
        {
            return y * height / 768;
        }
        #endregion

        /// <summary>
        /// Content and Device are ready once the constructor returns, because derived classes
        /// build textures and models right after base.Initialize.
        /// </summary>
        public BaseGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            content = base.Content;
            content.RootDirectory = "Content";
            device = GraphicsDevice;
        }

        protected override void Initialize()
        {
            device = GraphicsDevice;
            font = new TextureFont();
            lineManager2D = new LineManager2D();
            lineManager3D = new LineManager3D();
            base.Initialize();
        }

        /// <summary>
        /// Advances TotalTimeMs and pumps the sound engine.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            totalTimeMs += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            Sound.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// The derived Draw draws the scene and flushes text and sprites itself; this draws
        /// anything queued after that, then presents.
        /// </summary>
        protected override void EndDraw()
        {
            font.WriteAll();
            SpriteHelper.DrawSprites(width, height);
            base.EndDraw();
        }

        /// <summary>
        /// Hands the line to the 3D line manager.
        /// </summary>
        public static void DrawLine(Vector3 startPoint, Vector3 endPoint, Color color)
        {
            lineManager3D.AddLine(startPoint, endPoint, color);
        }

        public static void ClearBackground()
        {
            device.Clear(Color.Black);
        }

        /// <summary>
        /// Nothing renders to a texture here, so the back buffer is always the target.
        /// </summary>
        public static void ResetRenderTarget(bool fullResetToBackBuffer)
        {
        }

        public static void EnableAlphaBlending()
        {
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }

        public static void DisableAlphaBlending()
        {
            device.RenderState.AlphaBlendEnable = false;
        }
    }
}
