/*
 * Moves, bounces and draws one or more projectile balls inside the active level's box arena,
 * keeping them as a list of sActiveBall structs. Each Update copies every ball out of lActiveBalls
 * and changes the copy: jam release, energy transfer, power-up steering, movement, then wall,
 * paddle and block collisions. The survivors go into a new list that replaces the old one, so a
 * retired ball disappears simply by not being added. ReInit clears the list and serves one fresh
 * ball; it runs at construction and again whenever shield damage reports true. Factors such as
 * ballaccel, ballboost, ballzoom and IncreaseEnergy are shared by all balls, and the static
 * TotalBalls tracks how many are live; Draw renders each ball at the RenderLocation that Update or
 * UpdateBallJammed last stored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockBUSTER.Graphics;
using XMLHighScores;
using BlockBUSTER.Helpers;
using Microsoft.Xna.Framework.Content;
using BlockBUSTER.Sounds;


namespace BlockBUSTER.Game
{
    /// <summary>
    /// As a DrawableGameComponent, its Update and Draw overrides are the per-frame entry points;
    /// nearly all game state is read and written through Program.myGame rather than passed in.
    /// </summary>
    public class Ball : DrawableGameComponent
    {
        /// <summary>
        /// One model shared by every ball; LoadBall loads it once and Draw submits it once per ball
        /// at that ball's RenderLocation.
        /// </summary>
        private BlockBUSTER.Graphics.Model ball; //model of ball
        /// <summary>
        /// Unscaled collision extents of the model, shrunk to 90% in LoadBall; every wall limit and
        /// every ball box multiplies these by GetBallScale, so they must be set before the first
        /// Update.
        /// </summary>
        private Vector3 vMinBB, vMaxBB;
        float gMinSpeed = 0.03f;
        float gMaxStartSpeed = 0.05f;
        float gMaxSpeed = 0.1f;
        /// <summary>
        /// Strength left behind by a ball retired at the floor. The next ball that reaches the
        /// energy step in Update adds it to its own strength and sets this back to zero, so the
        /// strength moves to a surviving ball. It is assigned rather than accumulated, so it holds
        /// one ball's strength at a time.
        /// </summary>
        float IncreaseEnergy=0;

        /// <summary>
        /// Each shockwave split shrinks both the parent and the new ball by this factor.
        /// </summary>
        private float shockwavescalefactor = 0.85f; //this is the default

        /// <summary>
        /// Static, so it is shared by every Ball instance. ReInit sets it to 0, CreateNewBall adds
        /// one and Update subtracts one when it retires a ball; the tests against 1 keep the last
        /// ball from ever being retired at the floor.
        /// </summary>
        public static int TotalBalls=0;

        /// <summary>
        /// Side of the arena the camera looks from, as chosen by GetQuadrant; the jam release,
        /// Disrupter and paddle lean code use it to map stick and lean directions onto world X and
        /// Z.
        /// </summary>
        public enum Quadrants
        {
            Front, Left, Right, Back
        }

        /// <summary>
        /// Recomputed at the start of every Update from the camera orientation, before any early
        /// return, so the lean and steering code always see the current frame's view.
        /// </summary>
        public Quadrants currquadrant = Quadrants.Front;

        /// <summary>
        /// Multiplies every ball's size in GetBallScale, so changing it through BallZoom resizes
        /// both the drawn model and its collision box and wall limits.
        /// </summary>
        public float ballzoom = 1.0f;
        /// <summary>
        /// Movement multiplier applied together with ballaccel to every ball's per-frame step; 1.0
        /// leaves the speed unchanged.
        /// </summary>
        public float ballboost = 1.0f;
        /// <summary>
        /// Multiplies a ball's strength when it damages the shield or a block; the stored
        /// ballStrength itself is not changed.
        /// </summary>
        public float ballenergizer = 1.0f;
        /// <summary>
        /// Speed factor chosen by SetDifficulty; BallAccel can override it, but the next ReInit
        /// calls SetDifficulty and resets it.
        /// </summary>
        public float ballaccel;
        /// <summary>
        /// Difficulty size factor used in GetBallScale: 1.0, 0.9 or 0.8 for Easy, Normal and Hard.
        /// </summary>
        public float ballscale;

        /// <summary>
        /// Update sets it true when a serve is accepted; nothing in this class sets it back to
        /// false, so readers must clear it through JustServed.
        /// </summary>
        public bool justserved=false;

        /// <summary>
        /// Milliseconds counted while a ball may hit a block but finds none; reset by a breakable
        /// block hit or when a help power-up is released. It is one field for all balls, so with
        /// several eligible balls it grows once per ball per frame.
        /// </summary>
        public int timesincelastblockhit = 0;
        /// <summary>
        /// Base wait before a help power-up; Update multiplies it by a level factor, (level + 2) /
        /// 3 in integer arithmetic.
        /// </summary>
        public int timedelaybeforehelp = 10000; //10 seconds
        /// <summary>
        /// Static lockout length in milliseconds; both the serve and the on-screen prompts wait
        /// until servedelaytimer reaches zero or below. Nothing in this class reloads
        /// servedelaytimer from it after construction.
        /// </summary>
        public static int servedelaywait = 1500;
        /// <summary>
        /// Counted down in Update by each frame's elapsed milliseconds.
        /// </summary>
        public int servedelaytimer = servedelaywait;

        /// <summary>
        /// Live balls. Update replaces this list with a freshly built one every frame, so a
        /// reference held across frames goes stale; the elements are structs, so anything read from
        /// it is a copy.
        /// </summary>
        public List<sActiveBall> lActiveBalls;

        /// <summary>
        /// Per-ball state held by value; a change made to a copy only sticks once the copy is put
        /// back into a list, which is why Update, ReleaseBallJammed and UpdateBallJammed all
        /// rebuild lActiveBalls.
        /// </summary>
        public struct sActiveBall
        {
            /// <summary>
            /// Starts as identity and Update only overwrites its Translation, so it carries
            /// position only, never rotation or scale.
            /// </summary>
            public Matrix mBallWorldMatrix;
            /// <summary>
            /// Base size before ballzoom and ballscale; CreateNewBall sets it to parent scale times
            /// the scale factor, and absorbing IncreaseEnergy recomputes it from strength.
            /// </summary>
            public float fBallScale;
            /// <summary>
            /// Velocity in units per second before ballboost and ballaccel. Its components are
            /// compared for exact equality with the level's SteepSpeed and WideSpeed vectors, so
            /// the trajectory switching code depends on them holding those exact values.
            /// </summary>
            public Vector3 BallDirection;
            /// <summary>
            /// Ball centre used for movement and wall limits; for a jammed ball it is copied from
            /// the paddle.
            /// </summary>
            public Vector3 BallPosition;
            /// <summary>
            /// World-space collision box rebuilt each frame by UpdateBallBB from vMinBB/vMaxBB, the
            /// ball scale and RenderLocation's translation.
            /// </summary>
            public BoundingBox ballBB;
            /// <summary>
            /// Damage dealt to blocks and the shield, times ballenergizer; halved by a shockwave
            /// split and raised by absorbed IncreaseEnergy.
            /// </summary>
            public float ballStrength;
            /// <summary>
            /// Gate for block collisions: any wall or paddle bounce sets it true and the first
            /// block hit sets it false, so a ball damages at most one block per bounce. New balls
            /// start with it false.
            /// </summary>
            public bool OK2HitBlock;
            /// <summary>
            /// Selects the fast or slow values of the level trajectories in SetBallDirectionY and
            /// in the paddle lean adjustments.
            /// </summary>
            public bool bCurrentSpeedIsFast;
            /// <summary>
            /// Scale-and-translation matrix used for drawing and as the origin of ballBB; while
            /// jammed it is the paddle's own render matrix.
            /// </summary>
            public Matrix RenderLocation;
            /// <summary>
            /// Cleared when a ball is retired at the floor; Update then leaves that ball out of the
            /// rebuilt list.
            /// </summary>
            public bool active;

            //0 = not jammed
            public int bBalljammed;
        }

        /// <summary>
        /// Loads the model first so vMinBB/vMaxBB exist, then calls Initialize directly so a served
        /// ball exists as soon as the component is built. ReInit reads Program.myGame.ActiveLevel,
        /// so the active level must already be set when a Ball is constructed.
        /// </summary>
        public Ball(BaseGame game)
            : base(game)
        {
            LoadBall("max9_marbleball");
            Initialize();
        }

        /// <summary>
        /// base.Initialize runs before ReInit, which resets all ball state and the difficulty
        /// factors.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ReInit();
        }

        /// <summary>
        /// Rebuilds the ball set from scratch: one ball at a random spot, TotalBalls back to 1 and
        /// difficulty reapplied. Called from Initialize, and by Update when ApplyShieldDamage
        /// returns true.
        /// </summary>
        public void ReInit ()
        {
            TotalBalls = 0;
            lActiveBalls = new List<sActiveBall>();

            // Y is 0, and X and Z are drawn from the level bounds inset by 1 on each side; e.g.
            // with Xmin -10 and Xmax 10 the ball starts somewhere between -9 and 9.
            Vector3 ballpos = new Vector3();
            ballpos.Y=0;
            ballpos.X = RandomHelper.GetRandomFloat(Program.myGame.ActiveLevel.getXmin() + 1, Program.myGame.ActiveLevel.getXmax() - 1);
            ballpos.Z=RandomHelper.GetRandomFloat (Program.myGame.ActiveLevel.getZmin() + 1, Program.myGame.ActiveLevel.getZmax() -1);

            // Every served ball starts on the level's slow steep trajectory.
            Vector3 balldir = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow;

            // Each horizontal component keeps its sign when the random int is above 5 and is
            // negated otherwise, giving one of four diagonal headings.
            balldir.X = balldir.X * ((RandomHelper.GetRandomInt (10)>5) ? 1:-1);
            balldir.Z = balldir.Z * ((RandomHelper.GetRandomInt (10)>5) ? 1:-1);

            // Strength is passed doubled because CreateNewBall halves it, so the ball ends up with
            // exactly the level strength: 3 becomes 6, then 3 again.
            CreateNewBall(ballpos, balldir,  Program.myGame.ActiveLevel.getBallScale(),Program.myGame.ActiveLevel.getBallStrength() * 2, 1.0f, false);
            // SetDifficulty runs last, so any value set earlier through BallAccel is replaced.
            SetDifficulty();
        }

        /// <summary>
        /// Easy and any unlisted difficulty share the default values; harder settings make the ball
        /// faster and smaller, e.g. Hard moves 1.75 / 1.25 = 1.4 times as fast as Easy at 80% of
        /// its size.
        /// </summary>
        public void SetDifficulty()
        {
            switch (Program.myGame.Difficulty)
            {
                case BlockBUSTERGame.DifficultyLevels.Easy:
                default:
                    ballaccel = 1.25f;
                    ballscale = 1.0f;
                    break;
                case BlockBUSTERGame.DifficultyLevels.Normal:
                    ballaccel = 1.5f;
                    ballscale = 0.9f;
                    break;
                case BlockBUSTERGame.DifficultyLevels.Hard:
                    ballaccel = 1.75f;
                    ballscale = 0.8f;
                    break;
            }
        }

        /// <summary>
        /// Appends a ball with half the given strength and a scale of parentscale * scale. Halving
        /// lets a shockwave split keep the total: a parent of strength 4 gives a child of 2 and
        /// keeps 2 itself. It always adds one to TotalBalls, and it appends to lActiveBalls
        /// directly, which matters when it is called in the middle of Update's loop.
        /// </summary>
        private void CreateNewBall(Vector3 ballpos, Vector3 balldir, float parentscale, float parentstrength, float scale, bool fastball)
        {
            sActiveBall newBall = new sActiveBall();
            newBall.mBallWorldMatrix = Matrix.Identity;
            newBall.fBallScale = parentscale * scale;
            newBall.ballStrength = parentstrength * 0.5f;
            // A new ball cannot hit a block until it has bounced off a wall or the paddle.
            newBall.OK2HitBlock = false;
            newBall.bCurrentSpeedIsFast = fastball;
            newBall.active = true;
            newBall.bBalljammed = 0;
            newBall.BallPosition = ballpos;
            newBall.BallDirection = balldir;
            lActiveBalls.Add(newBall);
            TotalBalls++;
        }

        /// <summary>
        /// Final size used for drawing, the collision box and every wall limit: e.g. fBallScale
        /// 1.0, ballzoom 1.0 and Normal's 0.9 give 0.9. Because the wall limits use it too, zooming
        /// also changes how close the ball gets to each face.
        /// </summary>
        public float GetBallScale(sActiveBall thisball)
        {
            return thisball.fBallScale * ballzoom * ballscale;
        }

        /// <summary>
        /// Update sets it true when a serve is accepted; other code reads and clears it here.
        /// </summary>
        public bool JustServed
        {
            get { return justserved; }
            set { justserved = value; }
        }

        /// <summary>
        /// Write-only; the new zoom affects every ball from the next GetBallScale call, including
        /// the wall limits.
        /// </summary>
        public float BallZoom {
            set
            {
                ballzoom = value;
            }
        }

        /// <summary>
        /// Returns a copy of the first ball struct, so edits to the result do not reach the list;
        /// indexing a List throws when it is empty.
        /// </summary>
        public sActiveBall FirstBall
        {
            get
            {
                return lActiveBalls [0];
            }
        }
        
        /// <summary>
        /// Write-only; scales shield and block damage for every ball without changing any
        /// ballStrength.
        /// </summary>
        public float BallEnergizer {
            set {
                ballenergizer = value;
            }
        }

        /// <summary>
        /// Write-only; scales every ball's movement step in Update.
        /// </summary>
        public float BallBoost {
            set {
                ballboost = value;
            }
        }

        /// <summary>
        /// Write-only; the value holds until SetDifficulty runs again in ReInit.
        /// </summary>
        public float BallAccel {
            set {
                ballaccel = value;
            }
        }

        /// <summary>
        /// Clears the jam on every ball whose bBalljammed equals paddleid, leaving its direction
        /// alone; Update only ever stores 1, so that is the id that matches. The list is rebuilt
        /// because the elements are structs, and a null list is ignored.
        /// </summary>
        public void ReleaseBallJammed(int paddleid)
        {
            List<sActiveBall> NewlActiveBalls = new List<sActiveBall> ();
            if (lActiveBalls == null)
            {
                return; 
            }
            for (int ballloop=0; ballloop< lActiveBalls.Count; ballloop++)
            {
                sActiveBall thisBall = lActiveBalls[ballloop];

                if (thisBall.bBalljammed == paddleid) {
                    thisBall.bBalljammed = 0;
                   }
                NewlActiveBalls.Add(thisBall);
            }
            lActiveBalls = NewlActiveBalls;
        }

        /// <summary>
        /// Keeps jammed balls riding on the paddle by copying the active paddle's render matrix and
        /// its translation each call; other balls are copied through unchanged. Nothing happens
        /// while exit ads are showing or when no list exists.
        /// </summary>
        public void UpdateBallJammed (int paddleid, Matrix movement)
        {
            List<sActiveBall> NewlActiveBalls = new List<sActiveBall> ();
            Matrix localMovement = Matrix.Identity;
            if (lActiveBalls == null) {
                return;
            }
            if (Program.myGame.ShowingExitAds) {
                return;
            }
            for (int ballloop = 0; ballloop < lActiveBalls.Count; ballloop++)
            {
                sActiveBall thisBall = lActiveBalls[ballloop];

                if (thisBall.bBalljammed == paddleid) {
                    // Update skips moving a held ball, so the position set here stands until the
                    // jam is released.
                    thisBall.BallPosition = Program.myGame.ActivePaddle.RenderLocation.Translation;
                    thisBall.RenderLocation = Program.myGame.ActivePaddle.RenderLocation;
                }

                NewlActiveBalls.Add(thisBall);
            }
            lActiveBalls = NewlActiveBalls;
       
        }

        /// <summary>
        /// Loads the model by asset name and takes the collision extents from its Tag.
        /// </summary>
        private void LoadBall(string Ballname)
        {
            ball = new BlockBUSTER.Graphics.Model (Ballname);
   

            // The cast needs the model's Tag to hold a BoundingBox.
            BoundingBox bbox = (BoundingBox)ball.XnaModel.Tag;
            vMinBB = bbox.Min;
            vMaxBB = bbox.Max;

            //adjust collision boundaries
            vMinBB.X *= 0.9f;
            // Every extent is cut to 90%, so the model slightly overlaps a wall, paddle or block
            // before its box does; e.g. an extent of 1.0 becomes 0.9.
            vMinBB.Y *= 0.9f;
            vMinBB.Z *= 0.9f;
            vMaxBB.X *= 0.9f;
            vMaxBB.Y *= 0.9f;
            vMaxBB.Z *= 0.9f;
        }

        /// <summary>
        /// Per-frame driver. Guards for an inactive window, network level setup, game over, menus
        /// (except the demo) and network start-up end the frame first. Pause toggling and the serve
        /// are then handled, and pause or a pending serve also end it. Each ball is then copied,
        /// released or held if jammed, given queued energy, steered by the Disrupter, moved,
        /// bounced off the six arena faces, tested against the paddle and blocks, and added to a
        /// new list unless it was retired.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            List<sActiveBall> NewlActiveBalls = new List<sActiveBall> ();
            // base.Update runs before any guard, so the base component updates even on frames that
            // return early.
            base.Update(gameTime);
            sActiveBall thisBall;
            // Declared outside the loop but reset inside the Disrupter branch before each use.
            float paddleXchange=0, paddleZchange=0;

            // An inactive window freezes everything, including the serve timer below.
            if (!Program.myGame.IsActive)
            {
                return;
            }

            // Done before the later guards, so the quadrant follows the camera even while paused
            // or waiting to serve.
            currquadrant = GetQuadrant(Program.myGame.CameraOrientationX, Program.myGame.CameraOrientationZ);
            
            // The countdown keeps running through pause, menus and game over, only stopping while
            // the window is inactive; at about 16 ms a frame, 1500 ms takes roughly 94 frames.
            if (servedelaytimer > 0)
            {
                servedelaytimer = servedelaytimer - gameTime.ElapsedGameTime.Milliseconds;
            }

            // These guards stop the balls during network level setup, game over, menus other than
            // the demo, and network start-up; the serve timer above has already advanced.
            if (Program.myGame.GameStatus == BlockBUSTERGame.Status.WaitingOnNetLevelInit)
            {
                return;
            }

            if (Program.myGame.GameOver)
            {
                 
                return;
            }

            if ((Program.myGame.MenuManager.ShowMenu) && (!Program.myGame.MenuManager.RunningDemo))
            {
                return;
            }

            if (Program.myGame.WaitingForNetworkInit)
            {
                return;
            }

            // Pause toggles only for the active local player, not before a serve, and not on a
            // frame where the FPS toggle was also pressed.
            if (Program.myGame.InputManager.PauseJustPressed && (Program.myGame.thisPlayer == Program.myGame.ActivePlayer) && (!Program.myGame.NewLevel) && (!Program.myGame.InputManager.ToggleFPSJustPressed))
            {
                Program.myGame.Pause = !Program.myGame.Pause;
                Program.myGame.PauseChanged = true;
            }

            // Serving clears NewLevel, so the ball loop below runs on this same frame.
            if (Program.myGame.NewLevel && Program.myGame.InputManager.ServeJustPressed)
            {
                // Only offline games and network hosts can serve here, and only once the delay has
                // run out.
                if ((Program.myGame.NetType == Menu.NetworkSelectionItems.None) || (Program.myGame.netsession != null && Program.myGame.netsession.IsHost))
                {
                    if (servedelaytimer <= 0)
                    {
                        Program.myGame.NewLevel = false;
                        JustServed = true;
                    }
                }
            }

            // Pause and the pre-serve state both leave every ball untouched.
            if (Program.myGame.Pause)
            {
                return;
            }

            if (Program.myGame.NewLevel)
            {
                return;
            }

            // Each struct is copied out, changed and appended to NewlActiveBalls. The count is
            // read again on each pass, so a ball appended by a shockwave split during this loop is
            // also processed this frame.
            for (int ballloop = 0; ballloop < lActiveBalls.Count; ballloop++)
            {
                thisBall = lActiveBalls[ballloop];

                //Handle ball jammed state
                if (thisBall.bBalljammed != 0)
                {
                    // A jam ends on the release button or automatically in demo mode; the
                    // direction is then forced away from the paddle according to its lean and the
                    // camera quadrant.
                    if (Program.myGame.InputManager.ReleaseJustPressed || Program.myGame.MenuManager.RunningDemo)
                    {
                        // Cleared first, so the ball moves on this frame even when the lean has no
                        // case below.
                        thisBall.bBalljammed = 0;

                        //unjam based on quadrant
                
                        //reverse direction to move away from paddle
                        switch (Program.myGame.ActivePaddle.PaddleLean)
                        {
                            // Each case only forces the sign of one component, negating it when it
                            // points the wrong way; e.g. a Back lean seen from Front makes a
                            // positive Z negative and keeps a negative Z. Neutral has no case and
                            // leaves the direction as it was.
                            case Paddle.ePaddleLean.Back:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                }
                                break;
                            // Forward mirrors Back: seen from Front a negative Z becomes positive.
                            case Paddle.ePaddleLean.Forward:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                }
                                break;
                            // Left and Right leans act on X from the Front and Back views and on Z
                            // from the Left and Right views, forcing the same signs that
                            // AdjustForPaddleLeanLeft and AdjustForPaddleLeanRight favour.
                            case Paddle.ePaddleLean.Left:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                }
                                break;
                            case Paddle.ePaddleLean.Right:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                }
                                break;
                            // Diagonal leans run the side switch and then the Back or Forward
                            // switch, so both horizontal components are forced; e.g. LeftBack seen
                            // from Front leaves X and Z both zero or negative.
                            case Paddle.ePaddleLean.LeftBack:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                }
                                // Same rules as the Back case.
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                }
                                break;
                            // LeftForward runs the Left switch, then the Forward switch that
                            // follows.
                            case Paddle.ePaddleLean.LeftForward:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                }
                        // Forward handling for LeftForward; it follows the Left switch with no
                        // break between them, so both run.
                        switch (currquadrant)
                        {
                                    case Ball.Quadrants.Front:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                }
                                break;
                            // Seen from Front, RightBack leaves X zero or positive and Z zero or
                            // negative.
                            case Paddle.ePaddleLean.RightBack:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                }
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                }
                                break;
                            // Seen from Front, RightForward leaves both X and Z zero or positive.
                            case Paddle.ePaddleLean.RightForward:
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                }
                                switch (currquadrant)
                                {
                                    case Ball.Quadrants.Front:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z < 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                    case Ball.Quadrants.Left:
                                        if (thisBall.BallDirection.X > 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Right:
                                        if (thisBall.BallDirection.X < 0) thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                                        break;
                                    case Ball.Quadrants.Back:
                                        //quadrant direction  
                                        if (thisBall.BallDirection.Z > 0) thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                                        break;
                                }
                                break;
                        }
                
                    }
                    else
                    {
                        // A held jammed ball keeps its state and skips energy, movement and
                        // collisions; UpdateBallJammed keeps it on the paddle.
                        NewlActiveBalls.Add(thisBall);
                        continue;
                    }
                }

                //Increase Shield Energy if necessary
                if (IncreaseEnergy > 0)
                {
                    // Worked: level scale 1, level strength 2, a ball of strength 2 absorbing 2
                    // gets strength 4 and fBallScale 1 * 4 / 2 = 2, so absorbed energy also makes
                    // the ball bigger.
                    thisBall.ballStrength = thisBall.ballStrength + IncreaseEnergy;
                    thisBall.fBallScale = Program.myGame.ActiveLevel.getBallScale() * (thisBall.ballStrength / Program.myGame.ActiveLevel.getBallStrength());
                    // Cleared once one ball has absorbed it, so only the next ball to reach this
                    // step gets the strength.
                    IncreaseEnergy = 0;
                }

                //Handle Disrupter Powerup - change directions of the ball based on when they hit the A button
                if (Program.myGame.ActivePaddle.DisrupterPU)
                {
                    // Each press reverses components once, according to the stick's direction at
                    // that moment.
                    if (Program.myGame.InputManager.DisrupterActivateJustPressed)
                    {
                        // A paddle bounce leaves Y positive, so only rising balls can be steered.
                        if (thisBall.BallDirection.Y > 0)
                        {
                            paddleXchange = 0; paddleZchange = 0;
                            // The stick is mapped to world axes by quadrant, and a component is
                            // reversed only when the stick points against the ball's travel; e.g.
                            // from Front, stick X above 0 with ball X below 0 reverses X, and
                            // stick Y above 0 reverses Z only when Z is positive. The Left and
                            // Right views swap axes, so stick Y drives X and stick X drives Z.
                            switch (currquadrant)
                            {
                                case Ball.Quadrants.Front:
                                    if (((Program.myGame.InputManager.PaddleMove.X > 0) && (thisBall.BallDirection.X <0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.X < 0) && (thisBall.BallDirection.X > 0))) paddleXchange = -1f;
                                    if (((Program.myGame.InputManager.PaddleMove.Y > 0) && (thisBall.BallDirection.Z >0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.Y < 0) && (thisBall.BallDirection.Z <0))) paddleZchange = -1f;
                                    break;
                                case Ball.Quadrants.Back:
                                    if (((Program.myGame.InputManager.PaddleMove.X > 0) && (thisBall.BallDirection.X > 0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.X < 0) && (thisBall.BallDirection.X < 0))) paddleXchange = -1f;
                                    if (((Program.myGame.InputManager.PaddleMove.Y > 0) && (thisBall.BallDirection.Z <0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.Y < 0) && (thisBall.BallDirection.Z > 0))) paddleZchange = -1f;
                                    break;
                                case Ball.Quadrants.Left:
                                    if (((Program.myGame.InputManager.PaddleMove.Y > 0) && (thisBall.BallDirection.X < 0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.Y < 0) && (thisBall.BallDirection.X > 0))) paddleXchange = -1f;
                                    if (((Program.myGame.InputManager.PaddleMove.X > 0) && (thisBall.BallDirection.Z < 0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.X < 0) && (thisBall.BallDirection.Z > 0))) paddleZchange = -1f;
                                    break;
                                case Ball.Quadrants.Right:
                                    if (((Program.myGame.InputManager.PaddleMove.Y > 0) && (thisBall.BallDirection.X > 0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.Y < 0) && (thisBall.BallDirection.X < 0))) paddleXchange = -1f;
                                    if (((Program.myGame.InputManager.PaddleMove.X > 0) && (thisBall.BallDirection.Z >0)) ||
                                        ((Program.myGame.InputManager.PaddleMove.X < 0) && (thisBall.BallDirection.Z <0))) paddleZchange = -1f;
                                    break;
                            }
                            // The flags are gathered first, so each axis is reversed at most once
                            // per press.
                            if (paddleXchange < 0)
                            {
                                thisBall.BallDirection.X = thisBall.BallDirection.X * -1f;
                            }
                            if (paddleZchange < 0)
                            {
                                thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1f;
                            }
                        }
                    }
                }

                // BallDirection is per second, and dividing by the frame rate keeps speed steady
                // at any FPS; e.g. X 0.05, boost 1, Normal accel 1.5 at 60 fps moves 0.05 * 1.5 /
                // 60 = 0.00125 per frame, 0.075 per second.
                thisBall.BallPosition.X += thisBall.BallDirection.X * ballboost * ballaccel / FpsCounter.Fps;
                thisBall.BallPosition.Y += thisBall.BallDirection.Y * ballboost * ballaccel / FpsCounter.Fps;
                thisBall.BallPosition.Z += thisBall.BallDirection.Z * ballboost * ballaccel/ FpsCounter.Fps;

                // Check for Collisions with boundaries
                if (thisBall.BallPosition.Z > Program.myGame.ActiveLevel.getZmax() + ((vMinBB.Z * GetBallScale (thisBall)) + LevelManager.arenadelta))
                {
                    // The limit is the level bound shifted by the scaled box minimum plus
                    // arenadelta; e.g. Zmax 10, vMinBB.Z -0.9, scale 0.9 and arenadelta 0 give 10
                    // - 0.81 = 9.19. The ball is placed exactly on the limit before Z is reversed,
                    // so it cannot still be outside on the next frame and flip back out.
                    thisBall.BallPosition.Z = Program.myGame.ActiveLevel.getZmax() + ((vMinBB.Z * GetBallScale (thisBall)) + LevelManager.arenadelta);
                    thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1;
                    Sound.Play(Sound.Sounds.PlasmaShoot);

                    // Any wall bounce lets the ball hit a block again.
                    thisBall.OK2HitBlock = true;

                    //Effect to show the ball hitting the shield
                    Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.ShortBlip, "ballsmudge", thisBall.BallPosition, 0.25f, Color.White, 64, Color.White);

                    // Index 0 marks this face; the others set 1 to 5 in the order Zmin, Xmin,
                    // Xmax, Ymax and Ymin, the floor only in two-player play, each to 5.
                    Program.myGame.ActiveLevel.CurrentLevel.WallHitIndicator[0] = 5;
                }
                // The lower Z limit uses the box maximum with arenadelta subtracted, mirroring the
                // Zmax test.
                if (thisBall.BallPosition.Z < Program.myGame.ActiveLevel.getZmin() + ((vMaxBB.Z * GetBallScale (thisBall) - LevelManager.arenadelta)))
                {
                    thisBall.BallPosition.Z = Program.myGame.ActiveLevel.getZmin() + ((vMaxBB.Z * GetBallScale (thisBall) - LevelManager.arenadelta));
                    thisBall.BallDirection.Z = thisBall.BallDirection.Z * -1;
                    Sound.Play(Sound.Sounds.PlasmaShoot);

                    thisBall.OK2HitBlock = true;

                    //Effect to show the ball hitting the shield
                    Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.ShortBlip, "ballsmudge", thisBall.BallPosition, 0.25f, Color.White, 64, Color.White);

                    Program.myGame.ActiveLevel.CurrentLevel.WallHitIndicator[1] = 5;
                }
                // Same clamp-and-reverse on the two X faces.
                if (thisBall.BallPosition.X < Program.myGame.ActiveLevel.getXmin() + (vMaxBB.X * GetBallScale (thisBall)- LevelManager.arenadelta))
                {
                    thisBall.BallPosition.X = Program.myGame.ActiveLevel.getXmin() + (vMaxBB.X * GetBallScale (thisBall) - LevelManager.arenadelta);
                    thisBall.BallDirection.X = thisBall.BallDirection.X * -1;
                    Sound.Play(Sound.Sounds.PlasmaShoot);

                    thisBall.OK2HitBlock = true;

                    //Effect to show the ball hitting the shield
                    Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.ShortBlip, "ballsmudge", thisBall.BallPosition, 0.25f, Color.White, 64, Color.White);

                    Program.myGame.ActiveLevel.CurrentLevel.WallHitIndicator[2] = 5;
                }
                if (thisBall.BallPosition.X > Program.myGame.ActiveLevel.getXmax() + ((vMinBB.X * GetBallScale (thisBall) + LevelManager.arenadelta)))
                {
                    thisBall.BallPosition.X = Program.myGame.ActiveLevel.getXmax() + ((vMinBB.X * GetBallScale (thisBall)) + LevelManager.arenadelta);
                    thisBall.BallDirection.X = thisBall.BallDirection.X * -1;
                    Sound.Play(Sound.Sounds.PlasmaShoot);

                    thisBall.OK2HitBlock = true;

                    //Effect to show the ball hitting the shield
                    Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.ShortBlip, "ballsmudge", thisBall.BallPosition, 0.25f, Color.White, 64, Color.White);

                    Program.myGame.ActiveLevel.CurrentLevel.WallHitIndicator[3] = 5;
                }
                // Ceiling bounce, clamped and reversed like the side walls.
                if (thisBall.BallPosition.Y > Program.myGame.ActiveLevel.getYmax() + ((vMinBB.Y * GetBallScale (thisBall)) + LevelManager.arenadelta))
                {
                    thisBall.BallPosition.Y = Program.myGame.ActiveLevel.getYmax() + ((vMinBB.Y * GetBallScale (thisBall)) + LevelManager.arenadelta);
                    thisBall.BallDirection.Y = thisBall.BallDirection.Y * -1;
                    Sound.Play(Sound.Sounds.PlasmaShoot);

                    thisBall.OK2HitBlock = true;

                    //Effect to show the ball hitting the shield
                    Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.ShortBlip, "ballsmudge", thisBall.BallPosition, 0.25f, Color.White, 64, Color.White);

                    Program.myGame.ActiveLevel.CurrentLevel.WallHitIndicator[4] = 5;
                }
                // The floor is the shield: the only face that counts shield hits, applies shield
                // damage or retires balls.
                if (thisBall.BallPosition.Y < Program.myGame.ActiveLevel.getYmin() + (vMaxBB.Y * GetBallScale (thisBall)- LevelManager.arenadelta))
                {
                    // Counted on every floor bounce, in every mode.
                    Program.myGame.TimesObjectHitShield++;

                    //Minimize bouncing off the back wall by switching to the slow trajectory
                    thisBall.bCurrentSpeedIsFast = false;
                    // SetBallDirectionY runs while Y still points down and matches signed values,
                    // so the slow value keeps the downward sign until the reversal below; e.g.
                    // -SteepSpeedFast.Y becomes -SteepSpeedSlow.Y, then +SteepSpeedSlow.Y.
                    thisBall.BallDirection.Y = SetBallDirectionY(thisBall);

                    thisBall.BallPosition.Y = Program.myGame.ActiveLevel.getYmin() + (vMaxBB.Y * GetBallScale (thisBall) - LevelManager.arenadelta);
                    // Reversed after clamping, sending the ball back up from the shield.
                    thisBall.BallDirection.Y = thisBall.BallDirection.Y * -1;

                    thisBall.OK2HitBlock = true;

                    //for the 2-player gameplay, we don't decrement shields energy, We just switch players.
                    //If the player happens to be local, that means they hit the wall, therefor we apply the
                    //score and switch players.
                    if ((Program.myGame.GameType == Menu.GameTypes.TwoPlayerVs) && (Program.myGame.ActivePlayer == Program.myGame.thisPlayer))
                    {
                        // No shield damage here: the turn passes, the active player is scored and
                        // the shield indicator flashes.
                        Program.myGame.ActivePlayerSwitch = true;
                        Program.myGame.ApplyScore(Program.myGame.ActivePlayer);
                        Sound.Play(Sound.Sounds.EMP);
                        Program.myGame.ActiveLevel.CurrentLevel.WallHitIndicator[5] = 5;
                        // The last ball is never retired; an extra one is dropped and its strength
                        // queued for the next ball.
                        if (TotalBalls > 1)
                        {
                            TotalBalls--;
                            thisBall.active = false; //cleanup inactive ball
                            IncreaseEnergy = thisBall.ballStrength;
                        }
                    }
                    else
                    {
                        // When this returns true, the whole ball set is rebuilt by ReInit, and the
                        // update ends so the new list is kept.
                        if (Program.myGame.ActiveLevel.ApplyShieldDamage(thisBall.ballStrength * ballenergizer))
                        {
                            ReInit();
                            return;
                        }
                        else
                        {
                            // When the shield survives, extra balls are still retired and their
                            // strength handed on; the last ball simply bounces.
                            if (TotalBalls > 1)
                            {
                                TotalBalls--;
                                thisBall.active = false;

                                IncreaseEnergy = thisBall.ballStrength;
                            }
                        }
                    }
                }

                // A retired ball skips the rest and is not appended, which removes it from the
                // list.
                if (thisBall.active)
                {
                    // Only the translation changes; the scale comes from GetBallScale when
                    // RenderLocation is built on the next line.
                    thisBall.mBallWorldMatrix.Translation = thisBall.BallPosition;
                    //create the actual "render location" from the ball world (position) matrix
                    thisBall.RenderLocation = Matrix.Identity * Matrix.CreateScale(GetBallScale (thisBall)) * thisBall.mBallWorldMatrix;

                    // Must run after RenderLocation is set, because the box is placed at its
                    // translation.
                    thisBall = UpdateBallBB(thisBall);

                    // Check for collision with racket
                    if (thisBall.ballBB.Intersects (Program.myGame.ActivePaddle.paddleBB))
                    {
                        // Only a ball moving down bounces, so one still overlapping the paddle on
                        // the next frame is not reversed again.
                        if (thisBall.BallDirection.Y < 0)
                        {
                            thisBall.BallDirection.Y = thisBall.BallDirection.Y * -1;
                            // Lifted by its scaled box top so it clears the paddle.
                            thisBall.BallPosition.Y =  thisBall.BallPosition.Y + (vMaxBB.Y * GetBallScale(thisBall));

                            // The lean bends the rebound after Y is reversed; only X and Z change.
                            AdjustForPaddleLean(ref thisBall);
                            Sound.Play(Sound.Sounds.EnemyShoot);

                            //can only hit 1 block per bounce
                            thisBall.OK2HitBlock = true;

                            Program.myGame.InputManager.GamepadVibrate(Program.myGame.ActivePlayer, "BallHitPaddle");

                            //do something with ball for shockwave - create a new ball shooting off beyond the paddle

                            if (Program.myGame.ActivePaddle.ShockWavePU)
                            {
                                // The child's trajectory comes from an exact comparison of the
                                // parent's whole direction: steep slow gives wide fast, steep fast
                                // gives wide slow, wide slow gives steep fast, anything else gives
                                // steep slow. The parent has just been reflected and
                                // lean-adjusted, so the first three only apply on an exact match
                                // with a level vector. The chosen vector is then negated on all
                                // three axes.
                                Vector3 balldir = thisBall.BallDirection;
                                bool bCurrentSpeedIsFast = thisBall.bCurrentSpeedIsFast;
                                
                                if (thisBall.BallDirection == Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow)
                                {
                                    balldir = Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast;
                                    bCurrentSpeedIsFast = true;
                                }
                                else if (thisBall.BallDirection == Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast)
                                {
                                    balldir = Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow;
                                    bCurrentSpeedIsFast = false;
                                }
                                else if (thisBall.BallDirection == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow)
                                {
                                    balldir = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast;
                                    bCurrentSpeedIsFast = true;
                                }
                                else
                                {
                                    balldir = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow;
                                    bCurrentSpeedIsFast = false;
                                }

                                balldir.X = balldir.X * -1;
                                balldir.Y = balldir.Y * -1;
                                balldir.Z = balldir.Z * -1;

                                // The child starts at the parent's position with scale parent *
                                // 0.85 and half the parent's strength; the parent is then shrunk
                                // by 0.85 and halved too, so strength 4 and scale 1 become two
                                // balls of strength 2 and scale 0.85.
                                CreateNewBall(thisBall.BallPosition, balldir, thisBall.fBallScale, thisBall.ballStrength, shockwavescalefactor, bCurrentSpeedIsFast);
                                thisBall.fBallScale = thisBall.fBallScale * shockwavescalefactor;
                                thisBall.ballStrength = thisBall.ballStrength * 0.5f;
                            }

                            //do something with ball for click/jam
                            if (Program.myGame.ActivePaddle.JammerPU)
                            {
                                // Only this ball is held, not the new shockwave ball;
                                // ReleaseBallJammed must be called with 1 to free it, and until
                                // then Update leaves it in place.
                                thisBall.bBalljammed = 1;
                            }
                            else
                            {
                                //for twoplayer mode, if they don't have a jammer powerup, we need to switch to the next ball (immediately)
                                if ((Program.myGame.GameType == Menu.GameTypes.TwoPlayerVs) && (Program.myGame.ActivePlayer == Program.myGame.thisPlayer))
                                {
                                    // Without a Jammer, every paddle hit passes the turn in local
                                    // two-player play.
                                    Program.myGame.ActivePlayerSwitch = true;
                                }
                            }
                        }
                    }

                    //Check if it hits a block - after going through the rest of the motion from this update
                    if (thisBall.OK2HitBlock)
                    {
                        // Scans the grid until the first active block whose box meets the ball.
                        // After a hit, OK2HitBlock is false, so the remaining cells fail the test
                        // even though the outer loops keep running; break only leaves the deep
                        // loop.
                        LevelManager.sBlockLevel tmpBlockLevel;
                        int ifoundablock = 0;
                        for (int wide = 0; wide < Program.myGame.ActiveLevel.CurrentLevel.NumBlocksWide; wide++)
                        {
                            for (int high = 0; high < Program.myGame.ActiveLevel.CurrentLevel.NumBlocksHigh; high++)
                            {
                                for (int deep = 0; deep < Program.myGame.ActiveLevel.CurrentLevel.NumBlocksDeep; deep++)
                                {
                                    // A struct copy; HitBlock changes it by ref and it is written
                                    // back into the grid below.
                                    tmpBlockLevel = Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[wide, high, deep];
                                    if (tmpBlockLevel.active && thisBall.OK2HitBlock)
                                    {
                                        // GetBB takes the grid indices packed into a Vector3 as
                                        // (wide, high, deep).
                                        if (thisBall.ballBB.Intersects(Program.myGame.ActiveLevel.GetBB(new Vector3(wide, high, deep))))
                                        {
                                            thisBall.BallDirection.Y = thisBall.BallDirection.Y * -1;

                                            // Only breakable blocks reset the help timer; an
                                            // unbreakable hit still counts as found, so the timer
                                            // stops growing this frame but keeps its value.
                                            if (Program.myGame.ActiveLevel.isBreakable(tmpBlockLevel.rowcollevel.X, tmpBlockLevel.rowcollevel.Z, Program.myGame.ActiveLevel.aBlockMaster[tmpBlockLevel.BlockId].unbreakableskipincwidth, Program.myGame.ActiveLevel.aBlockMaster[tmpBlockLevel.BlockId].unbreakableskipincdepth))
                                            {
                                                timesincelastblockhit = 0;
                                            }
                                            ifoundablock++;
                                            //decrement a row will call the destroy when done method for any block brought to 0 health - removes it from the array and collision detections
                                            Program.myGame.ActiveLevel.HitBlock(ref tmpBlockLevel, thisBall.ballStrength * ballenergizer);
                                            // Read after HitBlock; a block flagged enablefast
                                            // switches the ball to its fast trajectory, keeping
                                            // the Y sign that was just reversed.
                                            if (Program.myGame.ActiveLevel.aBlockMaster[tmpBlockLevel.BlockId].enablefast == true)
                                            {
                                                thisBall.bCurrentSpeedIsFast = true;
                                                thisBall.BallDirection.Y = SetBallDirectionY(thisBall);
                                            }
                                            thisBall.OK2HitBlock = false;  //can only hit 1 block per bounce
                                            //copy the tmpentry back to the array
                                            Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[wide, high, deep] = tmpBlockLevel;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        //if we find no blocks to hit for a while start giving powerups
                        if (ifoundablock == 0)
                        {
                            // The timer only grows on frames where the ball could hit a block and
                            // missed them all.
                            timesincelastblockhit = timesincelastblockhit + gameTime.ElapsedGameTime.Milliseconds;
                            // Campaign levels past training are counted from the end of training.
                            // The delay is 10000 * ((divisor + 2) / 3) in integer arithmetic: a
                            // divisor of 1 to 3 gives 10 s, 4 to 6 gives 20 s, and 0 gives 0, so
                            // help is due at once.
                            int leveldivisor = (Program.myGame.LevelId > Program.myGame.MaxTrainingLevels) ? Program.myGame.LevelId - Program.myGame.MaxTrainingLevels : Program.myGame.LevelId;
                            int timedelay = timedelaybeforehelp * ((leveldivisor+2)/3);
                            if (timesincelastblockhit >= timedelay)
                            {
                                // Help is only released while the first power-up slot is empty;
                                // until then the timer keeps running past the delay, and help
                                // arrives as soon as the slot frees up.
                                if (Program.myGame.PowerUps.ActivePowerUp1.TActivePU == null)
                                {
                                    timesincelastblockhit = 0;
                                    //release a random power-up
                                    PowerUpManager.ePowerTypes powerUpType;
                                    // Cases 0 to 3 pick the four types; any other value falls to
                                    // Cannon together with case 0.
                                    switch (RandomHelper.GetRandomInt(4))
                                    {
                                        case 0:
                                        default: powerUpType = PowerUpManager.ePowerTypes.Cannon; break;
                                        case 1: powerUpType = PowerUpManager.ePowerTypes.Jammer; break;
                                        case 2: powerUpType = PowerUpManager.ePowerTypes.Disrupter; break;
                                        case 3: powerUpType = PowerUpManager.ePowerTypes.Magnification; break;
 
                                    }
                                    Program.myGame.PowerUps.ReleasePU(powerUpType, Matrix.Identity); //new PU arrival location
                                }
                            }
                        }
                    }

                    // Survivors go into the new list in their original order, with any shockwave
                    // balls after them.
                    NewlActiveBalls.Add(thisBall);
                }
            }
            // Swapping in the rebuilt list is what commits every change made to the copies this
            // frame.
            lActiveBalls = NewlActiveBalls;

        }

        /// <summary>
        /// Switches Y between the slow and fast values of the same trajectory, keeping its sign;
        /// e.g. when fast, a Y of -SteepSpeedSlow.Y becomes -SteepSpeedFast.Y. A Y matching none of
        /// the four tested values, such as one already at the target speed, comes back unchanged.
        /// The struct is passed by value, so callers must assign the result.
        /// </summary>
        private float SetBallDirectionY(sActiveBall activeBall)
        {
            if (activeBall.bCurrentSpeedIsFast)
            {
                if (activeBall.BallDirection.Y == Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Y)
                {
                    activeBall.BallDirection.Y = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Y;
                }
                else if (activeBall.BallDirection.Y == -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Y)
                {
                    activeBall.BallDirection.Y = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Y;
                }
                else if (activeBall.BallDirection.Y == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Y)
                {
                    activeBall.BallDirection.Y = Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Y;
                }
                else if (activeBall.BallDirection.Y == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Y)
                {
                    activeBall.BallDirection.Y = -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Y;
                }
            }
            else
            {
                if (activeBall.BallDirection.Y == Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Y)
                {
                    activeBall.BallDirection.Y = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Y;
                }
                else if (activeBall.BallDirection.Y == -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Y)
                {
                    activeBall.BallDirection.Y = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Y;
                }
                else if (activeBall.BallDirection.Y == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Y)
                {
                    activeBall.BallDirection.Y = Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Y;
                }
                else if (activeBall.BallDirection.Y == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Y)
                {
                    activeBall.BallDirection.Y = -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Y;
                }
            }
            return activeBall.BallDirection.Y;
        }

        /// <summary>
        /// Maps camera X and Z orientation to a viewing side, and the tests run in order so earlier
        /// ones win. (0, 0), and any negative X with Z inside ±0.7, give Front; X inside ±0.7 gives
        /// Right for negative Z and Left for positive Z; everything else is Back. E.g. (-0.5, -0.5)
        /// is Front, (0.5, -0.5) is Right, and (0.8, -0.8) and (0.9, 0.1) are Back.
        /// </summary>
        public Quadrants GetQuadrant(float CameraOrientationX, float CameraOrientationZ)
        {
            if (CameraOrientationZ == 0 && CameraOrientationX == 0)
            {
                return (Quadrants.Front);
            }

            if (CameraOrientationZ > -0.7 && CameraOrientationZ < 0.7 && CameraOrientationX < 0)
            {
                return (Quadrants.Front);
            }

            if (CameraOrientationX > -0.7 && CameraOrientationX < 0.7 && CameraOrientationZ < 0)
            {
                return (Quadrants.Right);
            }

            if (CameraOrientationX > -0.7 && CameraOrientationX < 0.7 && CameraOrientationZ > 0)
            {
                return (Quadrants.Left);
            }

            return Quadrants.Back;
        }
        /// <summary>
        /// Builds the world box from the 90% model extents times GetBallScale, offset by
        /// RenderLocation's translation; e.g. extents of ±0.9 at scale 0.9 centred at X 3 span X
        /// 2.19 to 3.81. Returns the changed copy, which the caller must keep.
        /// </summary>
        private sActiveBall UpdateBallBB(sActiveBall thisBall)
        {
            thisBall.ballBB.Min.X = (vMinBB.X * GetBallScale (thisBall)) + thisBall.RenderLocation.Translation.X;
            thisBall.ballBB.Min.Y = (vMinBB.Y * GetBallScale (thisBall)) + thisBall.RenderLocation.Translation.Y;
            thisBall.ballBB.Min.Z = (vMinBB.Z * GetBallScale (thisBall)) + thisBall.RenderLocation.Translation.Z;
            thisBall.ballBB.Max.X = (vMaxBB.X * GetBallScale (thisBall)) + thisBall.RenderLocation.Translation.X;
            thisBall.ballBB.Max.Y = (vMaxBB.Y * GetBallScale (thisBall)) + thisBall.RenderLocation.Translation.Y;
            thisBall.ballBB.Max.Z = (vMaxBB.Z * GetBallScale (thisBall)) + thisBall.RenderLocation.Translation.Z;
            return thisBall;
        }
        /// <summary>
        /// Single leans call one helper, and diagonal leans call the side helper and then the Back
        /// or Forward helper, so both X and Z can change. Neutral returns early, and any value not
        /// listed changes nothing.
        /// </summary>
        private void AdjustForPaddleLean(ref sActiveBall activeBall)
        {
            if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.Neutral) return;

            if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.Left)
            {
                AdjustForPaddleLeanLeft(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.LeftBack)
            {
                AdjustForPaddleLeanLeft(ref activeBall);
                AdjustForPaddleLeanBack(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.Back)
            {
                AdjustForPaddleLeanBack(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.RightBack)
            {
                AdjustForPaddleLeanRight(ref activeBall);
                AdjustForPaddleLeanBack(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.Right)
            {
                AdjustForPaddleLeanRight(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.RightForward)
            {
                AdjustForPaddleLeanRight(ref activeBall);
                AdjustForPaddleLeanForward(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.Forward)
            {
                AdjustForPaddleLeanForward(ref activeBall);
            }
            else if (Program.myGame.ActivePaddle.paddleLean == Paddle.ePaddleLean.LeftForward)
            {
                AdjustForPaddleLeanLeft(ref activeBall);
                AdjustForPaddleLeanForward(ref activeBall);
            }
        }

        /// <summary>
        /// For a left lean, the axis and sign that read as left come from the quadrant: negative X
        /// from Front, positive X from Back, negative Z from Left and positive Z from Right. A ball
        /// already heading that way is widened; one heading the other way at exactly the wide value
        /// is steepened but keeps its sign; any other value is mirrored toward the lean.
        /// </summary>
        private void AdjustForPaddleLeanLeft(ref sActiveBall activeBall)
        {
            switch (currquadrant)
            {
                case Ball.Quadrants.Front:
                    if (activeBall.BallDirection.X < 0)
                    {
                        // Worked from Front, slow: X of -0.02 becomes -WideSpeedSlow.X; X of
                        // +WideSpeedSlow.X becomes +SteepSpeedSlow.X; X of +SteepSpeedSlow.X is
                        // mirrored to -SteepSpeedSlow.X.
                        activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                    }
                    else
                    {
                        if (activeBall.bCurrentSpeedIsFast)
                        {
                            if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                            {
                                activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                            }
                            else
                            {
                                activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                            }
                        }
                        else
                        {
                            if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                            {
                                activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                            }
                            else
                            {
                                activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                            }
                        }
                    }
                    break;
                // Back mirrors Front: the lean now favours positive X.
                case Ball.Quadrants.Back:
                    if (activeBall.BallDirection.X > 0)
                    {
                        activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                    }
                    else
                    {
                        if (activeBall.bCurrentSpeedIsFast)
                        {
                            if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                            {
                                activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                            }
                            else
                            {
                                activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                            }
                        }
                        else
                        {
                            if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                            {
                                activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                            }
                            else
                            {
                                activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                            }
                        }
                    }
                    break;
                // From the Left and Right views the same rule acts on Z instead of X.
                case Ball.Quadrants.Left:
                        if (activeBall.BallDirection.Z < 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Right:
                        if (activeBall.BallDirection.Z > 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
            }
        }

        /// <summary>
        /// Mirror of the left lean: positive X from Front, negative X from Back, positive Z from
        /// Left and negative Z from Right, with the same widen, steepen or mirror steps.
        /// </summary>
        private void AdjustForPaddleLeanRight(ref sActiveBall activeBall)
        {
            switch (currquadrant)
            {
                case Ball.Quadrants.Front:
                        if (activeBall.BallDirection.X > 0)
                        {
                            activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                                {
                                    activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                                {
                                    activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                        }
                    break;
                case Ball.Quadrants.Back:
                        if (activeBall.BallDirection.X < 0)
                        {
                            activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                                {
                                    activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                                {
                                    activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Left:

                        if (activeBall.BallDirection.Z > 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Right:

                        if (activeBall.BallDirection.Z < 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
            }
        }

        /// <summary>
        /// The back lean favours negative Z from Front, positive Z from Back, negative X from Right
        /// and positive X from Left, with the same widen, steepen or mirror steps.
        /// </summary>
        private void AdjustForPaddleLeanBack(ref sActiveBall activeBall)
        {
            switch (currquadrant)
            {

                case Ball.Quadrants.Right:
                        if (activeBall.BallDirection.X < 0)
                        {
                            activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                                {
                                    activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                                {
                                    activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Left:
                        if (activeBall.BallDirection.X > 0)
                        {
                            activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                                {
                                    activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                                {
                                    activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Front:
                        if (activeBall.BallDirection.Z < 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Back:
                        if (activeBall.BallDirection.Z > 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
            }
        }

        /// <summary>
        /// The forward lean is the opposite of back: positive Z from Front, negative Z from Back,
        /// negative X from Left and positive X from Right.
        /// </summary>
        private void AdjustForPaddleLeanForward(ref sActiveBall activeBall)
        {
            switch (currquadrant)
            {
                case Ball.Quadrants.Left:
                        if (activeBall.BallDirection.X < 0)
                        {
                            activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                                {
                                    activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.X == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                                {
                                    activeBall.BallDirection.X = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Right:
                        if (activeBall.BallDirection.X > 0)
                        {
                            activeBall.BallDirection.X = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.X)
                                {
                                    activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.X == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.X)
                                {
                                    activeBall.BallDirection.X = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.X;
                                }
                                else
                                {
                                    activeBall.BallDirection.X = activeBall.BallDirection.X * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Back:
                        if (activeBall.BallDirection.Z < 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
                case Ball.Quadrants.Front:
                        if (activeBall.BallDirection.Z > 0)
                        {
                            activeBall.BallDirection.Z = activeBall.bCurrentSpeedIsFast ? Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z : Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z;  //go wider (shallower) in that direction
                        }
                        else
                        {
                            if (activeBall.bCurrentSpeedIsFast)
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedFast.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedFast.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                            else
                            {
                                if (activeBall.BallDirection.Z == -Program.myGame.ActiveLevel.CurrentLevel.WideSpeedSlow.Z)
                                {
                                    activeBall.BallDirection.Z = -Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Z;
                                }
                                else
                                {
                                    activeBall.BallDirection.Z = activeBall.BallDirection.Z * -1;  //reflect off it
                                }
                            }
                        }
                        break;
            }
        }
        /// <summary>
        /// Guards for exit ads, network level setup, menus other than the demo and network start-up
        /// stop all drawing. There is no pause, game-over or IsActive check, so balls stay visible
        /// while paused; before a serve only text is drawn.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (Program.myGame.ShowingExitAds)
            {
                return;
            }

            if (Program.myGame.GameStatus == BlockBUSTERGame.Status.WaitingOnNetLevelInit)
            {
                return;
            }

            if ((Program.myGame.MenuManager.ShowMenu) && (!Program.myGame.MenuManager.RunningDemo))
            {
                return;
            }

            if (Program.myGame.WaitingForNetworkInit)
            {
                return;
            }

            // Before a serve, and not after game over, shows the release prompt once the serve
            // delay is over and, past the first level of the current mode, the level bonus.
            if (Program.myGame.NewLevel)
            {
                if (!Program.myGame.GameOver)
                {
                    // Narrower screens with an aspect ratio below 1.4 use a bigger text scale: a
                    // width of 1024 gives 1.0 here against about 0.79 in the wide layout.
                    if (BaseGame.aspectRatio < 1.4f)
                    {
                        if (servedelaytimer <= 0) TextureFont.WriteText(BaseGame.XToRes800(220), BaseGame.YToRes600(240), "Press 'A' to Release the Projectile", Color.White, BaseGame.Width / 1024F);
                        // The bonus is shown past the chosen training mission in Training, or
                        // beyond MaxTrainingLevels + 1 in Campaign.
                        if ((Program.myGame.LevelId > Program.myGame.GetTrainingLevel(Program.myGame.MenuManager.TrainingMissionItem) && (Program.myGame.GameType == Menu.GameTypes.Training)) ||
                            (Program.myGame.LevelId > Program.myGame.MaxTrainingLevels + 1 && (Program.myGame.GameType == Menu.GameTypes.Campaign))) TextureFont.WriteText(BaseGame.XToRes800(290), BaseGame.YToRes600(280), "      Level Bonus: " + Program.myGame.bonusscore, Color.Yellow, BaseGame.Width / 1050F);
                    }
                    else
                    {
                        if (servedelaytimer <= 0) TextureFont.WriteText(BaseGame.XToRes800(245), BaseGame.YToRes600(240), "Press 'A' to Release the Projectile", Color.White, BaseGame.Width / 1300F);
                        if ((Program.myGame.LevelId > Program.myGame.GetTrainingLevel(Program.myGame.MenuManager.TrainingMissionItem) && (Program.myGame.GameType == Menu.GameTypes.Training)) ||
                            (Program.myGame.LevelId > Program.myGame.MaxTrainingLevels + 1 && (Program.myGame.GameType == Menu.GameTypes.Campaign))) TextureFont.WriteText(BaseGame.XToRes800(310), BaseGame.YToRes600(280), "      Level Bonus: " + Program.myGame.bonusscore, Color.Yellow, BaseGame.Width / 1400F);
                    }
                }
            }
            else if (Program.myGame.Pause && Program.myGame.InputManager._1stController != 0 && !Program.myGame.bShowIntro)
            {
                // The pause text needs a first controller to be set and no intro showing; the
                // resume hint also waits for the serve delay.
                if (BaseGame.aspectRatio < 1.4f)
                {
                    TextureFont.WriteText(BaseGame.XToRes800(352), BaseGame.YToRes600(273), "PAUSED", Color.White, BaseGame.Width / 1024F);
                    if (servedelaytimer <= 0) TextureFont.WriteText(BaseGame.XToRes800(285), BaseGame.YToRes600(313), "Press 'Start' to Resume", Color.White, BaseGame.Width / 1024F);
                }
                else
                {
                    TextureFont.WriteText(BaseGame.XToRes800(352), BaseGame.YToRes600(273), "PAUSED", Color.White, BaseGame.Width / 1300F);
                    if (servedelaytimer <= 0) TextureFont.WriteText(BaseGame.XToRes800(285), BaseGame.YToRes600(313), "Press 'Start' to Resume", Color.White, BaseGame.Width / 1300F);
                }
            }
            // Balls are drawn whenever no serve is pending, each at its stored RenderLocation,
            // including jammed balls placed by UpdateBallJammed.
            if (!Program.myGame.NewLevel)
            {
                sActiveBall thisBall;
                for (int ballloop = 0; ballloop < lActiveBalls.Count; ballloop++)
                {
                    thisBall = lActiveBalls[ballloop];
                    // The one shared model is submitted once per ball.
                    Program.myGame.AddModelToRender(ball, thisBall.RenderLocation, true);
                }
            }
        }
    }
}
