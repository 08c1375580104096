/*
 * Turns gamepad, keyboard and mouse state into per-frame action flags and movement vectors each
 * time the component updates. Initialize stores each action's binding as a pad name, a mouse name
 * and a key. Update turns most flags into press edges by comparing the current snapshot with the
 * previous one, through GetButtonState/GetLastButtonState, keysPressedLastFrame and the mouse
 * helpers. The device snapshots are static fields shared by every instance. sysUpdate, called at
 * the end of Update, shifts current to previous and polls fresh state, so each Update works on
 * input polled during the prior call. Update also claims player 1's controller on a Play press,
 * pauses the game when that pad disconnects, and times out rumble started by GamepadVibrate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BlockBUSTER.Game;

namespace BlockBUSTER.Helpers
{
    /// <summary>
    /// Public flag and vector fields are outputs rewritten during Update, for callers to read
    /// afterwards. Most of them are rewritten only while a first controller is assigned and the
    /// intro is not showing, so outside that window they keep their last values.
    /// </summary>
    public class BBInput : GameComponent
    {
        private static bool mouseDetected = false;
        /// <summary>
        /// Static snapshots shared by all instances: keyboardState and gamePadState hold the latest
        /// poll, keysPressedLastFrame and gamePadStateLastFrame the poll before it. The initializer
        /// polls the keyboard once when the type loads, so the first sysUpdate has a previous
        /// keyboard state to copy.
        /// </summary>
        private static KeyboardState keyboardState = Keyboard.GetState();
        private static List<Keys> keysPressedLastFrame = new List<Keys>();
        /// <summary>
        /// Until the first sysUpdate, every pad entry is a default state: not connected and with
        /// nothing pressed.
        /// </summary>
        private static GamePadState[] gamePadState;
        private static GamePadState[] gamePadStateLastFrame;

        /// <summary>
        /// Most flags are edge-triggered: they are true only on the Update where the bound input
        /// goes from released to pressed. CannonFire also repeats while held, and DisrupterActivate
        /// stays true for as long as its input is held.
        /// </summary>
        public bool AnyExitJustPressed;
        public bool ServeJustPressed;
        public bool ReleaseJustPressed;
        public bool CannonFireJustPressed;
        public bool DisrupterActivateJustPressed;
        public bool PauseJustPressed;
        public bool GameReadyJustPressed;
        public bool GameJoinJustPressed;
        public bool GameStartJustPressed;
        public bool PlayJustPressed;
        public bool BackJustPressed;
        public bool MenuUpJustPressed;
        public bool MenuDownJustPressed;
        public bool MenuUpOrSideJustPressed;
        public bool MenuDownOrSideJustPressed;
        public bool MenuRightJustPressed;
        public bool MenuLeftJustPressed;
        public bool MenuSelectJustPressed;
        public bool MenuBackJustPressed;
        public bool MenuAlternateJustPressed;
        public bool ToggleFPSJustPressed;

        /// <summary>
        /// The movement sums add pad, mouse and keyboard parts. The vPad fields keep the pad part
        /// alone because GetButtonState reads them to let stick deflection act as menu navigation.
        /// </summary>
        public Vector2 PaddleMove;
        public Vector2 vPadPaddleMove;
        public Vector2 vPadCameraMove;
        public Vector2 CameraMove;
        public Vector2 CameraZoom;
        private Vector2 mousecenter;

        public bool AnyButtonPressed;

        /// <summary>
        /// 0 means no controller is assigned; 1-4 map to PlayerIndex One-Four through
        /// GetIndexForPlayerPadle.
        /// </summary>
        public int _1stController; //player 1 controller
        public int _2ndController; //player 2 controller

        /// <summary>
        /// Pad* strings are names matched by GetButtonState/GetLastButtonState or GetStickMovement,
        /// Mouse* strings go to the mouse helpers, and Key* values are tested against the keyboard
        /// snapshot. A pad name with no matching case reads as Released or zero.
        /// </summary>
        private string PadServe;
        private string MouseServe;
        private Keys KeyServe;

        private string PadRelease;
        private string MouseRelease;
        private Keys KeyRelease;

        private string PadCannonFire;
        private string MouseCannonFire;
        private Keys KeyCannonFire;

        private string PadDisrupter;
        private string MouseDisrupter;
        private Keys KeyDisrupter;

        private string PadPause;
        private string MousePause;
        private Keys KeyPause;

        private string PadGameReady;
        private string MouseGameReady;
        private Keys KeyGameReady;

        private string PadGameJoin;
        private string MouseGameJoin;
        private Keys KeyGameJoin;

        private string PadGameStart;
        private string MouseGameStart;
        private Keys KeyGameStart;

        private string PadPlay;
        private string MousePlay;
        private Keys KeyPlay;

        private string PadBack;
        private string MouseBack;
        private Keys KeyBack;

        private string PadMenuUp;
        private string PadMenuUpOrSide;
        private string MouseMenuUp;
        private Keys KeyMenuUp;

        private string PadMenuDown;
        private string PadMenuDownOrSide;
        private string MouseMenuDown;
        private Keys KeyMenuDown;

        private string PadMenuRight;
        private string MouseMenuRight;
        private Keys KeyMenuRight;

        private string PadMenuLeft;
        private string MouseMenuLeft;
        private Keys KeyMenuLeft;

        private string PadMenuSelect;
        private string PadAlternateSelect;
        private string MouseMenuSelect;
        private Keys KeyMenuSelect;

        private string PadMenuBack;
        private string MouseMenuBack;
        private Keys KeyMenuBack;

        private string PadFPS;
        private string MouseFPS;
        private Keys KeyFPS;

        /// <summary>
        /// Movement bindings are strings for every device, since GetKeyboardMovement maps a named
        /// key group rather than a single key.
        /// </summary>
        private string PadPaddleMove;
        private string MousePaddleMove;
        private string KeyPaddleMove;

        private string PadCameraMove;
        private string MouseCameraMove;
        private string KeyCameraMove;

        private string PadCameraZoom;
        private string MouseCameraZoom;
        private string KeyCameraZoom;

        /// <summary>
        /// Milliseconds left before a held fire input fires again; Update sets it to 70 after each
        /// fire and counts it down.
        /// </summary>
        private int keyrepeattimer;
        /// <summary>
        /// Remaining rumble time in milliseconds for player 1 (index 0) and player 2 (index 1);
        /// Update stops that pad's motors when a count drops to zero or below.
        /// </summary>
        private int[] playervibratetimer = new int[2];

        /// <summary>
        /// Initialize runs here, so constructing another instance reallocates the static pad
        /// snapshot arrays and drops whatever they held.
        /// </summary>
        public BBInput(BaseGame game)
            : base(game)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Four slots, one per PlayerIndex, indexed by the zero-based PlayerPadNo computed in
            // Update.
            gamePadState = new GamePadState[4];
            gamePadStateLastFrame = new GamePadState[4];

            // Serve, Release, CannonFire and Disrupter share pad A and left mouse, and several of
            // them share keys, so one press can raise more than one flag in the same Update.
            PadServe = "A";
            MouseServe = "Left";
            KeyServe = Keys.Space;

            PadRelease = "A";
            MouseRelease = "Left";
            KeyRelease = Keys.Space;

            PadCannonFire = "A";
            MouseCannonFire = "Left";
            KeyCannonFire = Keys.LeftControl;

            PadDisrupter = "A";
            MouseDisrupter = "Left";
            KeyDisrupter = Keys.LeftControl;

            PadPause = "Start";
            MousePause = "Center";
            KeyPause = Keys.Pause;

            PadGameReady = "X";
            MouseGameReady = "Left";
            KeyGameReady = Keys.X;

            PadGameJoin = "A";
            MouseGameJoin = "Left";
            KeyGameJoin = Keys.A;

            PadGameStart = "A";
            MouseGameStart = "Left";
            KeyGameStart = Keys.A;

            PadPlay = "Start";
            MousePlay = "Left";
            KeyPlay = Keys.Enter;

            PadBack = "Back";
            MouseBack = "Middle";
            KeyBack = Keys.Escape;

            // The menu up/down pad names are composite and also treat stick deflection as a press.
            // The OrSide variants additionally count left as up and right as down.
            PadMenuUp = "DpadUpStickUp";
            PadMenuUpOrSide = "DpadUpStickUpOrSide";
            MouseMenuUp = "WheelUp";
            KeyMenuUp = Keys.Up;

            PadMenuDown = "DpadDownStickDown";
            PadMenuDownOrSide = "DpadDownStickDownOrSide";
            MouseMenuDown = "WheelDown";
            KeyMenuDown = Keys.Down;

            PadMenuRight = "DpadOrStickRight";
            // GetMouseState reports Released for every name, so these empty mouse bindings never
            // raise a flag.
            MouseMenuRight = "";
            KeyMenuRight = Keys.Right;

            PadMenuLeft = "DpadOrStickLeft";
            MouseMenuLeft = "";
            KeyMenuLeft = Keys.Left;

            PadMenuSelect = "A";
            PadAlternateSelect = "X";
            MouseMenuSelect = "Left";
            KeyMenuSelect = Keys.Enter;

            PadMenuBack = "B";
            MouseMenuBack = "Right";
            KeyMenuBack = Keys.Back;

            // The pad FPS toggle needs LeftShoulder and Y held together. GetButtonState reports
            // the pair as one button, so the edge fires when the second of the two goes down.
            PadFPS = "LeftShoulder+Y";
            MouseFPS = "Left+Right";
            KeyFPS = Keys.F1;

            PadPaddleMove = "LeftStick";
            MousePaddleMove = "Mouse";
            KeyPaddleMove = "DirectionKeys";

            PadCameraMove = "RightStick";
            MouseCameraMove = "Mouse+RightButton";
            KeyCameraMove = "WASD";

            PadCameraZoom = "Shoulders";
            MouseCameraZoom = "MouseWheel";
            KeyCameraZoom = "<>";

            ReInit();
        }

        public void ReInit()
        {
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Cleared first and set again below only if some flag is raised this Update.
            AnyButtonPressed = false;

            // The fire repeat timer counts in real time, while the vibration timers below use game
            // time. TimeSpan.Milliseconds is only the millisecond component, which equals the
            // whole elapsed time for frames shorter than one second.
            if (keyrepeattimer > 0)
            {
                keyrepeattimer -= gameTime.ElapsedRealTime.Milliseconds;
            }

            // Player 1 rumble countdown. Once it reaches zero or below, the motors stop, but only
            // if a first controller is assigned. Example with 16 ms frames: 200 becomes 8 after
            // twelve Updates and -8 on the thirteenth, which stops the motors. The timer then
            // stays non-positive, so this block is skipped until GamepadVibrate sets it again.
            if (playervibratetimer[0] > 0)
            {
                playervibratetimer[0] -= gameTime.ElapsedGameTime.Milliseconds;
                if (playervibratetimer[0] <= 0 && _1stController > 0)
                    GamePad.SetVibration(GetIndexForPlayerPadle(_1stController), 0, 0);
            }

            // Player 2 countdown. Its pad comes from _2ndController, and GetIndexForPlayerPadle
            // maps 0 to PlayerIndex.One.
            if (playervibratetimer[1] > 0)
            {
                playervibratetimer[1] -= gameTime.ElapsedGameTime.Milliseconds;
                if (playervibratetimer[1] <= 0)
                    GamePad.SetVibration(GetIndexForPlayerPadle(_2ndController), 0, 0);
            }


            // Checks the assigned pad on every Update; on disconnect, player 1 loses the
            // controller and the game is paused. With no controller assigned,
            // GetIndexForPlayerPadle(0) yields PlayerIndex.One, so pad One is polled and Pause is
            // set again on every Update while pad One is not connected.
            GamePadState PlayerPad = GamePad.GetState(GetIndexForPlayerPadle(_1stController));
            if (!PlayerPad.IsConnected)
            {
                _1stController = 0;
                Program.myGame.Pause = true;
            }

            // The second controller is cleared on disconnect without pausing.
            if (!GamePad.GetState(GetIndexForPlayerPadle(_2ndController)).IsConnected)
                _2ndController = 0;

            // Zero-based slot into the static pad arrays: controller 3 becomes slot 2, and 0
            // (none) reads slot 0. It is computed once here, so a controller assigned just below
            // is used for pad reads only from the next Update.
            int PlayerPadNo = _1stController;
            if (PlayerPadNo > 0) PlayerPadNo -= 1;

            // Play is evaluated before assignment so that a press can claim the first-controller
            // role. With no controller, this reads pad slot 0, the keyboard and the mouse.
            PlayJustPressed = (GetButtonState(PlayerPadNo, PadPlay) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadPlay) == ButtonState.Released)
            || (keyboardState.IsKeyDown(KeyPlay) && !keysPressedLastFrame.Contains(KeyPlay))
            || (GetMouseState(MousePlay) == ButtonState.Pressed && GetLastMouseState(MousePlay) == ButtonState.Released);

            // With player 1 unassigned, a Play edge on slot 0, the keyboard or the mouse gives
            // controller 1. Otherwise, Start held on slots 1-3 (tested by current state only,
            // lowest slot first) claims controller 2-4 and forces PlayJustPressed. Example: Start
            // held on pad Three only gives _1stController 3. A keyboard claim gives controller 1,
            // which the connection check drops on the next Update unless pad One is connected.
            if (_1stController == 0)
            {
                if (PlayJustPressed)
                { _1stController = 1; }
                else if (GetButtonState(1, PadPlay) == ButtonState.Pressed)
                {
                    _1stController = 2;
                    PlayJustPressed = true;
                }
                else if (GetButtonState(2, PadPlay) == ButtonState.Pressed)
                {
                    _1stController = 3;
                    PlayJustPressed = true;
                }
                else if (GetButtonState(3, PadPlay) == ButtonState.Pressed)
                {
                    _1stController = 4;
                    PlayJustPressed = true;
                }
            }

            // The remaining flags and vectors are refreshed only with a first controller and no
            // intro; otherwise they keep their values from the last Update that ran this block.
            if (_1stController != 0 && !Program.myGame.bShowIntro)
            {
                // The pad parts are stored before the menu flags are computed, because
                // GetButtonState's stick-aware names read vPadPaddleMove and vPadCameraMove from
                // this same Update.
                vPadPaddleMove = GetStickMovement(PlayerPadNo, PadPaddleMove);
                // Mouse movement is always zero, so the sum is pad plus keyboard, and an axis can
                // exceed one. Example: left stick X 1.0 with the Right key held gives X 1.5.
                PaddleMove = vPadPaddleMove + GetMouseMovement(MousePaddleMove) + GetKeyboardMovement(KeyPaddleMove);

                vPadCameraMove = GetStickMovement(PlayerPadNo, PadCameraMove);
                CameraMove = vPadCameraMove + GetMouseMovement(MouseCameraMove) + GetKeyboardMovement(KeyCameraMove);
                // Zoom uses X only, and pad and keys add up. Example: LeftShoulder (-0.5) with
                // period (-0.5) gives X -1.0.
                CameraZoom = GetStickMovement(PlayerPadNo, PadCameraZoom) + GetMouseMovement(MouseCameraZoom) + GetKeyboardMovement(KeyCameraZoom);

                // Any face, Back or Start press on the pad counts, plus the keyboard and mouse
                // Serve bindings. Unlike the flags below, this one is computed even while
                // ShowingExitAds is set.
                AnyExitJustPressed = (GetButtonState(PlayerPadNo, "ABXYBackStart") == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, "ABXYBackStart") == ButtonState.Released)
                || (keyboardState.IsKeyDown(KeyServe) && !keysPressedLastFrame.Contains(KeyServe))
                || (GetMouseState(MouseServe) == ButtonState.Pressed && GetLastMouseState(MouseServe) == ButtonState.Released);

                // While ShowingExitAds is true, the flags in this block are not recomputed and
                // keep their previous values.
                if (!Program.myGame.ShowingExitAds)
                {
                    ServeJustPressed = (GetButtonState(PlayerPadNo, PadServe) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadServe) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyServe) && !keysPressedLastFrame.Contains(KeyServe))
                    || (GetMouseState(MouseServe) == ButtonState.Pressed && GetLastMouseState(MouseServe) == ButtonState.Released);

                    ReleaseJustPressed = (GetButtonState(PlayerPadNo, PadRelease) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadRelease) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyRelease) && !keysPressedLastFrame.Contains(KeyRelease))
                    || (GetMouseState(MouseRelease) == ButtonState.Pressed && GetLastMouseState(MouseRelease) == ButtonState.Released);

                    // Fire repeats while held: a held input counts again once keyrepeattimer has
                    // run out. Example with 16 ms frames: a fire sets 70 at the end of Update, the
                    // next Updates reduce it to 54, 38, 22, 6 and then -10, so a held input fires
                    // about every fifth frame.
                    CannonFireJustPressed = (GetButtonState(PlayerPadNo, PadCannonFire) == ButtonState.Pressed && (GetLastButtonState(PlayerPadNo, PadCannonFire) == ButtonState.Released || keyrepeattimer <= 0))
                    || (keyboardState.IsKeyDown(KeyCannonFire) && (!keysPressedLastFrame.Contains(KeyCannonFire) || keyrepeattimer <= 0))
                    || (GetMouseState(MouseCannonFire) == ButtonState.Pressed && (GetLastMouseState(MouseCannonFire) == ButtonState.Released || keyrepeattimer <= 0));

                    // Level-triggered: true on every Update while the pad, key or mouse input is
                    // held, with no comparison against the last frame.
                    DisrupterActivateJustPressed = GetButtonState(PlayerPadNo, PadDisrupter) == ButtonState.Pressed || keyboardState.IsKeyDown(KeyDisrupter) || GetMouseState(MouseDisrupter) == ButtonState.Pressed;

                    ToggleFPSJustPressed = (GetButtonState(PlayerPadNo, PadFPS) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadFPS) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyFPS) && !keysPressedLastFrame.Contains(KeyFPS))
                    || (GetMouseState(MouseFPS) == ButtonState.Pressed && GetLastMouseState(MouseFPS) == ButtonState.Released);

                    PauseJustPressed = (GetButtonState(PlayerPadNo, PadPause) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadPause) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyPause) && !keysPressedLastFrame.Contains(KeyPause))
                    || (GetMouseState(MousePause) == ButtonState.Pressed && GetLastMouseState(MousePause) == ButtonState.Released);

                    // GameReady uses pad X, the same button as MenuAlternate, so one press raises
                    // both.
                    GameReadyJustPressed = (GetButtonState(PlayerPadNo, PadGameReady) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadGameReady) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyGameReady) && !keysPressedLastFrame.Contains(KeyGameReady))
                    || (GetMouseState(MouseGameReady) == ButtonState.Pressed && GetLastMouseState(MouseGameReady) == ButtonState.Released);

                    GameJoinJustPressed = (GetButtonState(PlayerPadNo, PadGameJoin) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadGameJoin) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyGameJoin) && !keysPressedLastFrame.Contains(KeyGameJoin))
                    || (GetMouseState(MouseGameJoin) == ButtonState.Pressed && GetLastMouseState(MouseGameJoin) == ButtonState.Released);

                    GameStartJustPressed = (GetButtonState(PlayerPadNo, PadGameStart) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadGameStart) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyGameStart) && !keysPressedLastFrame.Contains(KeyGameStart))
                    || (GetMouseState(MouseGameStart) == ButtonState.Pressed && GetLastMouseState(MouseGameStart) == ButtonState.Released);

                    BackJustPressed = (GetButtonState(PlayerPadNo, PadBack) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadBack) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyBack) && !keysPressedLastFrame.Contains(KeyBack))
                    || (GetMouseState(MouseBack) == ButtonState.Pressed && GetLastMouseState(MouseBack) == ButtonState.Released);

                    // Menu up/down also fire when a stick leaves centre, and holding the stick
                    // does not repeat, because the previous snapshot is then deflected too.
                    MenuUpJustPressed = (GetButtonState(PlayerPadNo, PadMenuUp) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuUp) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuUp) && !keysPressedLastFrame.Contains(KeyMenuUp))
                    || (GetMouseState(MouseMenuUp) == ButtonState.Pressed && GetLastMouseState(MouseMenuUp) == ButtonState.Released);

                    MenuDownJustPressed = (GetButtonState(PlayerPadNo, PadMenuDown) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuDown) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuDown) && !keysPressedLastFrame.Contains(KeyMenuDown))
                    || (GetMouseState(MouseMenuDown) == ButtonState.Pressed && GetLastMouseState(MouseMenuDown) == ButtonState.Released);

                    // The keyboard and mouse parts reuse the plain MenuUp and MenuDown bindings;
                    // only the pad side adds the sideways direction.
                    MenuUpOrSideJustPressed = (GetButtonState(PlayerPadNo, PadMenuUpOrSide) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuUpOrSide) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuUp) && !keysPressedLastFrame.Contains(KeyMenuUp))
                    || (GetMouseState(MouseMenuUp) == ButtonState.Pressed && GetLastMouseState(MouseMenuUp) == ButtonState.Released);

                    MenuDownOrSideJustPressed = (GetButtonState(PlayerPadNo, PadMenuDownOrSide) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuDownOrSide) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuDown) && !keysPressedLastFrame.Contains(KeyMenuDown))
                    || (GetMouseState(MouseMenuDown) == ButtonState.Pressed && GetLastMouseState(MouseMenuDown) == ButtonState.Released);

                    MenuRightJustPressed = (GetButtonState(PlayerPadNo, PadMenuRight) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuRight) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuRight) && !keysPressedLastFrame.Contains(KeyMenuRight))
                    || (GetMouseState(MouseMenuRight) == ButtonState.Pressed && GetLastMouseState(MouseMenuRight) == ButtonState.Released);

                    MenuLeftJustPressed = (GetButtonState(PlayerPadNo, PadMenuLeft) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuLeft) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuLeft) && !keysPressedLastFrame.Contains(KeyMenuLeft))
                    || (GetMouseState(MouseMenuLeft) == ButtonState.Pressed && GetLastMouseState(MouseMenuLeft) == ButtonState.Released);

                    MenuSelectJustPressed = (GetButtonState(PlayerPadNo, PadMenuSelect) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuSelect) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuSelect) && !keysPressedLastFrame.Contains(KeyMenuSelect))
                    || (GetMouseState(MouseMenuSelect) == ButtonState.Pressed && GetLastMouseState(MouseMenuSelect) == ButtonState.Released);

                    MenuBackJustPressed = (GetButtonState(PlayerPadNo, PadMenuBack) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadMenuBack) == ButtonState.Released)
                    || (keyboardState.IsKeyDown(KeyMenuBack) && !keysPressedLastFrame.Contains(KeyMenuBack))
                    || (GetMouseState(MouseMenuBack) == ButtonState.Pressed && GetLastMouseState(MouseMenuBack) == ButtonState.Released);

                    // Pad only; the alternate select has no keyboard or mouse part.
                    MenuAlternateJustPressed = (GetButtonState(PlayerPadNo, PadAlternateSelect) == ButtonState.Pressed && GetLastButtonState(PlayerPadNo, PadAlternateSelect) == ButtonState.Released);
                }
            }

            // Menu navigation counts toward AnyButtonPressed only while a menu is shown or the
            // demo runs. The flags read here may be left over from an earlier Update when the
            // block above was skipped.
            if (ServeJustPressed ||
                ReleaseJustPressed ||
                CannonFireJustPressed ||
                DisrupterActivateJustPressed ||
                PauseJustPressed ||
                GameReadyJustPressed ||
                GameJoinJustPressed ||
                GameStartJustPressed ||
                PlayJustPressed ||
                BackJustPressed ||
                ToggleFPSJustPressed ||
                (((Program.myGame.MenuManager.ShowMenu || Program.myGame.MenuManager.RunningDemo) &&
                (MenuUpJustPressed ||
                MenuDownJustPressed ||
                MenuSelectJustPressed ||
                MenuAlternateJustPressed))))
                AnyButtonPressed = true;

            // A Play edge during the intro advances the intro state by two.
            if (PlayJustPressed && Program.myGame.bShowIntro)
                Program.myGame.iShowIntroState += 2;

            // Restarts the repeat delay after every fire, including the repeats themselves, which
            // gives the cadence traced above.
            if (CannonFireJustPressed)
                keyrepeattimer = 70;



            // Polling runs last, so the snapshot taken now is what the next Update reads as
            // current, and this one's becomes last frame.
            sysUpdate();
        }

        /// <summary>
        /// Maps the 1-based controller number to PlayerIndex; any other value, including 0 for
        /// none, falls back to PlayerIndex.One.
        /// </summary>
        public PlayerIndex GetIndexForPlayerPadle(int controllerNumber)
        {
            switch (controllerNumber)
            {
                case 1: return PlayerIndex.One;
                case 2: return PlayerIndex.Two;
                case 3: return PlayerIndex.Three;
                case 4: return PlayerIndex.Four;
            }
            return PlayerIndex.One;
        }

        /// <summary>
        /// Reads a named movement from pad slot Player (0-3), with thumbstick axes from -1 to 1.
        /// RightStick is zeroed while that stick is clicked, and RightStick+Down returns it only
        /// while clicked. Shoulders gives X -0.5 or 0.5, with the left shoulder winning if both are
        /// held. Unknown names give zero.
        /// </summary>
        private Vector2 GetStickMovement(int Player, string cmd)
        {
            Vector2 movement = Vector2.Zero;
            switch (cmd)
            {
                case "LeftStick":
                    movement = gamePadState[Player].ThumbSticks.Left;
                    break;
                case "RightStick":
                    if (gamePadState[Player].Buttons.RightStick == ButtonState.Pressed)
                        movement = Vector2.Zero;
                    else
                    {
                        movement = gamePadState[Player].ThumbSticks.Right;
                    }
                    break;
                case "RightStick+Down":
                    if (gamePadState[Player].Buttons.RightStick == ButtonState.Pressed)
                    {
                        movement = gamePadState[Player].ThumbSticks.Right;
                    }
                    else
                        movement = Vector2.Zero;
                    break;
                case "Shoulders":
                    if (gamePadState[Player].Buttons.LeftShoulder == ButtonState.Pressed)
                        movement = new Vector2(-0.5f, 0);
                    else if (gamePadState[Player].Buttons.RightShoulder == ButtonState.Pressed)
                        movement = new Vector2(0.5f, 0);
                    else
                        movement = Vector2.Zero;
                    break;
            }
            return movement;
        }

        /// <summary>
        /// Returns zero for every name, so mouse bindings add nothing to the movement sums in
        /// Update.
        /// </summary>
        private Vector2 GetMouseMovement(string cmd)
        {
            Vector2 movement = Vector2.Zero;
            return movement;
        }

        /// <summary>
        /// Maps a named key group to ±0.5 per axis from the current keyboard snapshot. When both
        /// keys of an axis are held, the first one tested wins, e.g. Left with Right gives X -0.5.
        /// Up and W give positive Y. The "&lt;&gt;" group drives X only, with comma positive and
        /// period negative.
        /// </summary>
        private Vector2 GetKeyboardMovement(string cmd)
        {
            Vector2 movement = Vector2.Zero;
            switch (cmd)
            {
                case "DirectionKeys":
                    movement.X = keyboardState.IsKeyDown(Keys.Left) ? -0.5f : keyboardState.IsKeyDown(Keys.Right) ? 0.5f : 0;
                    movement.Y = keyboardState.IsKeyDown(Keys.Down) ? -0.5f : keyboardState.IsKeyDown(Keys.Up) ? 0.5f : 0;
                    break;
                case "WASD":
                    movement.X = keyboardState.IsKeyDown(Keys.A) ? -0.5f : keyboardState.IsKeyDown(Keys.D) ? 0.5f : 0;
                    movement.Y = keyboardState.IsKeyDown(Keys.S) ? -0.5f : keyboardState.IsKeyDown(Keys.W) ? 0.5f : 0;
                    break;
                case "<>":
                    movement.X = keyboardState.IsKeyDown(Keys.OemComma) ? 0.5f : keyboardState.IsKeyDown(Keys.OemPeriod) ? -0.5f : 0;
                    movement.Y = 0;
                    break;
            }
            return movement;
        }

        /// <summary>
        /// Reports Released for every name, as does GetLastMouseState, so the mouse terms in
        /// Update's flag expressions never raise a flag.
        /// </summary>
        private ButtonState GetMouseState(string button)
        {
            ButtonState returnState = ButtonState.Released;
            return returnState;
        }

        private ButtonState GetLastMouseState(string button)
        {
            ButtonState returnState = ButtonState.Released;
            return returnState;
        }

        /// <summary>
        /// Reads the current state of a named pad binding for slot Player (0-3); composite names
        /// combine several inputs. A name with no case reads as Released.
        /// </summary>
        private ButtonState GetButtonState(int Player, string button)
        {
            ButtonState returnState = ButtonState.Released;
            switch (button)
            {
                // Pressed if any of the six buttons is down, so an edge needs all six released in
                // the previous snapshot.
                case "ABXYBackStart":
                    if (gamePadState[Player].Buttons.A == ButtonState.Pressed ||
                        gamePadState[Player].Buttons.B == ButtonState.Pressed ||
                        gamePadState[Player].Buttons.X == ButtonState.Pressed ||
                        gamePadState[Player].Buttons.Y == ButtonState.Pressed ||
                        gamePadState[Player].Buttons.Back == ButtonState.Pressed ||
                        gamePadState[Player].Buttons.Start == ButtonState.Pressed)
                        returnState = ButtonState.Pressed;
                    break;
                case "A":
                    returnState = gamePadState[Player].Buttons.A;
                    break;
                case "B":
                    returnState = gamePadState[Player].Buttons.B;
                    break;
                case "X":
                    returnState = gamePadState[Player].Buttons.X;
                    break;
                case "Y":
                    returnState = gamePadState[Player].Buttons.Y;
                    break;
                case "Back":
                    returnState = gamePadState[Player].Buttons.Back;
                    break;
                case "Start":
                    returnState = gamePadState[Player].Buttons.Start;
                    break;
                case "LeftShoulder":
                    returnState = gamePadState[Player].Buttons.LeftShoulder;
                    break;
                case "LeftStick":
                    returnState = gamePadState[Player].Buttons.LeftStick;
                    break;
                case "RightShoulder":
                    returnState = gamePadState[Player].Buttons.RightShoulder;
                    break;
                case "RightStick":
                    returnState = gamePadState[Player].Buttons.RightStick;
                    break;
                // Any trigger pull above zero counts as a press.
                case "RightTrigger":
                    returnState = (gamePadState[Player].Triggers.Right > 0) ? ButtonState.Pressed : ButtonState.Released;
                    break;
                case "LeftTrigger":
                    returnState = (gamePadState[Player].Triggers.Left > 0) ? ButtonState.Pressed : ButtonState.Released;
                    break;
                case "DpadLeft":
                    returnState = gamePadState[Player].DPad.Left;
                    break;
                case "DpadRight":
                    returnState = gamePadState[Player].DPad.Right;
                    break;
                // Stick-aware names check the D-pad first, then any nonzero X or Y in this
                // Update's vPad vectors. Those vectors come from the same slot's left stick and,
                // unless it is clicked, its right stick.
                case "DpadOrStickLeft":
                    returnState = gamePadState[Player].DPad.Left;
                    if (returnState != ButtonState.Pressed && (vPadPaddleMove.X < 0 || vPadCameraMove.X < 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadOrStickRight":
                    returnState = gamePadState[Player].DPad.Right;
                    if (returnState != ButtonState.Pressed && (vPadPaddleMove.X > 0 || vPadCameraMove.X > 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadUp":
                    returnState = gamePadState[Player].DPad.Up;
                    break;
                case "DpadDown":
                    returnState = gamePadState[Player].DPad.Down;
                    break;
                case "DpadUpStickUp":
                    returnState = gamePadState[Player].DPad.Up;
                    if (returnState != ButtonState.Pressed && (vPadPaddleMove.Y > 0 || vPadCameraMove.Y > 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadDownStickDown":
                    returnState = gamePadState[Player].DPad.Down;
                    if (returnState != ButtonState.Pressed && (vPadPaddleMove.Y < 0 || vPadCameraMove.Y < 0))
                        returnState = ButtonState.Pressed;
                    break;
                // Up or left on the D-pad or on either stick counts as a press; the Down variant
                // below treats down or right the same way.
                case "DpadUpStickUpOrSide":
                    returnState = gamePadState[Player].DPad.Up;
                    if (returnState != ButtonState.Pressed) returnState = gamePadState[Player].DPad.Left;
                    if (returnState != ButtonState.Pressed && (vPadPaddleMove.Y > 0 || vPadCameraMove.Y > 0 || vPadPaddleMove.X < 0 || vPadCameraMove.X < 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadDownStickDownOrSide":
                    returnState = gamePadState[Player].DPad.Down;
                    if (returnState != ButtonState.Pressed) returnState = gamePadState[Player].DPad.Right;
                    if (returnState != ButtonState.Pressed && (vPadPaddleMove.Y < 0 || vPadCameraMove.Y < 0 || vPadPaddleMove.X > 0 || vPadCameraMove.X > 0))
                        returnState = ButtonState.Pressed;
                    break;
                // Pressed only while both buttons are down together.
                case "LeftShoulder+Y":
                    returnState = (gamePadState[Player].Buttons.LeftShoulder == ButtonState.Pressed && gamePadState[Player].Buttons.Y == ButtonState.Pressed) ? ButtonState.Pressed : ButtonState.Released;
                    break;
            }
            return returnState;
        }

        /// <summary>
        /// Mirrors GetButtonState against gamePadStateLastFrame. Its stick-aware names read the
        /// previous snapshot's raw thumbsticks, including the right stick while it was clicked,
        /// rather than the vPad vectors.
        /// </summary>
        private ButtonState GetLastButtonState(int Player, string button)
        {
            ButtonState returnState = ButtonState.Released;
            switch (button)
            {
                case "ABXYBackStart":
                    if (gamePadStateLastFrame[Player].Buttons.A == ButtonState.Pressed ||
                        gamePadStateLastFrame[Player].Buttons.B == ButtonState.Pressed ||
                        gamePadStateLastFrame[Player].Buttons.X == ButtonState.Pressed ||
                        gamePadStateLastFrame[Player].Buttons.Y == ButtonState.Pressed ||
                        gamePadStateLastFrame[Player].Buttons.Back == ButtonState.Pressed ||
                        gamePadStateLastFrame[Player].Buttons.Start == ButtonState.Pressed)
                        returnState = ButtonState.Pressed;
                    break;
                case "A":
                    returnState = gamePadStateLastFrame[Player].Buttons.A;
                    break;
                case "B":
                    returnState = gamePadStateLastFrame[Player].Buttons.B;
                    break;
                case "X":
                    returnState = gamePadStateLastFrame[Player].Buttons.X;
                    break;
                case "Y":
                    returnState = gamePadStateLastFrame[Player].Buttons.Y;
                    break;
                case "Back":
                    returnState = gamePadStateLastFrame[Player].Buttons.Back;
                    break;
                case "Start":
                    returnState = gamePadStateLastFrame[Player].Buttons.Start;
                    break;
                case "LeftShoulder":
                    returnState = gamePadStateLastFrame[Player].Buttons.LeftShoulder;
                    break;
                case "LeftStick":
                    returnState = gamePadStateLastFrame[Player].Buttons.LeftStick;
                    break;
                case "RightShoulder":
                    returnState = gamePadStateLastFrame[Player].Buttons.RightShoulder;
                    break;
                case "RightStick":
                    returnState = gamePadStateLastFrame[Player].Buttons.RightStick;
                    break;
                case "RightTrigger":
                    returnState = (gamePadStateLastFrame[Player].Triggers.Right > 0) ? ButtonState.Pressed : ButtonState.Released;
                    break;
                case "LeftTrigger":
                    returnState = (gamePadStateLastFrame[Player].Triggers.Left > 0) ? ButtonState.Pressed : ButtonState.Released;
                    break;
                case "DpadLeft":
                    returnState = gamePadStateLastFrame[Player].DPad.Left;
                    break;
                case "DpadRight":
                    returnState = gamePadStateLastFrame[Player].DPad.Right;
                    break;
                case "DpadOrStickLeft":
                    returnState = gamePadStateLastFrame[Player].DPad.Left;
                    if (returnState != ButtonState.Pressed && (gamePadStateLastFrame[Player].ThumbSticks.Left.X < 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.X < 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadOrStickRight":
                    returnState = gamePadStateLastFrame[Player].DPad.Right;
                    if (returnState != ButtonState.Pressed && (gamePadStateLastFrame[Player].ThumbSticks.Left.X > 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.X > 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadUp":
                    returnState = gamePadStateLastFrame[Player].DPad.Up;
                    break;
                case "DpadDown":
                    returnState = gamePadStateLastFrame[Player].DPad.Down;
                    break;
                case "DpadUpStickUp":
                    returnState = gamePadStateLastFrame[Player].DPad.Up;
                    if (returnState != ButtonState.Pressed && (gamePadStateLastFrame[Player].ThumbSticks.Left.Y > 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.Y > 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadDownStickDown":
                    returnState = gamePadStateLastFrame[Player].DPad.Down;
                    if (returnState != ButtonState.Pressed && (gamePadStateLastFrame[Player].ThumbSticks.Left.Y < 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.Y < 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadUpStickUpOrSide":
                    returnState = gamePadStateLastFrame[Player].DPad.Up;
                    if (returnState != ButtonState.Pressed) returnState = gamePadStateLastFrame[Player].DPad.Left;
                    if (returnState != ButtonState.Pressed && (gamePadStateLastFrame[Player].ThumbSticks.Left.Y > 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.Y > 0 ||
                        gamePadStateLastFrame[Player].ThumbSticks.Left.X < 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.X < 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "DpadDownStickDownOrSide":
                    returnState = gamePadStateLastFrame[Player].DPad.Down;
                    if (returnState != ButtonState.Pressed) returnState = gamePadStateLastFrame[Player].DPad.Right;
                    if (returnState != ButtonState.Pressed && (gamePadStateLastFrame[Player].ThumbSticks.Left.Y < 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.Y < 0 ||
                        gamePadStateLastFrame[Player].ThumbSticks.Left.X > 0 || gamePadStateLastFrame[Player].ThumbSticks.Right.X > 0))
                        returnState = ButtonState.Pressed;
                    break;
                case "LeftShoulder+Y":
                    returnState = (gamePadStateLastFrame[Player].Buttons.LeftShoulder == ButtonState.Pressed && gamePadStateLastFrame[Player].Buttons.Y == ButtonState.Pressed) ? ButtonState.Pressed : ButtonState.Released;
                    break;
            }
            return returnState;
        }

        /// <summary>
        /// Starts rumble on player 1's pad (playerid 1) or player 2's pad (any other id) and sets
        /// how long it lasts, in milliseconds, for Update to stop it. The timer is indexed as
        /// playerid-1, so playerid must be 1 or 2. Nothing happens when vibration is off in
        /// settings or no first controller is assigned, even for player 2.
        /// </summary>
        public void GamepadVibrate(int playerid, string vibrateEvent)
        {
            if (Program.myGame.gamesettings.VibrateOff || _1stController == 0) return;
            // Event names must match the case labels exactly, and an unmatched name starts
            // nothing. Stronger events rumble harder and longer, from 0.2 for 100 ms up to 1.0 for
            // 1000 ms.
            switch (vibrateEvent)
            {
                case "BallHitPaddle":
                    GamePad.SetVibration((playerid == 1) ? GetIndexForPlayerPadle(_1stController) : GetIndexForPlayerPadle(_2ndController), 0.5f, 0.5f);
                    playervibratetimer[playerid - 1] = 200;
                    break;
                case "BlockDestroyed":
                    GamePad.SetVibration((playerid == 1) ? GetIndexForPlayerPadle(_1stController) : GetIndexForPlayerPadle(_2ndController), 0.4f, 0.4f);
                    playervibratetimer[playerid - 1] = 400;
                    break;
                case "BallHitForceField":
                    GamePad.SetVibration((playerid == 1) ? GetIndexForPlayerPadle(_1stController) : GetIndexForPlayerPadle(_2ndController), 0.8f, 0.8f);
                    playervibratetimer[playerid - 1] = 500;
                    break;
                case "FoceFieldDestroyed":
                    GamePad.SetVibration((playerid == 1) ? GetIndexForPlayerPadle(_1stController) : GetIndexForPlayerPadle(_2ndController), 1.0f, 1.0f);
                    playervibratetimer[playerid - 1] = 1000;
                    break;
                case "CaughtPowerUp":
                    GamePad.SetVibration((playerid == 1) ? GetIndexForPlayerPadle(_1stController) : GetIndexForPlayerPadle(_2ndController), 0.2f, 0.2f);
                    playervibratetimer[playerid - 1] = 100;
                    break;
            }
        }

        /// <summary>
        /// Advances the shared snapshots: the old keyboard state becomes keysPressedLastFrame, and
        /// each pad's current state becomes its last-frame state before all four pads are polled.
        /// Being static, it changes state that every instance reads.
        /// </summary>
        internal static void sysUpdate()
        {
            mouseDetected = false;

            // The list must be built before keyboardState is replaced; otherwise it would hold the
            // new poll's keys and no key edge could ever be seen.
            keysPressedLastFrame = new List<Keys>(keyboardState.GetPressedKeys());
            keyboardState = Keyboard.GetState();

            gamePadStateLastFrame[0] = gamePadState[0];
            gamePadState[0] = GamePad.GetState(PlayerIndex.One);

            gamePadStateLastFrame[1] = gamePadState[1];
            gamePadState[1] = GamePad.GetState(PlayerIndex.Two);

            gamePadStateLastFrame[2] = gamePadState[2];
            gamePadState[2] = GamePad.GetState(PlayerIndex.Three);

            gamePadStateLastFrame[3] = gamePadState[3];
            gamePadState[3] = GamePad.GetState(PlayerIndex.Four);
        }
    }
}
