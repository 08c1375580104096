// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.GamePadState and its parts
// (GamePadButtons, GamePadDPad, GamePadThumbSticks, GamePadTriggers).
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Has no BigButton property, which XNA's GamePadButtons has.
    /// </summary>
    public struct GamePadButtons
    {
        private Buttons buttons;

        public GamePadButtons(Buttons buttons) { this.buttons = buttons; }

        private ButtonState Get(Buttons b) { return (buttons & b) != 0 ? ButtonState.Pressed : ButtonState.Released; }
        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }
        public ButtonState Start { get { return Get(Buttons.Start); } }
        public ButtonState LeftShoulder { get { return Get(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(Buttons.RightShoulder); } }
        public ButtonState LeftStick { get { return Get(Buttons.LeftStick); } }
        public ButtonState RightStick { get { return Get(Buttons.RightStick); } }
    }

    public struct GamePadDPad
    {
        private ButtonState up, down, left, right;

        public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
        {
            up = upValue; down = downValue; left = leftValue; right = rightValue;
        }

        public ButtonState Up { get { return up; } }
        public ButtonState Down { get { return down; } }
        public ButtonState Left { get { return left; } }
        public ButtonState Right { get { return right; } }
    }

    public struct GamePadThumbSticks
    {
        private Vector2 left, right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick) { left = leftThumbstick; right = rightThumbstick; }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        private float left, right;

        public GamePadTriggers(float leftTrigger, float rightTrigger) { left = leftTrigger; right = rightTrigger; }

        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    /// <summary>
    /// Lacks XNA's IsButtonDown, IsButtonUp and PacketNumber members, and its equality operators.
    /// </summary>
    public struct GamePadState
    {
        private bool connected;
        private GamePadThumbSticks thumbSticks;
        private GamePadTriggers triggers;
        private GamePadButtons buttons;
        private GamePadDPad dPad;

        public GamePadState(GamePadThumbSticks thumbSticks, GamePadTriggers triggers, GamePadButtons buttons, GamePadDPad dPad)
        {
            connected = true;
            this.thumbSticks = thumbSticks; this.triggers = triggers; this.buttons = buttons; this.dPad = dPad;
        }

        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            Buttons all = 0;
            if (buttons != null) foreach (Buttons b in buttons) all |= b;
            connected = true;
            thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            triggers = new GamePadTriggers(leftTrigger, rightTrigger);
            this.buttons = new GamePadButtons(all);
            dPad = new GamePadDPad(Pressed(all, Input.Buttons.DPadUp), Pressed(all, Input.Buttons.DPadDown),
                Pressed(all, Input.Buttons.DPadLeft), Pressed(all, Input.Buttons.DPadRight));
        }

        private static ButtonState Pressed(Buttons all, Buttons b) { return (all & b) != 0 ? ButtonState.Pressed : ButtonState.Released; }

        public bool IsConnected { get { return connected; } }
        public GamePadButtons Buttons { get { return buttons; } }
        public GamePadDPad DPad { get { return dPad; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }
    }
}
