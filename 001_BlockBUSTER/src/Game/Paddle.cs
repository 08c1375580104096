/*
 * Drives one player's paddle across the arena floor, tilts it toward its motion, adds cannon
 * projectiles, and keeps a world-space bounding box for other code to test against. The model
 * constructor reads the model's box, swaps its Y and Z ranges, and halves the top. Update takes
 * stick input, or in demo mode steers toward the first ball, and moves the paddle along the
 * camera's axes. It then clamps the paddle inside the level and commits the result to vPaddlePos
 * and PaddleRenderMatrix. Draw combines scale, spin, lean tilt and that matrix into
 * renderlocation, queues the model, and rebuilds paddleBB from it, so the cannon shot in the next
 * Update starts from the last drawn pose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using BlockBUSTER.Graphics;
using BlockBUSTER.Helpers;
using BlockBUSTER.Sounds;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// Game component for one paddle; almost all shared state it reads or changes (level bounds,
    /// input, ball, game mode) lives on Program.myGame, so ActiveLevel must exist before
    /// construction.
    /// </summary>
    public class Paddle : DrawableGameComponent
    {
        /// <summary>
        /// Direction the paddle tilts; Update derives it from the sign of this frame's movement,
        /// and SetupRotationForPaddleLean turns it into a rotation.
        /// </summary>
        public enum ePaddleLean
        {
            Left,
            LeftBack,
            Back,
            RightBack,
            Right,
            RightForward,
            Forward,
            LeftForward,
            Neutral
        };

        /// <summary>
        /// Base stick magnitude the demo autopilot feeds in; each use is scaled by a random factor
        /// of 0.95 to 1.10, giving 0.665 to 0.77.
        /// </summary>
        private const float RunningDemoPaddleSpeed = 0.7f;
        /// <summary>
        /// Dead zone around the ball's X and Z: the autopilot sets no new movement on an axis while
        /// the paddle is within this distance of the ball.
        /// </summary>
        private const float RunningDemoPaddleTiltBuffer = 0.5f;

        private object[] ModelData = new object[2];

        private int playerid;

        private Graphics.Model paddleModel;
        private Vector3 vPaddlePos;
        public Matrix PaddleRenderMatrix;

        private float movementX;
        private float movementY;
        private float prevmovementX;
        private float prevmovementY;
        /// <summary>
        /// Set only by the model constructor; the first Update that reaches the move step snaps the
        /// paddle to vPaddlePos from ReInit instead of the moved position.
        /// </summary>
        private bool bFirst;

        /// <summary>
        /// X is the tilt about the camera's forward axis and Y the tilt about its right axis; Draw
        /// multiplies each by 3, so the 0.1 step gives 0.3 radians.
        /// </summary>
        private Vector2 fPaddleRotation;
        private float fPaddleRotationInc = 0.1f;
        
        /// <summary>
        /// World Y the paddle is pinned to each frame; set by ReInit from the level floor.
        /// </summary>
        private float paddleHeight;
        /// <summary>
        /// Added twice above the floor, so the paddle sits 0.3 units above Ymin minus arenadelta by
        /// default.
        /// </summary>
        public float fpaddleHeightDelta = 0.15f;

        /// <summary>
        /// World-space box, rewritten from renderlocation in every Draw that renders the model;
        /// before the first Draw it still holds the model's raw Tag box.
        /// </summary>
        public BoundingBox paddleBB;
        /// <summary>
        /// Model-space box corners after the Y/Z swap in the constructor; the default constructor
        /// leaves them zero, so clamping then uses the bare arena edges.
        /// </summary>
        private Vector3 vMinBB;
        private Vector3 vMaxBB;

        private Vector3 BoxCeneter;
        private float Radius;

        private Vector3[] VertexList;
        private int[] FaceList;

        /// <summary>
        /// paddleAccelerator multiplies the stick value in Update; ReInit resets it to
        /// paddleAcceleratorNormal.
        /// </summary>
        public int paddleAcceleratorNormal = 12;
        public int paddleAcceleratorFast = 20;
        public int paddleAccelerator;
        public ePaddleLean paddleLean = ePaddleLean.Neutral;
        private float paddlemovesensativity = 50;

        private bool shockwavepu;
        private bool cannonpu;
        private bool jammerpu;
        private bool disrupterpu;
        /// <summary>
        /// Milliseconds a non-neutral lean is held before the PaddleLean setter accepts Neutral
        /// again.
        /// </summary>
        private int paddleleandelay = 75;
        private int paddleleandelaycounter = 0;
        /// <summary>
        /// Counts Update frames since the last cannon shot; compared against half the frame rate.
        /// </summary>
        private int reshootcounter = 0;
        private int MouseDelay;
        private Ball.Quadrants currquadrant;

        /// <summary>
        /// Texture for the flat shadow billboard drawn under the active player's paddle.
        /// </summary>
        internal Graphics.Texture tPaddleShadow = new Graphics.Texture("ballshadow");

        /// <summary>
        /// difficultyscale, paddlezoom and paddleboost are multipliers: the first two shrink or
        /// grow the paddle through PaddleScale, and the last scales movement speed.
        /// </summary>
        public float difficultyscale;
        public float paddlezoom = 1.0f;
        public float paddleboost = 1.0f;

        /// <summary>
        /// Full world matrix from the last Draw (scale, spin, tilt, position); also the spawn
        /// transform for cannon shots.
        /// </summary>
        private Matrix renderlocation;

        /// <summary>
        /// Builds a paddle with no model, so Draw renders nothing and bFirst stays false;
        /// Initialize runs ReInit, which reads the active level.
        /// </summary>
        public Paddle(BaseGame game)
            : base(game)
        {
            PlayerId = 1;
            paddleModel = null;
            paddleHeight = 0.0f;
            shockwavepu = false;
            cannonpu = false;
            jammerpu = false;
            disrupterpu = false;

            Initialize();
        }

        /// <summary>
        /// Loads the named model and derives the collision extents from the BoundingBox stored in
        /// its Tag; the cast throws if the Tag holds anything else.
        /// </summary>
        public Paddle(BaseGame game, string strPaddle, int playerid)
            : base(game)
        {
            bFirst = true;

            paddleModel = new Graphics.Model(strPaddle);
            PlayerId = playerid;
            paddleBB = (BoundingBox)paddleModel.XnaModel.Tag;

            vMinBB = paddleBB.Min;
            vMaxBB = paddleBB.Max;

            // Swaps the Y and Z ranges and halves the new top. For example, min (-1,-0.2,-0.5) and
            // max (1,0.2,0.5) become vMinBB (-1,-0.5,-0.2) and vMaxBB (1,0.25,0.2).
            Vector2 temp;
            temp.X = vMinBB.Z;
            temp.Y = vMaxBB.Z;

            vMinBB.Z = vMinBB.Y;
            vMaxBB.Z = vMaxBB.Y;

            vMinBB.Y = temp.X;
            vMaxBB.Y = temp.Y * 0.5f;

            Initialize();
        }

        /// <summary>
        /// Scans vertex positions to find the model's extents, using the bone transforms when
        /// bTransformed is true and raw positions otherwise; a model with no vertices returns a box
        /// with min at float.MaxValue and max at float.MinValue.
        /// </summary>
        public BoundingBox GetmodelBB(Microsoft.Xna.Framework.Graphics.Model model, bool bTransformed)
        {
            Matrix[] BoneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(BoneTransforms);

            Matrix PointTransform;

            // Start at the opposite extremes so the first vertex seen sets both min and max.
            Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // Absolute transform of the mesh's bone; positions go from mesh space into model
                // space through it.
                PointTransform = BoneTransforms[mesh.ParentBone.Index];

                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    int stride = part.VertexStride;
                    int vertexCount = part.NumVertices;
                    VertexDeclaration decl = part.VertexDeclaration;

                    // Reads the first stride × NumVertices bytes of the mesh's vertex buffer for
                    // each part.
                    byte[] vertexData = new byte[stride * vertexCount];
                    mesh.VertexBuffer.GetData<byte>(vertexData);

                    for (int vindex = 0; vindex < vertexData.Length; vindex += stride)
                    {
                        // Treats the first 12 bytes of each vertex as three floats (X, Y, Z), so
                        // this holds only for layouts with the position at offset 0.
                        float x = BitConverter.ToSingle(vertexData, vindex + 0);
                        float y = BitConverter.ToSingle(vertexData, vindex + 4);
                        float z = BitConverter.ToSingle(vertexData, vindex + 8);

                        Vector3 vPos = new Vector3(x, y, z);
                        Vector3 vTPos = Vector3.Transform(vPos, PointTransform);

                        if (bTransformed)
                        {
                            if (vTPos.X < min.X)
                                min.X = vTPos.X;
                            if (vTPos.X > max.X)
                                max.X = vTPos.X;
                            if (vTPos.Y < min.Y)
                                min.Y = vTPos.Y;
                            if (vTPos.Y > max.Y)
                                max.Y = vTPos.Y;
                            if (vTPos.Z < min.Z)
                                min.Z = vTPos.Z;
                            if (vTPos.Z > max.Z)
                                max.Z = vTPos.Z;
                        }
                        else
                        {
                            if (x < min.X)
                                min.X = x;
                            if (x > max.X)
                                max.X = x;
                            if (y < min.Y)
                                min.Y = y;
                            if (y > max.Y)
                                max.Y = y;
                            if (z < min.Z)
                                min.Z = z;
                            if (z > max.Z)
                                max.Z = z;
                        }
                    }
                }
            }

            return new BoundingBox(min, max);
        }

        /// <summary>
        /// Calls the base first, then places the paddle for the current level and difficulty.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ReInit();
        }

        /// <summary>
        /// Resets the height, position, speed and difficulty scale for the current level and player
        /// count. With Ymin = -5 and arenadelta = 0.5, the height is -5 - 0.5 + 0.3 = -5.2.
        /// </summary>
        public void ReInit()
        {
            paddleHeight = Program.myGame.ActiveLevel.getYmin() - LevelManager.arenadelta + fpaddleHeightDelta * 2;

            vPaddlePos = new Vector3(0, paddleHeight, 0);
            PaddleRenderMatrix = Matrix.CreateTranslation(vPaddlePos);

            paddleAccelerator = paddleAcceleratorNormal;

            SetDifficulty();

            // A single player starts at the center; in two-player games player 1 starts at half of
            // Xmin and any other id at half of Xmax (with Xmin = -10, player 1 is at X = -5).
            if (Program.myGame.NumPlayers == 1)
            {
                vPaddlePos = new Vector3(0, paddleHeight, 0);
            }
            else
            {
                if (PlayerId == 1)
                {
                    vPaddlePos = new Vector3(Program.myGame.ActiveLevel.getXmin() / 2.0f, paddleHeight, 0);
                }
                else
                {
                    vPaddlePos = new Vector3(Program.myGame.ActiveLevel.getXmax() / 2.0f, paddleHeight, 0);
                }

            }
            PaddleRenderMatrix = Matrix.CreateTranslation(vPaddlePos);
        }

        /// <summary>
        /// Smaller paddle on harder levels: 1.0, 0.9 or 0.8; any other difficulty value leaves the
        /// previous scale in place.
        /// </summary>
        public void SetDifficulty()
        {
            switch (Program.myGame.Difficulty)
            {
                case BlockBUSTERGame.DifficultyLevels.Easy:
                    difficultyscale = 1.0f;
                    break;
                case BlockBUSTERGame.DifficultyLevels.Normal:
                    difficultyscale = 0.9f;
                    break;
                case BlockBUSTERGame.DifficultyLevels.Hard:
                    difficultyscale = 0.8f;
                    break;
            }
        }

        public float PaddleZoom
        {
            set { paddlezoom = value; }
        }

        public float PaddleBoost
        {
            set { paddleboost = value; }
        }

        /// <summary>
        /// Combined size factor used for rendering, clamping and the collision box. A level scale
        /// of 2 with zoom 1 on Hard gives 2 × 1 × 0.8 = 1.6.
        /// </summary>
        public float PaddleScale
        {
            get { return Program.myGame.ActiveLevel.getPaddleScale() * paddlezoom * difficultyscale; }
        }

        public bool ShockWavePU
        {
            get { return shockwavepu; }
            set { shockwavepu = value; }
        }

        public bool CannonPU
        {
            get { return cannonpu; }
            set { cannonpu = value; }
        }

        /// <summary>
        /// Clearing this flag releases the jammed ball for id 1. In a two-player versus game where
        /// the active player is this machine's player, it also requests a player switch; this runs
        /// even if the flag was already false.
        /// </summary>
        public bool JammerPU
        {
            get { return jammerpu; }
            set 
            {
                jammerpu = value;
                if (!jammerpu)
                {
                    Program.myGame.ActiveBall.ReleaseBallJammed(1);
                    if (Program.myGame.GameType == Menu.GameTypes.TwoPlayerVs && Program.myGame.ActivePlayer == Program.myGame.thisPlayer)
                    {
                        Program.myGame.ActivePlayerSwitch = true;
                    }
                }
            }
        }

        public bool DisrupterPU
        {
            get { return disrupterpu; }
            set
            {
                disrupterpu = value;
            }
        }

        public Matrix RenderLocation
        {
            get { return renderlocation; }
            set { renderlocation = value; }
        }

        public int PlayerId
        {
            get { return playerid; }
            set { playerid = value; }
        }

        /// <summary>
        /// A directional lean is applied at once and restarts the 75 ms hold; Neutral is ignored
        /// until Update has counted that hold down, so the tilt lingers briefly after movement
        /// stops.
        /// </summary>
        public ePaddleLean PaddleLean
        {
            get { return paddleLean; }
            set 
            {
                if (value == ePaddleLean.Neutral)
                {
                    if (paddleleandelaycounter <= 0)
                    {
                        paddleLean = value;
                    }
                }
                else
                {
                    paddleLean = value;
                    paddleleandelaycounter = paddleleandelay;
                }
            }
        }

        /// <summary>
        /// Runs one frame of movement. Each guard returns early without moving the paddle, in this
        /// order: exit ads, window inactive, waiting on net level init, not this paddle's turn,
        /// paused or in a menu that is not the demo, and waiting on network init.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            Matrix InvertedViewMatrix;
            Matrix NewPaddleMatrix = PaddleRenderMatrix;

            base.Update(gameTime);

            if (Program.myGame.ShowingExitAds)
                return;

            if (!Program.myGame.IsActive)
                return;

            if (Program.myGame.GameStatus == BlockBUSTERGame.Status.WaitingOnNetLevelInit)
                return;

            // Outside the two two-player modes, only the active player's paddle moves.
            if (Program.myGame.GameType != Menu.GameTypes.TwoPlayerCoop && Program.myGame.GameType != Menu.GameTypes.TwoPlayerVs)
            {
                if (Program.myGame.ActivePlayer != PlayerId)
                    return;
            }

            if (Program.myGame.Pause || (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo))
                return;

            if (Program.myGame.WaitingForNetworkInit)
                return;

            // On game over, every paddle is recentered at X = 0 and its lean cleared, whatever its
            // player id.
            if (Program.myGame.GameOver)
            {
                vPaddlePos = new Vector3(0, paddleHeight, 0);
                PaddleRenderMatrix = Matrix.CreateTranslation(vPaddlePos);
                paddleLean = ePaddleLean.Neutral;
                return;
            }

            paddleleandelaycounter -= gameTime.ElapsedGameTime.Milliseconds;

            reshootcounter++;
            // Fires when the cannon power-up is held and at least half a second of frames has
            // passed (30 frames at 60 fps): on the fire button outside the demo, and automatically
            // in the demo.
            if ((Program.myGame.InputManager.CannonFireJustPressed && reshootcounter >= FpsCounter.Fps * 0.5f && cannonpu && !Program.myGame.MenuManager.RunningDemo) ||
                (reshootcounter >= FpsCounter.Fps * 0.5f && cannonpu && Program.myGame.MenuManager.RunningDemo))
            {
                // The shot starts from renderlocation, the pose from the most recent Draw.
                Program.myGame.ProjectileManager.AddProjectile(Projectile.ProjectileTypes.PulseBlast, renderlocation, 6.0f, 0.75f, Color.White, 255, 10f);
                Sound.Play(Sound.Sounds.MenuScroll);
                reshootcounter = 0;
            }

            // Keeps only the camera's rotation and places it at the paddle, so the movement below
            // runs along the camera's right and forward axes.
            InvertedViewMatrix = BaseGame.InverseViewMatrix;
            InvertedViewMatrix.Translation = Vector3.Zero;
            InvertedViewMatrix = InvertedViewMatrix * Matrix.CreateTranslation(vPaddlePos);
            NewPaddleMatrix = InvertedViewMatrix;

            currquadrant = Program.myGame.ActiveBall.GetQuadrant(Program.myGame.CameraOrientationX, Program.myGame.CameraOrientationZ);

            // Player input: the inverted-paddle setting flips the Y axis.
            if (!Program.myGame.MenuManager.RunningDemo)
            {
                movementX = Program.myGame.InputManager.PaddleMove.X;
                movementY = Program.myGame.InputManager.PaddleMove.Y * (Program.myGame.gamesettings.InvertedPaddle ? -1.0f : 1.0f);
            }
            else
            {
                float tiltbuffer = RunningDemoPaddleTiltBuffer;
                // The autopilot moves only while the first ball is falling and below Y = 0;
                // otherwise it stops the paddle.
                if (Program.myGame.ActiveBall.FirstBall.BallDirection.Y < 0.0f &&
                    Program.myGame.ActiveBall.FirstBall.BallPosition.Y < 0.0f)
                {
                    // The quadrant sets how the ball's world X/Z offset maps to stick X/Y; in Left
                    // and Right the axes swap, and the signs flip with the camera side. On an axis
                    // inside the dead zone, the field keeps last frame's scaled value, which the
                    // step below scales again.
                    switch (currquadrant)
                    {
                        case Ball.Quadrants.Front:
                            if (InvertedViewMatrix.Translation.X < Program.myGame.ActiveBall.FirstBall.BallPosition.X - tiltbuffer)
                            {
                                movementX = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.X > Program.myGame.ActiveBall.FirstBall.BallPosition.X + tiltbuffer)
                            {
                                movementX = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }

                            if (InvertedViewMatrix.Translation.Z < Program.myGame.ActiveBall.FirstBall.BallPosition.Z - tiltbuffer)
                            {
                                movementY = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.Z > Program.myGame.ActiveBall.FirstBall.BallPosition.Z + tiltbuffer)
                            {
                                movementY = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            break;
                        case Ball.Quadrants.Back:
                            if (InvertedViewMatrix.Translation.X < Program.myGame.ActiveBall.FirstBall.BallPosition.X - tiltbuffer)
                            {
                                movementX = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.X > Program.myGame.ActiveBall.FirstBall.BallPosition.X + tiltbuffer)
                            {
                                movementX = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }

                            if (InvertedViewMatrix.Translation.Z < Program.myGame.ActiveBall.FirstBall.BallPosition.Z - tiltbuffer)
                            {
                                movementY = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.Z > Program.myGame.ActiveBall.FirstBall.BallPosition.Z + tiltbuffer)
                            {
                                movementY = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            break;
                        case Ball.Quadrants.Left:

                            if (InvertedViewMatrix.Translation.X < Program.myGame.ActiveBall.FirstBall.BallPosition.X - tiltbuffer)
                            {
                                movementY = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.X > Program.myGame.ActiveBall.FirstBall.BallPosition.X + tiltbuffer)
                            {
                                movementY = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }

                            if (InvertedViewMatrix.Translation.Z < Program.myGame.ActiveBall.FirstBall.BallPosition.Z - tiltbuffer)
                            {
                                movementX = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.Z > Program.myGame.ActiveBall.FirstBall.BallPosition.Z + tiltbuffer)
                            {
                                movementX = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            break;
                        case Ball.Quadrants.Right:
                            if (InvertedViewMatrix.Translation.X < Program.myGame.ActiveBall.FirstBall.BallPosition.X - tiltbuffer)
                            {
                                movementY = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.X > Program.myGame.ActiveBall.FirstBall.BallPosition.X + tiltbuffer)
                            {
                                movementY = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }

                            if (InvertedViewMatrix.Translation.Z < Program.myGame.ActiveBall.FirstBall.BallPosition.Z - tiltbuffer)
                            {
                                movementX = -(RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            else if (InvertedViewMatrix.Translation.Z > Program.myGame.ActiveBall.FirstBall.BallPosition.Z + tiltbuffer)
                            {
                                movementX = (RunningDemoPaddleSpeed) * (RandomHelper.GetRandomFloat(0.10f, 0.25f) + 0.85f);
                            }
                            break;
                    }

                }
                else
                {
                    movementX = 0f;
                    movementY = 0f;
                }
            }
            
            // Turns stick units into distance per frame: a stick of 1.0 with accelerator 12 at 60
            // fps moves 0.2 units per frame, before boost.
            movementX = movementX * paddleAccelerator / FpsCounter.Fps;
            movementY = movementY * paddleAccelerator / FpsCounter.Fps;

            movementX *= paddleboost;
            movementY *= paddleboost;

            // X moves along the camera's right axis from the current position; with no X movement,
            // NewPaddleMatrix is still the rotated frame from above.
            if (movementX != 0)
                NewPaddleMatrix = Matrix.CreateTranslation(new Vector3(movementX, 0, 0)) * InvertedViewMatrix;
            // Y moves along the camera's forward axis; it is negated because in that frame forward
            // is negative Z.
            if (movementY != 0)
                NewPaddleMatrix = Matrix.CreateTranslation(new Vector3(0, 0, (movementY * -1))) * NewPaddleMatrix;
            
            // Leans from the sign of this frame's scaled movement, through the delayed setter.
            PaddleLean = CalcRelativePaddleLean(movementX, movementY);
            prevmovementX = movementX;
            prevmovementY = movementY;

            // Pins the height, since moving along a tilted camera axis can change Y.
            NewPaddleMatrix.M42 = paddleHeight;

            SetupRotationForPaddleLean(PaddleLean);

            if (bFirst)
            {
                bFirst = false;
                NewPaddleMatrix = Matrix.CreateTranslation(vPaddlePos);
            }

            // Keeps the scaled model inside the level on X and Z. With Xmin = -10, vMaxBB.X = 1,
            // scale 1.6 and arenadelta 0.5, the left limit is -10 + 1.6 - 0.5 = -8.9; the max side
            // uses the negative vMinBB to pull inward.
            if (NewPaddleMatrix.M41 < Program.myGame.ActiveLevel.getXmin() + (vMaxBB.X * PaddleScale - LevelManager.arenadelta))
            {
                NewPaddleMatrix.M41 = Program.myGame.ActiveLevel.getXmin() + (vMaxBB.X * PaddleScale - LevelManager.arenadelta);
            }

            if (NewPaddleMatrix.M41 > Program.myGame.ActiveLevel.getXmax() + (vMinBB.X * PaddleScale + LevelManager.arenadelta))
            {
                NewPaddleMatrix.M41 = Program.myGame.ActiveLevel.getXmax() + (vMinBB.X * PaddleScale + LevelManager.arenadelta);
            }

            if (NewPaddleMatrix.M43 < Program.myGame.ActiveLevel.getZmin() + (vMaxBB.Z * PaddleScale - LevelManager.arenadelta))
            {
                NewPaddleMatrix.M43 = Program.myGame.ActiveLevel.getZmin() + (vMaxBB.Z * PaddleScale - LevelManager.arenadelta);
            }

            if (NewPaddleMatrix.M43 > Program.myGame.ActiveLevel.getZmax() + (vMinBB.Z * PaddleScale + LevelManager.arenadelta))
            {
                NewPaddleMatrix.M43 = Program.myGame.ActiveLevel.getZmax() + (vMinBB.Z * PaddleScale + LevelManager.arenadelta);
            }

            // Commits the move unless the disrupter is held and its activate button was just
            // pressed, which holds the paddle still for that one frame.
            if (!DisrupterPU || (DisrupterPU && !Program.myGame.InputManager.DisrupterActivateJustPressed))
            {
                vPaddlePos = NewPaddleMatrix.Translation;
                PaddleRenderMatrix = Matrix.CreateTranslation(vPaddlePos);
            }
        }

        /// <summary>
        /// Leans by comparing each axis with its previous value instead of with zero; a smaller Y
        /// than before counts as Back, and equal values on both axes give Neutral.
        /// </summary>
        private ePaddleLean CalcAbsolutePaddleLean(float moveX, float prevX, float moveY, float prevY)
        {
            ePaddleLean lean = ePaddleLean.Neutral;
            if (moveX < prevX)
            {
                if (moveY < prevY)
                {
                    lean = ePaddleLean.LeftBack;
                }
                else if (moveY > prevY)
                {
                    lean = ePaddleLean.LeftForward;
                }
                else
                {
                    lean = ePaddleLean.Left;
                }
            }
            else if (moveX > prevX)
            {
                if (moveY < prevY)
                {
                    lean = ePaddleLean.RightBack;
                }
                else if (moveY > prevY)
                {
                    lean = ePaddleLean.RightForward;
                }
                else
                {
                    lean = ePaddleLean.Right;
                }
            }
            else
            {
                if (moveY < prevY)
                {
                    lean = ePaddleLean.Back;
                }
                else if (moveY > prevY)
                {
                    lean = ePaddleLean.Forward;
                }
                else
                {
                    lean = ePaddleLean.Neutral;
                }
            }

            return lean;
        }

        /// <summary>
        /// Leans from the signs alone: negative X is left, negative Y is forward, and exactly zero
        /// counts as no movement on that axis.
        /// </summary>
        private ePaddleLean CalcRelativePaddleLean(float moveX, float moveY)
        {
            ePaddleLean lean = ePaddleLean.Neutral;

            if (moveX < 0)
            {
                if (moveY < 0)
                {
                    lean = ePaddleLean.LeftForward;
                }
                else if (moveY > 0)
                {
                    lean = ePaddleLean.LeftBack;
                }
                else
                {
                    lean = ePaddleLean.Left;
                }
            }
            else if (moveX > 0)
            {
                if (moveY < 0)
                {
                    lean = ePaddleLean.RightForward;
                }
                else if (moveY > 0)
                {
                    lean = ePaddleLean.RightBack;
                }
                else
                {
                    lean = ePaddleLean.Right;
                }
            }
            else
            {
                if (moveY < 0)
                {
                    lean = ePaddleLean.Forward;
                }
                else if (moveY > 0)
                {
                    lean = ePaddleLean.Back;
                }
                else
                {
                    lean = ePaddleLean.Neutral;
                }
            }

            return lean;
        }

        /// <summary>
        /// Turns a lean into ±fPaddleRotationInc on one axis, or on both for diagonals; Neutral and
        /// any other value give zero tilt.
        /// </summary>
        public void SetupRotationForPaddleLean(ePaddleLean lean)
        {
            Vector2 rotation = Vector2.Zero;

            switch (lean)
            {
                case ePaddleLean.Neutral:
                    rotation.X = 0.0f;
                    rotation.Y = 0.0f;
                    break;
                case ePaddleLean.Left:
                    rotation.X = -fPaddleRotationInc;
                    break;
                case ePaddleLean.Right:
                    rotation.X = fPaddleRotationInc;
                    break;
                case ePaddleLean.Forward:
                    rotation.Y = fPaddleRotationInc;
                    break;
                case ePaddleLean.Back:
                    rotation.Y = -fPaddleRotationInc;
                    break;
                case ePaddleLean.LeftForward:
                    rotation.X = -fPaddleRotationInc;
                    rotation.Y = fPaddleRotationInc;
                    break;
                case ePaddleLean.LeftBack:
                    rotation.X = -fPaddleRotationInc;
                    rotation.Y = -fPaddleRotationInc;
                    break;
                case ePaddleLean.RightForward:
                    rotation.X = fPaddleRotationInc;
                    rotation.Y = fPaddleRotationInc;
                    break;
                case ePaddleLean.RightBack:
                    rotation.X = fPaddleRotationInc;
                    rotation.Y = -fPaddleRotationInc;
                    break;
            }

            fPaddleRotation = rotation;
        }

        /// <summary>
        /// Renders the paddle and its shadow and refreshes the world collision box; the guards
        /// mirror Update's, and player 2 is hidden in single-player games.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (Program.myGame.ShowingExitAds)
                return;

            if (Program.myGame.GameStatus == BlockBUSTERGame.Status.WaitingOnNetLevelInit)
                return;

            if (Program.myGame.NumPlayers == 1 && PlayerId == 2)
                return;

            if (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo)
                return;

            if (Program.myGame.WaitingForNetworkInit)
                return;
            
            if (paddleModel != null)
            {
                BaseGame.Device.RenderState.DepthBufferEnable = true;
                BaseGame.Device.RenderState.DepthBufferWriteEnable = true;

                // Adds two axis-angle quaternions and normalizes the sum to blend both tilts. For
                // Neutral, both are identity, the sum is (0,0,0,2), and normalizing gives identity
                // again.
                Quaternion rquat = Quaternion.CreateFromAxisAngle(BaseGame.InverseViewMatrix.Forward, fPaddleRotation.X * 3f)
                    + Quaternion.CreateFromAxisAngle(BaseGame.InverseViewMatrix.Right, fPaddleRotation.Y * 3f);
                rquat.Normalize();
                Matrix matRotQuat = Matrix.CreateFromQuaternion(rquat);


                // Applied in this order: scale, a spin about Y of π radians per second of game
                // time, the lean tilt, and then the committed position.
                renderlocation = Matrix.Identity *
                                        Matrix.CreateScale(PaddleScale) *
                                        Matrix.CreateRotationY((BaseGame.TotalTimeMs * MathHelper.Pi) / 1000f) *
                                        matRotQuat *
                                        PaddleRenderMatrix;

                // The last argument is 1 for the active player's paddle and 0.6 for the other.
                Program.myGame.AddModelToRender(paddleModel, renderlocation, false, true, (Program.myGame.ActivePlayer == PlayerId) ? 1f : 0.6f);

                // Hands the jammed-ball logic the paddle's current pose under id 1.
                Program.myGame.ActiveBall.UpdateBallJammed(1, renderlocation);

                if (Program.myGame.ActivePlayer == PlayerId)
                {
                    // Lays the billboard flat with a 90-degree turn about X and drops it 0.15
                    // below the paddle; drawn only for the active player.
                    Matrix shadowloc = Matrix.CreateRotationX(MathHelper.Pi * 0.5f) * renderlocation;
                    shadowloc.M42 -= 0.15f;
                    Graphics.Billboard.Render(tPaddleShadow.XnaTexture, Billboard.BlendMode.NormalAlphaBlending, shadowloc, 50, 50, Color.DarkViolet, false, Billboard.BBType.Arena);
                }

                // The box is scaled and moved but ignores spin and tilt, so it stays axis-aligned
                // at a fixed size; collision code sees the pose from the last Draw.
                paddleBB.Min.X = vMinBB.X * PaddleScale + renderlocation.Translation.X;
                paddleBB.Min.Y = vMinBB.Y * PaddleScale + renderlocation.Translation.Y;
                paddleBB.Min.Z = vMinBB.Z * PaddleScale + renderlocation.Translation.Z;

                paddleBB.Max.X = vMaxBB.X * PaddleScale + renderlocation.Translation.X;
                paddleBB.Max.Y = vMaxBB.Y * PaddleScale + renderlocation.Translation.Y;
                paddleBB.Max.Z = vMaxBB.Z * PaddleScale + renderlocation.Translation.Z;
            }
        }
    }
}
