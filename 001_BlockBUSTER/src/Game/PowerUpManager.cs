/*
 * Runs the game's power-ups: items dropped into the arena fall each frame and are either caught by
 * a paddle or lost below the arena, and caught items become timed effects. ReleasePU puts a sprite
 * into the falling list. Update moves each item, tests it against both paddles' bounding boxes and
 * passes catches to Add, which calls Cleanup to undo the slot's running effect before setting
 * flags or factors on a paddle, the ball, the rotating camera or the level. Two slots,
 * ActivePowerUp1 and ActivePowerUp2, hold the running effects, and Update counts their timers down
 * through UpdateActivePowerUps. Draw renders the falling sprites with shadows and shows slot 1's
 * icon, seconds left and name; a bomb that drops past the bottom damages the shield through
 * PowerMissed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using BlockBUSTER.Helpers;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// Update and Draw both return early while exit ads show or a non-demo menu is open, so falling
    /// items stop moving and vanish from view at the same time.
    /// </summary>
    public class PowerUpManager : DrawableGameComponent
    {
        #region variables

        /// <summary>
        /// Items currently falling. Update replaces it each frame with a new list holding only the
        /// survivors, and ReInit swaps in an empty one.
        /// </summary>
        List<sPowerUps> lFallingPowerUps;

        /// <summary>
        /// Animated sprites drawn while an item falls; ReleasePU copies one into SpritePU according
        /// to the type.
        /// </summary>
        private Graphics.AnimatedTexture ShockWavePU;
        private Graphics.AnimatedTexture CannonPU;
        private Graphics.AnimatedTexture SpinnerPU;
        private Graphics.AnimatedTexture JammerPU;
        private Graphics.AnimatedTexture DisrupterPU;
        private Graphics.AnimatedTexture AdrenalinPU;
        private Graphics.AnimatedTexture InhibitorsPU;
        private Graphics.AnimatedTexture MagnificationPU;
        private Graphics.AnimatedTexture HackerPU;
        private Graphics.AnimatedTexture EnergizerPU;
        private Graphics.AnimatedTexture EnergyPU;
        private Graphics.AnimatedTexture BombPU;

        /// <summary>
        /// Still textures that Add puts into TActivePU, drawn as the on-screen icon while an effect
        /// runs.
        /// </summary>
        private Graphics.Texture TShockWavePU;
        private Graphics.Texture TCannonPU;
        private Graphics.Texture TSpinnerPU;
        private Graphics.Texture TJammerPU;
        private Graphics.Texture TDisrupterPU;
        private Graphics.Texture TAdrenalinPU;
        private Graphics.Texture TInhibitorsPU;
        private Graphics.Texture TMagnificationPU;
        private Graphics.Texture THackerPU;
        private Graphics.Texture TEnergizerPU;
        private Graphics.Texture TEnergyPU;
        private Graphics.Texture TBombPU;

        private float SpriteDropSpeedPerSecond = 1.0f;

        public static int NumPowerUps = 11;

        /// <summary>
        /// NONE marks an empty slot, and Cleanup resets every effect when it finds one. Add relies
        /// on the order: Adrenalin through Energizer (6 to 10) is the range it treats as shared
        /// effects.
        /// </summary>
        public enum ePowerTypes
        {
            NONE = 0,
            ShockWave = 1,
            Cannon = 2,
            Spinner = 3,
            Jammer = 4,
            Disrupter = 5,
            Adrenalin = 6,
            Inhibitors = 7,
            Magnification = 8,
            Hacker = 9,
            Energizer = 10,
            Energy = 11,
            Bomb = 12
        }

        /// <summary>
        /// One power-up, used both for items in the falling list and for the two active slots.
        /// Falling items need SpritePU and location; active ones use duration, TActivePU, PlayerId
        /// and name.
        /// </summary>
        public struct sPowerUps
        {
            public ePowerTypes PowerUpType;
            public Graphics.AnimatedTexture SpritePU;
            public float duration;          // milliseconds
            /// <summary>
            /// World transform. Its translation (M41, M42, M43) is the position used for movement,
            /// catch tests and billboards.
            /// </summary>
            public Matrix location;
            /// <summary>
            /// A falling item stays in the list only while this is true; Update sets it false on a
            /// catch or a miss.
            /// </summary>
            public bool active;
            public Graphics.Texture TActivePU;
            public int PlayerId; // 0 is both players, 1 is player 1, 2 is player 2
            public string name;
        }

        /// <summary>
        /// Running-effect slots. Being structs, they are copied on assignment, so the timer code
        /// takes them by ref to write changes back. Draw shows only slot 1.
        /// </summary>
        public sPowerUps ActivePowerUp1, ActivePowerUp2;

        /// <summary>
        /// Shadow billboards are drawn at half the level's PowerUpScale.
        /// </summary>
        private float PowerUpShadowScale = 0.5f;
        /// <summary>
        /// Half the side of the cube used for catch tests: an item at X 2.0 spans 1.25 to 2.75 in
        /// X.
        /// </summary>
        private float PowerUpBBScale = 0.75f;

        /// <summary>
        /// Screen rectangle for slot 1's icon in the 800 by 600 layout; Draw writes the seconds
        /// counter just to its right, at 670, 266.
        /// </summary>
        Rectangle ActivePowerUPPos1 = new Rectangle(BaseGame.XToRes800(610), BaseGame.YToRes600(266), BaseGame.XToRes(60), BaseGame.YToRes(40));
        Rectangle ActivePowerUPPos2 = new Rectangle(BaseGame.XToRes(750), BaseGame.YToRes(700), BaseGame.XToRes(50), BaseGame.YToRes(40));

        /// <summary>
        /// Billboard drawn under each falling item at the arena floor.
        /// </summary>
        internal Graphics.Texture tPUShadow = new Graphics.Texture("pushadow");

        #endregion

        /// <summary>
        /// Calls Initialize directly, so textures load and ReInit resets the paddles' effects as
        /// soon as the component is built. Program.myGame, its paddles, ball and camera must
        /// already exist by then.
        /// </summary>
        public PowerUpManager(BaseGame game)
            : base(game)
        {
            Initialize();
        }

        public override void Initialize()
        {
            base.Initialize();

            // One falling sprite per droppable type.
            ShockWavePU = new Graphics.AnimatedTexture("ShockWavePowerUp");
            CannonPU = new Graphics.AnimatedTexture("Cannonpowerup");
            SpinnerPU = new Graphics.AnimatedTexture("Spinnerpowerup");
            JammerPU = new Graphics.AnimatedTexture("Jammerpowerup");
            DisrupterPU = new Graphics.AnimatedTexture("Disrupterpowerup");
            AdrenalinPU = new Graphics.AnimatedTexture("Adrenalinpowerup");
            InhibitorsPU = new Graphics.AnimatedTexture("Inhibitorpowerup");
            MagnificationPU = new Graphics.AnimatedTexture("Magnificationpowerup");
            HackerPU = new Graphics.AnimatedTexture("Hackerpowerup");
            EnergizerPU = new Graphics.AnimatedTexture("Energizerpowerup");
            EnergyPU = new Graphics.AnimatedTexture("EnergyPowerUp");
            BombPU = new Graphics.AnimatedTexture("Bomb");

            // Icons that Add assigns to TActivePU for the HUD.
            TShockWavePU = new Graphics.Texture("ShockWavePowerUp0000");
            TCannonPU = new Graphics.Texture("Cannonpowerup0000");
            TSpinnerPU = new Graphics.Texture("Spinnerpowerup0000");
            TJammerPU = new Graphics.Texture("Jammerpowerup0000");
            TDisrupterPU = new Graphics.Texture("Disrupterpowerup0000");
            TAdrenalinPU = new Graphics.Texture("Adrenalinpowerup0000");
            TInhibitorsPU = new Graphics.Texture("Inhibitorpowerup0000");
            TMagnificationPU = new Graphics.Texture("Magnificationpowerup0000");
            THackerPU = new Graphics.Texture("Hackerpowerup0000");
            TEnergizerPU = new Graphics.Texture("Energizerpowerup0000");
            TEnergyPU = new Graphics.Texture("EnergyPowerUp0000");
            TBombPU = new Graphics.Texture("Bomb0000");

            // Leaves both paddles, the shared factors and both slots in their neutral state before
            // the first frame.
            ReInit();
        }

        /// <summary>
        /// Returns all power-up state to neutral; it runs at start and from Update on game over.
        /// Cleanup runs while the slots still hold their types, so it can undo each running effect
        /// specifically. Once a slot is empty, Cleanup takes its reset-everything branch instead.
        /// </summary>
        public void ReInit()
        {
            Cleanup(ePowerTypes.NONE, ref Program.myGame.ActivePaddlePlayer1);
            Cleanup(ePowerTypes.NONE, ref Program.myGame.ActivePaddlePlayer2);

            // A fresh list drops every falling item at once.
            lFallingPowerUps = new List<sPowerUps>();

            // Only the type and icon are cleared. Duration, name and PlayerId keep their old
            // values, and Draw ignores them because TActivePU is null.
            ActivePowerUp1.PowerUpType = ePowerTypes.NONE;
            ActivePowerUp1.TActivePU = null;
            ActivePowerUp2.PowerUpType = ePowerTypes.NONE;
            ActivePowerUp2.TActivePU = null;
        }

        /// <summary>
        /// Queues a falling item of the given type at location. Nothing is added before Initialize
        /// has built the list, when the level's MaxActivePowerUps cap is reached, or for NONE or
        /// any value the switch does not list.
        /// </summary>
        public void ReleasePU(ePowerTypes poweruptype, Matrix location)
        {
            sPowerUps mypowerup = new sPowerUps();

            if (lFallingPowerUps == null)
                return;

            // Bombs ignore the cap. For example, with MaxActivePowerUps 3 and three items already
            // falling, a Cannon is not dropped but a Bomb still spawns.
            if ((lFallingPowerUps.Count >= Program.myGame.ActiveLevel.CurrentLevel.MaxActivePowerUps) &&
                 poweruptype != ePowerTypes.Bomb)
                return;

            // Picks the falling sprite for the type; any type not listed leaves through default
            // without adding anything.
            switch (poweruptype)
            {
                case ePowerTypes.ShockWave:
                    mypowerup.SpritePU = ShockWavePU;
                    break;

                case ePowerTypes.Cannon:
                    mypowerup.SpritePU = CannonPU;
                    break;

                case ePowerTypes.Spinner:
                    mypowerup.SpritePU = SpinnerPU;
                    break;

                case ePowerTypes.Jammer:
                    mypowerup.SpritePU = JammerPU;
                    break;

                case ePowerTypes.Disrupter:
                    mypowerup.SpritePU = DisrupterPU;
                    break;

                case ePowerTypes.Adrenalin:
                    mypowerup.SpritePU = AdrenalinPU;
                    break;

                case ePowerTypes.Inhibitors:
                    mypowerup.SpritePU = InhibitorsPU;
                    break;

                case ePowerTypes.Magnification:
                    mypowerup.SpritePU = MagnificationPU;
                    break;

                case ePowerTypes.Hacker:
                    mypowerup.SpritePU = HackerPU;
                    break;

                case ePowerTypes.Energizer:
                    mypowerup.SpritePU = EnergizerPU;
                    break;

                case ePowerTypes.Energy:
                    mypowerup.SpritePU = EnergyPU;
                    break;

                case ePowerTypes.Bomb:
                    mypowerup.SpritePU = BombPU;
                    break;

                default:
                    return;
            }

            // duration stays 0 while the item falls, and Add sets the real length when it is
            // caught. PlayerId is left at its default of 0.
            mypowerup.PowerUpType = poweruptype;
            mypowerup.duration = 0.0f;
            mypowerup.location = location;
            mypowerup.active = true;

            if (mypowerup.active)
                lFallingPowerUps.Add(mypowerup);
        }

        /// <summary>
        /// Applies a caught item to player. Cleanup first undoes the conflicting running effect,
        /// then the catch sound plays. The switch sets the duration, icon, name and the flag or
        /// factor for the type, and the result is stored in a slot. Energy and Bomb leave active
        /// false, so the else branch at the end empties the slot type instead.
        /// </summary>
        public void Add(ePowerTypes poweruptype, Matrix location, ref Paddle player)
        {
            sPowerUps mypowerup = new sPowerUps();

            // Should be able to keep only one of each PU
            Cleanup(poweruptype, ref player);
            // A shared effect goes into the first slot, so player 1's effect there is undone too.
            if (player.PlayerId != 1 && poweruptype >= ePowerTypes.Adrenalin && poweruptype <= ePowerTypes.Energizer)
                Cleanup(poweruptype, ref Program.myGame.ActivePaddlePlayer1);

            // Stays false for Energy, Bomb and any unmatched type, which selects the clearing
            // branch at the end.
            mypowerup.active = false;
            Sounds.Sound.Play(Sounds.Sound.Sounds.CaughtPowerUp);

            switch (poweruptype)
            {
                // Per-player effects (ShockWave, Cannon, Jammer, Disrupter) set a flag on the
                // catching paddle and record its PlayerId, so the timer can find that paddle again
                // through GetPaddle.
                case ePowerTypes.ShockWave:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 4000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TShockWavePU;
                    mypowerup.PlayerId = player.PlayerId;
                    mypowerup.name = "Shock Wave";
                    player.ShockWavePU = true;
                    break;

                case ePowerTypes.Cannon:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 20000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TCannonPU;
                    mypowerup.PlayerId = player.PlayerId;
                    mypowerup.name = "Cannon";
                    player.CannonPU = true;
                    break;

                case ePowerTypes.Spinner:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 10000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TSpinnerPU;
                    mypowerup.PlayerId = player.PlayerId;
                    mypowerup.name = "Spinner";
                    // Spinner is recorded under the catching player, but it sets the flag on the
                    // shared rotating camera, not on the paddle.
                    Program.myGame.rotCamera.SpinnerPU = true;
                    break;

                case ePowerTypes.Jammer:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 40000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TJammerPU;
                    mypowerup.PlayerId = player.PlayerId;
                    mypowerup.name = "Jammer";
                    player.JammerPU = true;
                    break;

                case ePowerTypes.Disrupter:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 30000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TDisrupterPU;
                    mypowerup.PlayerId = player.PlayerId;
                    mypowerup.name = "Disrupter";
                    player.DisrupterPU = true;
                    break;

                case ePowerTypes.Adrenalin:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 20000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TAdrenalinPU;
                    // PlayerId 0 marks a shared effect; it goes into slot 1 whichever player
                    // caught it.
                    mypowerup.PlayerId = 0;
                    mypowerup.name = "Adrenalin";
                    // level becomes a float before the division, so LevelId 3 with MaxLevels 10
                    // gives 0.3 and a boost of 1.3 for the ball and both paddles; integer division
                    // would give 0.
                    float level = Program.myGame.LevelId;
                    level = level / Program.myGame.MaxLevels;
                    Program.myGame.ActiveBall.BallBoost = 1.0f + level;
                    Program.myGame.ActivePaddlePlayer1.PaddleBoost = 1.0f + level;
                    Program.myGame.ActivePaddlePlayer2.PaddleBoost = 1.0f + level;
                    break;

                case ePowerTypes.Inhibitors:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 20000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TInhibitorsPU;
                    mypowerup.PlayerId = 0;
                    mypowerup.name = "Inhibitor";
                    // Inhibitors halve the ball's and both paddles' boost, the opposite of
                    // Adrenalin. Cleanup and the timer restore both to 1.0 the same way.
                    Program.myGame.ActiveBall.BallBoost = 0.5f;
                    Program.myGame.ActivePaddlePlayer1.PaddleBoost = 0.5f;
                    Program.myGame.ActivePaddlePlayer2.PaddleBoost = 0.5f;
                    break;

                case ePowerTypes.Magnification:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 20000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TMagnificationPU;
                    mypowerup.PlayerId = 0;
                    mypowerup.name = "Magnification";
                    // Magnification doubles the zoom of the ball and both paddles; Hacker below
                    // shrinks it to 0.7. Both are restored to 1.0.
                    Program.myGame.ActiveBall.BallZoom = 2.0f;
                    Program.myGame.ActivePaddlePlayer1.PaddleZoom = 2.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleZoom = 2.0f;
                    break;

                case ePowerTypes.Hacker:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 20000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = THackerPU;
                    mypowerup.PlayerId = 0;
                    mypowerup.name = "Hacker";
                    Program.myGame.ActiveBall.BallZoom = 0.7f;
                    Program.myGame.ActivePaddlePlayer1.PaddleZoom = 0.7f;
                    Program.myGame.ActivePaddlePlayer2.PaddleZoom = 0.7f;
                    break;

                case ePowerTypes.Energizer:
                    mypowerup.PowerUpType = poweruptype;
                    mypowerup.duration = 40000.0f;
                    mypowerup.location = location;
                    mypowerup.active = true;
                    mypowerup.TActivePU = TEnergizerPU;
                    mypowerup.PlayerId = 0;
                    mypowerup.name = "Energizer";
                    // Only the ball is changed. The timer and Cleanup set it back to 1.0.
                    Program.myGame.ActiveBall.BallEnergizer = 2.0f;
                    break;

                case ePowerTypes.Energy:
                    // Permanent effect, no graphic display required
                    Program.myGame.ActiveLevel.CurrentLevel.shieldstrength += ((RandomHelper.GetRandomInt(2) + 1) * Program.myGame.ActiveLevel.CurrentLevel.fBallStrength);
                    // Energy adds one plus GetRandomInt(2), times the level's ball strength, to
                    // the shield, then clamps it to initialstrength. For example, a random value
                    // of 1 with fBallStrength 10 adds 20, and a shield at 95 of 100 stops at 100.
                    if (Program.myGame.ActiveLevel.CurrentLevel.shieldstrength > Program.myGame.ActiveLevel.CurrentLevel.initialstrength)
                        Program.myGame.ActiveLevel.CurrentLevel.shieldstrength = Program.myGame.ActiveLevel.CurrentLevel.initialstrength;
                    break;

                // Update does not call Add for bombs; here they fall through with no effect.
                case ePowerTypes.Bomb:
                default:
                    break;
            }

            if (mypowerup.active)
            {
                // Shared effects (PlayerId 0) and player 1 effects both go into the first slot, so
                // a shared effect replaces whatever player 1 held (Cleanup has undone it). Player 2
                // effects go to the second slot.
                if (mypowerup.PlayerId == 0)
                    ActivePowerUp1 = mypowerup;
                else if (mypowerup.PlayerId == 1)
                    ActivePowerUp1 = mypowerup;
                else
                    ActivePowerUp2 = mypowerup;
            }
            else
            {
                // Nothing timed was created (Energy, Bomb or an unmatched type), so the catching
                // player's slot type is set to NONE. A PlayerId other than 1 or 2 empties the type
                // of both slots.
                if (player.PlayerId == 1)
                    ActivePowerUp1.PowerUpType = ePowerTypes.NONE;
                else if (player.PlayerId == 2)
                    ActivePowerUp2.PowerUpType = ePowerTypes.NONE;
                else
                {
                    ActivePowerUp1.PowerUpType = ePowerTypes.NONE;
                    ActivePowerUp2.PowerUpType = ePowerTypes.NONE;
                }
            }
        }

        /// <summary>
        /// Undoes whatever effect the player's slot holds before a new one is applied. PlayerId 1
        /// reads ActivePowerUp1 and any other id reads ActivePowerUp2. newtype only decides the
        /// early return; the switch acts on the slot's current type. Per-player effects clear the
        /// paddle flag and that player's slot, and shared effects restore their factors to 1.0 and
        /// clear both slots.
        /// </summary>
        private void Cleanup(ePowerTypes newtype, ref Paddle player)
        {
            // A copy is enough, since only its type is read and all writes go through
            // ClearActivePU.
            sPowerUps current;

            // Catching the type already held by the same paddle returns early, so the running
            // effect is not reset before Add overwrites it with a fresh full duration. NONE never
            // returns here, so ReInit always reaches the full reset below.
            if (player.PlayerId == 1 && ActivePowerUp1.PowerUpType == newtype && newtype != ePowerTypes.NONE)
                return;
            else if (player.PlayerId == 2 && ActivePowerUp2.PowerUpType == newtype && newtype != ePowerTypes.NONE)
                return;

            if (player.PlayerId == 1)
                current = ActivePowerUp1;
            else
                current = ActivePowerUp2;

            switch (current.PowerUpType)
            {
                case ePowerTypes.ShockWave:
                    player.ShockWavePU = false;
                    ClearActivePU(player.PlayerId);
                    break;

                case ePowerTypes.Cannon:
                    player.CannonPU = false;
                    ClearActivePU(player.PlayerId);
                    break;

                case ePowerTypes.Spinner:
                    Program.myGame.rotCamera.SpinnerPU = false;
                    ClearActivePU(player.PlayerId);
                    break;

                case ePowerTypes.Jammer:
                    player.JammerPU = false;
                    ClearActivePU(player.PlayerId);
                    break;

                case ePowerTypes.Disrupter:
                    player.DisrupterPU = false;
                    ClearActivePU(player.PlayerId);
                    break;

                case ePowerTypes.Adrenalin:
                    Program.myGame.ActivePaddlePlayer1.PaddleBoost = 1.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleBoost = 1.0f;
                    Program.myGame.ActiveBall.BallBoost = 1.0f;
                    ClearActivePU(0);
                    break;

                case ePowerTypes.Inhibitors:
                    Program.myGame.ActivePaddlePlayer1.PaddleBoost = 1.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleBoost = 1.0f;
                    Program.myGame.ActiveBall.BallBoost = 1.0f;
                    ClearActivePU(0);
                    break;

                case ePowerTypes.Magnification:
                    Program.myGame.ActivePaddlePlayer1.PaddleZoom = 1.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleZoom = 1.0f;
                    Program.myGame.ActiveBall.BallZoom = 1.0f;
                    ClearActivePU(0);
                    break;

                case ePowerTypes.Hacker:
                    Program.myGame.ActivePaddlePlayer1.PaddleZoom = 1.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleZoom = 1.0f;
                    Program.myGame.ActiveBall.BallZoom = 1.0f;
                    ClearActivePU(0);
                    break;

                case ePowerTypes.Energizer:
                    Program.myGame.ActiveBall.BallEnergizer = 1.0f;
                    ClearActivePU(0);
                    break;

                // Add never stores Energy or Bomb in a slot, but if one is found it is cleared
                // like a shared effect, emptying both slots.
                case ePowerTypes.Energy:
                    ClearActivePU(0);
                    break;

                case ePowerTypes.Bomb:
                    ClearActivePU(0);
                    break;

                // An empty slot (NONE) lands here. Both slots are emptied, and every flag on this
                // paddle, the camera's Spinner flag and all shared boost, zoom and energizer
                // factors return to neutral. ReInit resets through this branch, and it also runs
                // when Add finds the catching player's slot empty.
                default:
                    ClearActivePU(0);
                    player.ShockWavePU = false;
                    player.CannonPU = false;
                    Program.myGame.rotCamera.SpinnerPU = false;
                    player.JammerPU = false;
                    player.DisrupterPU = false;
                    Program.myGame.ActivePaddlePlayer1.PaddleBoost = 1.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleBoost = 1.0f;
                    Program.myGame.ActiveBall.BallBoost = 1.0f;
                    Program.myGame.ActivePaddlePlayer1.PaddleZoom = 1.0f;
                    Program.myGame.ActivePaddlePlayer2.PaddleZoom = 1.0f;
                    Program.myGame.ActiveBall.BallZoom = 1.0f;
                    Program.myGame.ActiveBall.BallEnergizer = 1.0f;
                    break;
            }
        }

        /// <summary>
        /// Empties a slot's type and icon. Ids 1 and 2 pick one slot; any other id, such as 0 for
        /// shared effects, empties both. Duration and name are left, and Draw only checks
        /// TActivePU.
        /// </summary>
        private void ClearActivePU(int playerid)
        {
            if (playerid == 1)
            {
                ActivePowerUp1.PowerUpType = ePowerTypes.NONE;
                ActivePowerUp1.TActivePU = null;
            }
            else if (playerid == 2)
            {
                ActivePowerUp2.PowerUpType = ePowerTypes.NONE;
                ActivePowerUp2.TActivePU = null;
            }
            else
            {
                ActivePowerUp1.PowerUpType = ePowerTypes.NONE;
                ActivePowerUp1.TActivePU = null;
                ActivePowerUp2.PowerUpType = ePowerTypes.NONE;
                ActivePowerUp2.TActivePU = null;
            }
        }

        /// <summary>
        /// Per-frame logic: counts down both slots, then moves each falling item and resolves
        /// catches and misses. It does nothing while exit ads show, while paused or a non-demo menu
        /// is up, or while the game window is not active.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            BoundingBox PowerUpBB;
            Vector3 MinXYZ;
            Vector3 MaxXYZ;
            sPowerUps tempPU;
            List<sPowerUps> tempPUs = null;

            if (Program.myGame.ShowingExitAds)
                return;

            // && binds tighter than ||, so this reads Pause or (menu shown and not the demo); the
            // demo keeps power-ups running behind its menu.
            if (Program.myGame.Pause || Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo)
                return;

            if (!Program.myGame.IsActive)
                return;
            
            // ReInit runs only while items are still falling, so it is not repeated on every frame
            // of the game-over screen once the list is empty.
            if (Program.myGame.GameOver)
            {
                if (lFallingPowerUps.Count > 0)
                    ReInit();

                return;
            }

            // Decrement the active power up timer
            UpdateActivePowerUps(gameTime, ref ActivePowerUp1);
            UpdateActivePowerUps(gameTime, ref ActivePowerUp2);

            if (lFallingPowerUps != null)
            {
                // Survivors are collected into a new list instead of being removed inside the
                // loop, so the indices stay valid while Add runs during the loop.
                tempPUs = new List<sPowerUps>();

                for (int i = 0; i < lFallingPowerUps.Count; i++)
                {
                    tempPU = lFallingPowerUps[i];
                    // Moves the item along Y (M42 is the translation's Y) by the level's speed
                    // times fall acceleration, divided by the current frames per second. This
                    // spreads a per-second rate over frames: a rate of 3 at 60 fps moves 0.05 per
                    // frame.
                    tempPU.location.M42 += 
                        Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Y * 
                        Program.myGame.ActiveLevel.CurrentLevel.PowerUpFallAccel / FpsCounter.Fps;

                    // Axis-aligned cube centred on the new position, with sides twice
                    // PowerUpBBScale.
                    MinXYZ = new Vector3(tempPU.location.Translation.X - PowerUpBBScale, tempPU.location.Translation.Y - PowerUpBBScale, 
                        tempPU.location.Translation.Z - PowerUpBBScale);
                    MaxXYZ = new Vector3(tempPU.location.Translation.X + PowerUpBBScale, tempPU.location.Translation.Y + PowerUpBBScale,
                        tempPU.location.Translation.Z + PowerUpBBScale);
                    PowerUpBB = new BoundingBox(MinXYZ, MaxXYZ);

                    // Player 1 is tested first, so an item touching both paddles goes to player 1.
                    // Player 2 is tested only in two-player games.
                    if (PowerUpBB.Intersects(Program.myGame.ActivePaddlePlayer1.paddleBB))
                    {
                        // Only a player 1 catch vibrates a gamepad, the one of ActivePlayer.
                        Program.myGame.InputManager.GamepadVibrate(Program.myGame.ActivePlayer, "CaughtPowerUp");

                        // A caught bomb is simply removed with its own sound; only a missed bomb
                        // does damage.
                        if (tempPU.PowerUpType != ePowerTypes.Bomb)
                            Add(tempPU.PowerUpType, tempPU.location, ref Program.myGame.ActivePaddlePlayer1);
                        else
                            Sounds.Sound.Play(Sounds.Sound.Sounds.CaughtBomb);
                        tempPU.active = false;
                    }
                    else if (Program.myGame.NumPlayers == 2 && PowerUpBB.Intersects(Program.myGame.ActivePaddlePlayer2.paddleBB))
                    {
                        // For player 2, a bomb is removed without a sound or any effect.
                        if (tempPU.PowerUpType != ePowerTypes.Bomb)
                            Add(tempPU.PowerUpType, tempPU.location, ref Program.myGame.ActivePaddlePlayer2);
                        tempPU.active = false;
                    }
                    else if (tempPU.location.Translation.Y < Program.myGame.ActiveLevel.getYmin())
                    {
                        // Once an item is below the arena's minimum Y it is dropped. Other types
                        // just disappear, while a bomb hits the shield through PowerMissed.
                        tempPU.active = false;
                        if (tempPU.PowerUpType == ePowerTypes.Bomb)
                            PowerMissed(tempPU);
                    }

                    // Only items that were neither caught nor missed carry over into the next
                    // frame's list.
                    if (tempPU.active)
                        tempPUs.Add(tempPU);
                }

                lFallingPowerUps = tempPUs;
            }
        }

        /// <summary>
        /// Counts a slot's duration down by the real elapsed milliseconds and undoes its effect
        /// once it reaches zero or less. The slot comes by ref, so the decrement writes back into
        /// ActivePowerUp1 or ActivePowerUp2 rather than into a copy. A Cannon at 20000 ms lasts
        /// about 1200 frames at 60 fps. On expiry PowerUpType stays set; clearing TActivePU is what
        /// hides the effect in Draw.
        /// </summary>
        private void UpdateActivePowerUps(GameTime gameTime, ref sPowerUps ActivePowerUp)
        {
            if (ActivePowerUp.PowerUpType != ePowerTypes.NONE)
            {
                switch (ActivePowerUp.PowerUpType)
                {
                    case ePowerTypes.ShockWave:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            // The PlayerId that Add saved leads back to the paddle that caught the
                            // item.
                            Program.myGame.GetPaddle(ActivePowerUp.PlayerId).ShockWavePU = false;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Cannon:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.GetPaddle(ActivePowerUp.PlayerId).CannonPU = false;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Spinner:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            // Spinner's flag lives on the shared camera, so no paddle lookup is
                            // needed.
                            Program.myGame.rotCamera.SpinnerPU = false;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Jammer:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.GetPaddle(ActivePowerUp.PlayerId).JammerPU = false;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Disrupter:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.GetPaddle(ActivePowerUp.PlayerId).DisrupterPU = false;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Adrenalin:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            // Shared effects restore the ball and both paddles, whichever player
                            // caught them.
                            Program.myGame.ActivePaddlePlayer1.PaddleBoost = 1.0f;
                            Program.myGame.ActivePaddlePlayer2.PaddleBoost = 1.0f;
                            Program.myGame.ActiveBall.BallBoost = 1.0f;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Inhibitors:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.ActivePaddlePlayer1.PaddleBoost = 1.0f;
                            Program.myGame.ActivePaddlePlayer2.PaddleBoost = 1.0f;
                            Program.myGame.ActiveBall.BallBoost = 1.0f;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Magnification:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.ActivePaddlePlayer1.PaddleZoom = 1.0f;
                            Program.myGame.ActivePaddlePlayer2.PaddleZoom = 1.0f;
                            Program.myGame.ActiveBall.BallZoom = 1.0f;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Hacker:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.ActivePaddlePlayer1.PaddleZoom = 1.0f;
                            Program.myGame.ActivePaddlePlayer2.PaddleZoom = 1.0f;
                            Program.myGame.ActiveBall.BallZoom = 1.0f;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    case ePowerTypes.Energizer:
                        ActivePowerUp.duration -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (ActivePowerUp.duration <= 0.0f)
                        {
                            Program.myGame.ActiveBall.BallEnergizer = 1.0f;
                            ActivePowerUp.active = false;
                            ActivePowerUp.TActivePU = null;
                        }
                        break;

                    // Energy and Bomb have no timer, since Add never stores them in a slot.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Draws each falling item as a floor shadow plus an animated billboard, then slot 1's
        /// icon, seconds left and name.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Matrix NewLocation;
            sPowerUps tempPU;
            int PosX, PosY;
            int tSec;
            float scalefromWidth;

            base.Draw(gameTime);

            if (Program.myGame.ShowingExitAds)
                return;

            // Text scale follows the screen width: below an aspect ratio of 1.4 it is Width /
            // 1200, otherwise Width / 1400. For example, 1024 wide at 4:3 gives about 0.85, and
            // 1280 wide at 16:10 about 0.91. The name position is the same in every branch.
            if (BaseGame.aspectRatio < 1.4f)
            {
                scalefromWidth = BaseGame.Width / 1200.0f;
                PosX = BaseGame.XToRes800(610);
                PosY = BaseGame.YToRes600(306);
            }
            else if (BaseGame.aspectRatio < 1.7f)
            {
                scalefromWidth = BaseGame.Width / 1400.0f;
                PosX = BaseGame.XToRes800(610);
                PosY = BaseGame.YToRes600(306);
            }
            else
            {
                scalefromWidth = BaseGame.Width / 1400.0f;
                PosX = BaseGame.XToRes800(610);
                PosY = BaseGame.YToRes600(306);
            }

            // Returns after the scale is set but before any drawing, so a non-demo menu hides both
            // the falling items and the HUD.
            if (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo)
                return;

            if (lFallingPowerUps != null)
            {
                for (int i = 0; i < lFallingPowerUps.Count; i++)
                {
                    tempPU = lFallingPowerUps[i];

                    // The shadow keeps the item's X and Z but sits on the arena floor, getYmin
                    // minus arenadelta, so its height stays fixed while the item falls.
                    NewLocation = tempPU.location;
                    NewLocation.M42 = (Program.myGame.ActiveLevel.getYmin() - LevelManager.arenadelta);
                    NewLocation.M41 = tempPU.location.M41;
                    Graphics.Billboard.Render(tPUShadow.XnaTexture,
                         Graphics.Billboard.BlendMode.NormalAlphaBlending,
                         NewLocation.Translation,
                         1.0f, 0.0f, Color.LightSteelBlue,
                         Graphics.Billboard.BBType.Normal,
                         Program.myGame.ActiveLevel.CurrentLevel.PowerUpScale.X * PowerUpShadowScale,
                         Program.myGame.ActiveLevel.CurrentLevel.PowerUpScale.Y * PowerUpShadowScale);

                    float scalex, scaley;

                    // Bombs use a fixed 0.5 size; other types use the level's PowerUpScale.
                    if (tempPU.PowerUpType == ePowerTypes.Bomb)
                    {
                        scalex = 0.5f;
                        scaley = 0.5f;
                    }
                    else
                    {
                        scalex = Program.myGame.ActiveLevel.CurrentLevel.PowerUpScale.X;
                        scaley = Program.myGame.ActiveLevel.CurrentLevel.PowerUpScale.Y;
                    }

                    // The frame index moves on once every 200 ms of total game time, so all
                    // falling sprites animate in step.
                    Graphics.Billboard.Render(tempPU.SpritePU.GetAnimatedTexture((int)BaseGame.TotalTimeMs / 200),
                         Graphics.Billboard.BlendMode.NormalAlphaBlending,
                         tempPU.location.Translation,
                         1.0f, 0.0f, Color.LightSteelBlue,
                         Graphics.Billboard.BBType.Normal,
                         scalex,
                         scaley);
                }
            }

            // 2D portion
            if (ActivePowerUp1.TActivePU != null)
            {
                // Only slot 1 is drawn, and a cleared or expired slot has a null icon. Seconds are
                // truncated and then one is added: 4000 ms shows 5, 3999 shows 4 and 250 shows 1.
                // The "0#" format pads to two digits, so 5 prints as 05.
                tSec = (int)(ActivePowerUp1.duration / 1000) + 1;

                ActivePowerUp1.TActivePU.RenderOnScreen(ActivePowerUPPos1);
                BlockBUSTER.Graphics.TextureFont.WriteText(BaseGame.XToRes800(670), BaseGame.YToRes600(266),
                    tSec.ToString("0#"), Color.Yellow, scalefromWidth);

                // The name goes 40 units below the icon row in the 800 by 600 layout, scaled like
                // the counter.
                BlockBUSTER.Graphics.TextureFont.WriteText(PosX, PosY,
                    ActivePowerUp1.name, Color.Yellow, scalefromWidth);
            }
        }

        /// <summary>
        /// Applies the penalty for an item that fell past the bottom; only Bomb has one. It counts
        /// two shield hits and applies twice the ball strength as shield damage. When
        /// ApplyShieldDamage returns false, a big explosion with debris is added at the bomb's
        /// position.
        /// </summary>
        void PowerMissed(sPowerUps newpower)
        {
            switch (newpower.PowerUpType)
            {
                case ePowerTypes.Bomb:
                    Program.myGame.TimesObjectHitShield += 2;

                    // One spot, to call ApplyShieldDamage
                    if (!Program.myGame.ActiveLevel.ApplyShieldDamage(Program.myGame.ActiveLevel.getBallStrength() * 2.0f))
                    {
                        Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.AnimatedExplosionWDebris, "BigExplosion", newpower.location.Translation,
                                5.0f, Color.White, 255, Color.White);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
