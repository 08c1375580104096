// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Graphics.SpriteFont. A placeholder font: every character is
// 12 pixels wide and lines are 24 pixels apart.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        internal SpriteFont() { LineSpacing = 24; }

        public int LineSpacing { get; set; }
        public float Spacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            string[] rows = (text ?? "").Split('\n');
            int widest = 0;
            foreach (string row in rows) widest = Math.Max(widest, row.TrimEnd('\r').Length);
            return new Vector2(widest * (12 + Spacing), rows.Length * LineSpacing);
        }
    }
}
