using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The game keeps static state (Program.myGame, input snapshots, sounds), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlockBUSTER.Tests
{
    /// <summary>
    /// Starts the real BlockBUSTERGame as Program.Main does, without the blocking loop, and drives it
    /// through the XNA stand-in: keys, fixed 60 Hz frames and the printed screen.
    /// </summary>
    static class GameHarness
    {
        public static BlockBUSTERGame Game
        {
            get { return Program.myGame; }
        }

        public static string Screen
        {
            get { return GraphicsDevice.LastFrame; }
        }

        /// <summary>
        /// A fresh game with its storage in a new temp folder, one pad on PlayerIndex.One, no key down.
        /// </summary>
        public static BlockBUSTERGame Start()
        {
            string storage = Path.Combine(Path.GetTempPath(), "bbtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(storage);
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", storage);
            Keyboard.SetState(new KeyboardState());
            GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
            Program.myGame = new BlockBUSTERGame();
            Program.myGame.InitializeWithoutLoop();
            return Program.myGame;
        }

        /// <summary>
        /// Starts the game and ends the intro with Enter, as a player does.
        /// </summary>
        public static BlockBUSTERGame StartAtMainMenu()
        {
            Start();
            Frames(5);
            Press(Keys.Enter);
            return Program.myGame;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Program.myGame.Tick();
            }
        }

        /// <summary>
        /// Main menu > Training > difficulty (0 Easy, 1 Normal, 2 Hard) > mission (0 Boot Camp,
        /// 1 Special Forces, 2 Tactical Warfare), as a player picks it. The level then waits for its serve.
        /// </summary>
        public static BlockBUSTERGame StartTraining(int difficulty, int mission)
        {
            BlockBUSTERGame game = StartAtMainMenu();
            Press(Keys.Enter);
            for (int i = 0; i < difficulty; i++)
            {
                Press(Keys.Down);
            }
            Press(Keys.Enter);
            for (int i = 0; i < mission; i++)
            {
                Press(Keys.Down);
            }
            Press(Keys.Enter);
            Assert.False(game.MenuManager.ShowMenu);
            Assert.Equal(mission + 1, game.LevelId);
            return game;
        }

        /// <summary>
        /// Space once the serve delay has run out.
        /// </summary>
        public static void Serve()
        {
            Frames(100);
            Press(Keys.Space);
            Assert.False(Program.myGame.NewLevel);
        }

        /// <summary>
        /// Holds the keys down for the given frames, then lets go for two.
        /// </summary>
        public static void Hold(int frames, params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            Frames(frames);
            Keyboard.SetState(new KeyboardState());
            Frames(2);
        }

        /// <summary>
        /// Holds the keys down for two frames, then lets go for two.
        /// </summary>
        public static void Press(params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            Frames(2);
            Keyboard.SetState(new KeyboardState());
            Frames(2);
        }
    }
}
