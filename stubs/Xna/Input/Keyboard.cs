// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.Keyboard. Reads the keys typed in the terminal:
// a key stays down ~150 ms after its last (repeat) press; a key typed with Ctrl also holds LeftControl.
// A terminal sends no Pause key, so a typed P gives Keys.Pause (no binding of the game uses the P key).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private const long HoldMilliseconds = 150;
        private static readonly object sync = new object();
        private static readonly Dictionary<Keys, long> lastPressed = new Dictionary<Keys, long>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static Thread reader;
        private static bool hasSetState;
        private static KeyboardState setState;

        public static KeyboardState GetState()
        {
            lock (sync)
            {
                if (hasSetState) return setState;
                StartReader();
                long now = clock.ElapsedMilliseconds;
                List<Keys> down = new List<Keys>();
                foreach (KeyValuePair<Keys, long> pair in lastPressed)
                    if (now - pair.Value <= HoldMilliseconds) down.Add(pair.Key);
                return new KeyboardState(down.ToArray());
            }
        }

        /// <summary>Stand-in only (tests): from now on GetState returns exactly this state; the terminal is ignored.</summary>
        public static void SetState(KeyboardState state)
        {
            lock (sync) { hasSetState = true; setState = state; }
        }

        private static void StartReader()
        {
            if (reader != null || Console.IsInputRedirected) return;
            reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Name = "Keyboard stand-in";
            reader.Start();
        }

        private static void ReadLoop()
        {
            while (true)
            {
                ConsoleKeyInfo info;
                try { info = Console.ReadKey(true); }
                catch (InvalidOperationException) { return; }
                Keys key = Map(info);
                lock (sync)
                {
                    long now = clock.ElapsedMilliseconds;
                    if (key != Keys.None) lastPressed[key] = now;
                    if ((info.Modifiers & ConsoleModifiers.Control) != 0) lastPressed[Keys.LeftControl] = now;
                }
            }
        }

        private static Keys Map(ConsoleKeyInfo info)
        {
            char c = info.KeyChar;
            if (c == ',' || c == '<') return Keys.OemComma;
            if (c == '.' || c == '>') return Keys.OemPeriod;
            if (c == ' ') return Keys.Space;
            if (c == '\r' || c == '\n') return Keys.Enter;
            if (c == '\b' || c == (char)127) return Keys.Back;
            if (c == (char)27) return Keys.Escape;
            if (c == 'p' || c == 'P') return Keys.Pause;
            if (c >= 'a' && c <= 'z') return (Keys)(c - 'a' + (int)Keys.A);
            if (c >= 'A' && c <= 'Z') return (Keys)(c - 'A' + (int)Keys.A);
            if (c >= '0' && c <= '9') return (Keys)(c - '0' + (int)Keys.D0);
            // ConsoleKey uses the same virtual-key codes as Keys (arrows, F1.., Enter, Escape, Backspace...).
            int code = (int)info.Key;
            if (code > 0 && code < 256 && Enum.IsDefined(typeof(Keys), code)) return (Keys)code;
            return Keys.None;
        }
    }
}
