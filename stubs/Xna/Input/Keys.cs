// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.Keys (XNA's values, which are Windows virtual-key codes).
namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0, Back = 8, Enter = 13, Pause = 19, Escape = 27,
        Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40,
        D0 = 48,
        A = 65, D = 68,
        S = 83, W = 87, X = 88,
        F1 = 112,
        LeftControl = 162,
        OemComma = 188, OemPeriod = 190
    }
}
