// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.KeyboardState (a set of keys held down).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Has no IsKeyUp or key indexer, which XNA's KeyboardState provides.
    /// </summary>
    public struct KeyboardState
    {
        private ulong k0, k1, k2, k3; // one bit per key code 0..255

        public KeyboardState(params Keys[] keys)
        {
            k0 = k1 = k2 = k3 = 0;
            if (keys != null)
                foreach (Keys key in keys) Set(key);
        }

        private void Set(Keys key)
        {
            int c = (int)key & 255;
            ulong bit = 1UL << (c & 63);
            switch (c >> 6) { case 0: k0 |= bit; break; case 1: k1 |= bit; break; case 2: k2 |= bit; break; default: k3 |= bit; break; }
        }

        public bool IsKeyDown(Keys key)
        {
            int c = (int)key & 255;
            ulong w = (c >> 6) == 0 ? k0 : (c >> 6) == 1 ? k1 : (c >> 6) == 2 ? k2 : k3;
            return (w & (1UL << (c & 63))) != 0;
        }

        public Keys[] GetPressedKeys()
        {
            List<Keys> keys = new List<Keys>();
            for (int c = 1; c < 256; c++)
                if (IsKeyDown((Keys)c)) keys.Add((Keys)c);
            return keys.ToArray();
        }

        public static bool operator ==(KeyboardState a, KeyboardState b) { return a.k0 == b.k0 && a.k1 == b.k1 && a.k2 == b.k2 && a.k3 == b.k3; }
        public static bool operator !=(KeyboardState a, KeyboardState b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is KeyboardState && this == (KeyboardState)obj; }
        public override int GetHashCode() { return (k0 ^ k1 ^ k2 ^ k3).GetHashCode(); }
    }
}
