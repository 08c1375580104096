// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.Mouse and MouseState. Nothing is pressed, the pointer stays at 0,0.
namespace Microsoft.Xna.Framework.Input
{
    public struct MouseState
    {
        public int X { get { return 0; } }
        public int Y { get { return 0; } }
        public int ScrollWheelValue { get { return 0; } }
        public ButtonState LeftButton { get { return ButtonState.Released; } }
        public ButtonState MiddleButton { get { return ButtonState.Released; } }
        public ButtonState RightButton { get { return ButtonState.Released; } }
        public ButtonState XButton1 { get { return ButtonState.Released; } }
        public ButtonState XButton2 { get { return ButtonState.Released; } }
    }

    public static class Mouse
    {
        public static MouseState GetState() { return new MouseState(); }
        public static void SetPosition(int x, int y) { }
    }
}
