// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Game. Run() initializes, then runs fixed 60 Hz frames
// (Update, Draw, present) until Exit(). InitializeWithoutLoop() and Tick() are stand-in-only hooks for tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private bool componentsInitialized;
        private bool exitRequested;
        private bool fixedRealTime;
        private readonly Stopwatch realClock = new Stopwatch();
        private TimeSpan lastFrameRealTime;
        private TimeSpan totalGameTime;
        private TimeSpan totalRealTime;
        private readonly GraphicsDevice graphicsDevice;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Components.ComponentAdded += GameComponentAdded;
            Components.ComponentRemoved += GameComponentRemoved;
            // The game makes its own device here; in XNA the device comes from the graphics device
            // service that GraphicsDeviceManager registers.
            graphicsDevice = new GraphicsDevice();
            Content = new ContentManager(Services);
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        public event EventHandler Exiting;

        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsDevice; } }
        /// <summary>
        /// Always true here; XNA reports true only while the game window has focus.
        /// </summary>
        public bool IsActive { get { return true; } }
        public TimeSpan TargetElapsedTime { get; set; }

        public void Run()
        {
            StartUp();
            TimeSpan next = realClock.Elapsed;
            // Each pass runs exactly one Update and one Draw, and a schedule more than 250 ms
            // behind is reset; XNA's fixed time step instead runs extra Updates to catch up.
            while (!exitRequested)
            {
                Tick();
                next += TargetElapsedTime;
                TimeSpan wait = next - realClock.Elapsed;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
                else if (-wait > TimeSpan.FromMilliseconds(250)) next = realClock.Elapsed;
            }
            EndRun();
            UnloadContent();
        }

        /// <summary>Stand-in only (tests): does everything Run does before its loop; every Tick after it
        /// uses a fixed 1/60 s for both elapsed game time and elapsed real time.</summary>
        public void InitializeWithoutLoop()
        {
            fixedRealTime = true;
            StartUp();
        }

        /// <summary>Stand-in only (tests; Run's loop uses it too): runs exactly one frame (Update, Draw, present).</summary>
        public void Tick()
        {
            TimeSpan now = realClock.Elapsed;
            TimeSpan elapsedReal = fixedRealTime ? TargetElapsedTime : now - lastFrameRealTime;
            lastFrameRealTime = now;
            totalRealTime += elapsedReal;
            GameTime gameTime = new GameTime(totalRealTime, elapsedReal, totalGameTime, TargetElapsedTime);
            totalGameTime += TargetElapsedTime;
            Update(gameTime);
            if (BeginDraw())
            {
                Draw(gameTime);
                EndDraw();
            }
        }

        public void Exit()
        {
            if (exitRequested) return;
            exitRequested = true;
            OnExiting(this, EventArgs.Empty);
        }

        private void StartUp()
        {
            realClock.Start();
            Initialize();
            BeginRun();
            lastFrameRealTime = realClock.Elapsed;
        }

        protected virtual void Initialize()
        {
            while (notYetInitialized.Count > 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            componentsInitialized = true;
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void BeginRun() { }
        protected virtual void EndRun() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable component in Components.OfType<IUpdateable>().OrderBy(c => c.UpdateOrder).ToList())
                if (component.Enabled) component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable component in Components.OfType<IDrawable>().OrderBy(c => c.DrawOrder).ToList())
                if (component.Visible) component.Draw(gameTime);
        }

        /// <summary>
        /// Always true here; XNA returns false when the graphics device cannot draw.
        /// </summary>
        protected virtual bool BeginDraw() { return true; }
        protected virtual void EndDraw() { graphicsDevice.Present(); }

        protected virtual void OnExiting(object sender, EventArgs args)
        {
            if (Exiting != null) Exiting(sender, args);
        }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Empty here; XNA's Game disposes its components.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        private void GameComponentAdded(object sender, GameComponentCollectionEventArgs e)
        {
            if (componentsInitialized) e.GameComponent.Initialize();
            else notYetInitialized.Add(e.GameComponent);
        }

        private void GameComponentRemoved(object sender, GameComponentCollectionEventArgs e)
        {
            notYetInitialized.Remove(e.GameComponent);
        }
    }
}
