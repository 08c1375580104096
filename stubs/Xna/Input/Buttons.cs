// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.Buttons and ButtonState (XNA's values).
using System;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released = 0, Pressed = 1 }

    /// <summary>
    /// Defines only part of XNA's flags.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32, LeftStick = 64,
        RightStick = 128, LeftShoulder = 256, RightShoulder = 512, A = 4096, B = 8192,
        X = 16384, Y = 32768
    }
}
