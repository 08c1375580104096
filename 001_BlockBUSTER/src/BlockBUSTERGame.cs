/*
 * Runs the game's main loop on top of BaseGame. Initialize creates and registers the gameplay
 * components, and each frame Update drives the menus, intro, networking, storage and level
 * progress, while Draw renders shadows, models and the heads-up display. Components hand their
 * models to Draw through the shared static modelsToRender array by calling AddModelToRender. Game
 * state is a set of flags such as GameOver, NewLevel, ShowMenu and bShowIntro, plus the NetStatus
 * and storage enums; several property setters have side effects, such as arming the ball's serve
 * delay. High scores live in a 30-entry table, ten rows per difficulty, loaded and saved through a
 * storage device the player picks; new scores are queued and merged once that table is loaded.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using BlockBUSTER.Game;
using BlockBUSTER.Graphics;
using BlockBUSTER.Helpers;
using BlockBUSTER.Sounds;
using BlockBUSTER.Shaders;
using XMLLevel;
using XMLHighScores;
using Texture = BlockBUSTER.Graphics.Texture;
using Model = BlockBUSTER.Graphics.Model;

#endregion

namespace BlockBUSTER
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class BlockBUSTERGame : BaseGame
    {
        /// <summary>
        /// Upper bound on models queued per frame. AddModelToRender ignores any model offered once
        /// 2000 entries are held, so those models are simply not drawn that frame.
        /// </summary>
        const int MaxNumberOfModelsToRender = 2000;
       /// <summary>
       /// Static and shared by all callers. Slots are overwritten in place each frame and only the
       /// first numOfModelsToRender entries are valid, so older data past that count is never read
       /// by Draw's loops.
       /// </summary>
       public static ModelAndMatrix[] modelsToRender = new ModelAndMatrix[MaxNumberOfModelsToRender];
       /// <summary>
       /// Count of queued models and index of the next free slot. Update sets it back to zero, and
       /// each successful AddModelToRender call advances it by one.
       /// </summary>
       public static int numOfModelsToRender = 0;

        /// <summary>
        /// One queued draw request. Draw reads the flags to pick passes: isBall, or isBlock
        /// together with isDisabled, makes the model cast a shadow. isPaddle makes it receive
        /// shadows and be drawn in the first pass with its alpha. Every entry without isPaddle is
        /// drawn later without alpha, so alpha only matters for paddles.
        /// </summary>
        public struct ModelAndMatrix
        {
            public Model model;
            public Matrix matrix;
            public bool isBall;
            public bool isPaddle;
            public bool isBlock;
            public bool isDisabled;
            public float alpha;
        }

        /// <summary>
        /// Refreshed after base.Update, so components that read it during base.Update still see the
        /// previous frame's value.
        /// </summary>
        public int TimeThisFrame = 0;
        int nextdemolevel = 1;

        public BBInput InputManager;
        public LevelManager ActiveLevel;
        public SimpleEffect SimpleEffectsManager;
        public FallingEffect FallingEffectsManager;
        public Particle ParticleManager;
        public Ball ActiveBall;
        bool activeplayerswitch = false;
        public Paddle ActivePaddlePlayer1;
        public Paddle ActivePaddlePlayer2;
        public Projectile ProjectileManager;
        public Menu MenuManager;
        /// <summary>
        /// Which seat this machine holds. StartNetGame sets 1 when creating a session and 2 when
        /// joining one, and a local game start sets it back to 1.
        /// </summary>
        public int thisPlayer = 1;
        /// <summary>
        /// Whose turn it is, 1 or 2. Written through ActivePlayer, whose setter also straightens
        /// the paddle lean.
        /// </summary>
        int activeplayer = 1;
        /// <summary>
        /// Current level number. Training missions use 1 to MaxTrainingLevels and the campaign runs
        /// from MaxTrainingLevels + 1 to MaxLevels, so with these defaults training is levels 1-3
        /// and the campaign is levels 4-22.
        /// </summary>
        public int LevelId = 1;
        public int MaxLevels = 22;
        public int MaxTrainingLevels = 3;
        public int Player1Score = 0;
        public int Player2Score = 0;
        /// <summary>
        /// Points waiting to be awarded in TwoPlayerVs. AddScore puts every point here instead of
        /// on a player, and ApplyScore moves the whole pot to one player and empties it.
        /// </summary>
        public int Pot = 0;
        /// <summary>
        /// Starts true so the game opens in the over state behind the menu. The GameOver setter
        /// only runs its high-score and reset work on a false-to-true change, and writing this
        /// field directly would skip that work.
        /// </summary>
        public bool bGameOver = true;
        bool bPause = false;
        bool bPauseChanged = false;
        public bool bWon = false;
        /// <summary>
        /// Starts true. When set to true, the NewLevel setter also arms the ball's serve delay,
        /// which a direct write to this field would not do.
        /// </summary>
        private bool bNewLevel = true;
        private bool bFirst = true;

        public Texture tEnergyBarFrame;
        public Texture tEnergyBar;

        public Texture tSettingsBarFrame;
        public Texture tSettingsBar;

        // Intro Stuff
        Texture BlackPict;
        AnimatedTexture _3DAlnebexLogo;
        Texture NotDaddysBreakout;
        Texture BlockBusterLogo;
        Texture LegacyBreakoutPict;
        float currScale = 1f;
        float prevScale = 1f;
        float IntroScaleSpeed = 4f;
        float ElapsedCellTime = 0;
        /// <summary>
        /// Milliseconds gathered since the intro last moved to a new frame or started a hold.
        /// ShowIntro zeroes it on each change.
        /// </summary>
        float ElapsedFrameTime = 0;
        /// <summary>
        /// How long the intro holds on frame 20, in milliseconds.
        /// </summary>
        float DelayBetweenIntroFrames = 1000; 
        /// <summary>
        /// Minimum time each intro frame stays up when the intro is not holding, in milliseconds.
        /// </summary>
        float DelayBetweenIntroCells = 35; 
        /// <summary>
        /// How long the intro holds on frame 56, in milliseconds.
        /// </summary>
        float DelayEndIntroFrames = 2000; 
        float StartPauseTime = 0;
        int DelayCounter = 0;

        public FpsCounter SpeedManager;

        /// <summary>
        /// Energy bar frame and fill rectangles in screen pixels. Draw rebuilds both every frame,
        /// before use, from 800x600 layout values scaled by XToRes800 and YToRes600.
        /// </summary>
        Rectangle energyBasePos;
        Rectangle energyBarPos;

        public PowerUpManager PowerUps;

        float cameraorientationX = 0;
        float cameraorientationZ = 0;

        Menu.GameTypes gametype;
        Menu.NetworkSelectionItems nettype;

        public RotationCamera rotCamera;

        NetStatus gamenetstatus;
        Status gamestatus;

        /// <summary>
        /// Current network session. StartHost and goJoin assign it. EndGame disposes and clears it
        /// for host and guest alike, while ReInit does so only on the host.
        /// </summary>
        public NetworkSession netsession;
        /// <summary>
        /// Sessions returned by the last FindNetGame. goJoin indexes it with FindNetCurrSel, and
        /// DrawFindResults pages through it.
        /// </summary>
        AvailableNetworkSessionCollection availablesessions;
        /// <summary>
        /// Shared by StartHost and FindNetGame. Slot 0 holds the main menu selection and slot 1 is
        /// zero, so a search looks for hosts that wrote the same values when they created their
        /// session.
        /// </summary>
        NetworkSessionProperties searchProperties = new NetworkSessionProperties();
        /// <summary>
        /// Sessions shown per page by DrawFindResults. Each session takes nine rows of
        /// FindNetLineSpacing, 20 units in the 800x600 layout, so two sessions fill rows from y 190
        /// down to y 510.
        /// </summary>
        int maxlinesperpage = 2;
        int FindNetLineSpacing = 20;
        int FindNetLinesPerPage;
        /// <summary>
        /// Page of find results being drawn. The first session on page p is at index
        /// maxlinesperpage * p.
        /// </summary>
        int FindNetPageNum = 0;
        /// <summary>
        /// Scratch value written by the loop in DrawFindResults. It holds the absolute position in
        /// availablesessions of the row being drawn.
        /// </summary>
        int FindNetIndex;
        int findnetcurrsel = 0;

        /// <summary>
        /// Names shown in the score lines. netsession_GameStarted sets both from the session's
        /// gamertags; in a local game, Draw overwrites Player1 every frame from GetPlayer(1).
        /// </summary>
        public string Player1;
        public string Player2;

        /// <summary>
        /// Set to WaitingOnNetLevelInit on the joining machine when a network game starts; ReInit
        /// returns it to None.
        /// </summary>
        public enum Status
        {
            None,
            InGame,
            WaitingOnNetLevelInit
        }

        /// <summary>
        /// Network setup stages. A typical path is None, then WaitingForSignIn if nobody is signed
        /// in, then WaitingForStartNetGame for a host or WaitingForFindNetGame for a guest. After
        /// that comes WaitingForJoinNetGame after a successful join, or FailedJoinNetGame after
        /// failed tries, and InGame once the session's GameStarted event fires.
        /// </summary>
        public enum NetStatus
        {
            None,
            WaitingForNetworkInit,
            WaitingForSignIn,
            WaitingForStartNetGame,
            WaitingForFindNetGame,
            WaitingForJoinNetGame,
            FailedJoinNetGame,
            InGame,
            LevelChange
        }

        enum GameMode
        {
            Practice,
            Campaign,
            PlayerVs,
            PlayerCoop
        }

        enum SkillLevel
        {
            Beginner,
            Intermediate,
            Advanced
        }

        /// <summary>
        /// Its values 0, 1 and 2 line up with the searchProperties slots that StartHost and
        /// FindNetGame write by number: 0 for the menu selection and 1 for skill.
        /// </summary>
        enum SessionProperty
        {
            GameMode,
            SkillLevel,
            ScoreToWin
        }

        /// <summary>
        /// The GamerServicesComponent must be registered before Gamer.SignedInGamers, Guide and
        /// network sessions can be used. The rotation camera is registered here so that it is a
        /// component from the first frame.
        /// </summary>
        public BlockBUSTERGame()
            : base()
        {
           
            // Create the gamer services component.
            Components.Add(new GamerServicesComponent(this));
            rotCamera = new RotationCamera(this);
            SetCamera(rotCamera);
       }

        public GameComponent currentCamera;

        /// <summary>
        /// Keeps a single camera component registered. Update passes rotCamera again after Back or
        /// a game start; because the current camera is removed first, that same object is removed
        /// and re-added rather than added twice.
        /// </summary>
        public void SetCamera(GameComponent camera)
        {
            if (currentCamera != null)
            {
                Components.Remove(currentCamera);
            }
            Components.Add(camera);
            currentCamera = camera;
        }
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load content.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Update retries gamesettings.Load and Save every frame until their statuses report
            // Loaded and Saved.
            gamesettings = new GameSettings();

            BlackPict = new Texture("black");

            tSettingsBarFrame = new Texture("energybarframe");
            tSettingsBar = new Texture("energybar");

            tEnergyBarFrame = new Texture("energybarframevertical");
            tEnergyBar = new Texture("energybarvertical");

            Sound.StartMusic();

            SimpleEffectsManager = new SimpleEffect(this);
            Components.Add(SimpleEffectsManager);

            FallingEffectsManager = new FallingEffect(this);
            Components.Add(FallingEffectsManager);

            ParticleManager = new Particle(this);
            Components.Add(ParticleManager);

            ProjectileManager = new Projectile(this);
            Components.Add(ProjectileManager);

            MenuManager = new Menu(this);
            Components.Add(MenuManager);

            InputManager = new BBInput(this);
            Components.Add(InputManager);

            // The level manager starts on LevelId 1, which stays loaded behind the intro and menu
            // until a game start picks the real level.
            ActiveLevel = new LevelManager(this, LevelId);
            Components.Add(ActiveLevel);

            ActiveBall = new Ball(this);
            Components.Add(ActiveBall);

            // Both paddles load the same model. The last argument, 1 or 2, is the player id that
            // GetPaddle and ActivePaddle map back to these two fields.
            ActivePaddlePlayer1 = new Paddle(this, "PaddlePalePurple",1);
            Components.Add(ActivePaddlePlayer1);

            ActivePaddlePlayer2 = new Paddle(this, "PaddlePalePurple",2);
            Components.Add(ActivePaddlePlayer2);

            SpeedManager = new FpsCounter(this);
            Components.Add(SpeedManager);

            PowerUps = new PowerUpManager(this);
            Components.Add(PowerUps);
        }

        /// <summary>
        /// Returns the match to its starting state: level 1, player 1's turn, serve delay armed
        /// through NewLevel, and timers and shield-hit count zeroed. Scores, GameType and per-level
        /// objects are left alone; LevelReInit and the game-start code handle those. Any network
        /// setup is dropped, but the session object is ended and disposed only on the host, so a
        /// guest keeps its netsession reference here.
        /// </summary>
        public void ReInit()
        {
            NewLevel = true;
            Pause = false;
            Won = false;
            // Going through ActivePlayer rather than the field also sets the previously active
            // paddle's lean back to neutral.
            ActivePlayer = 1;
            LevelId = 1;
            ActiveLevel.ReInit(LevelId);
            if (GameNetStatus != NetStatus.None)
            {
                NetType = Menu.NetworkSelectionItems.None;
                MenuManager.NetworkSelectionItem = Menu.NetworkSelectionItems.None;
                if (netsession != null)
                {
                    if (netsession.IsHost)
                    {
                        // Only a session that has started playing is ended before disposal; a
                        // session still in its lobby is just disposed.
                        if (GameNetStatus == NetStatus.InGame)
                            netsession.EndGame();

                        netsession.Dispose();
                        netsession = null;
                    }
                }
                GameNetStatus = NetStatus.None;
            }
            GameStatus = Status.None;
            TimePlayingLevel = 0;
            TimePlayingCampaign = 0;
            TimesObjectHitShield = 0;
        }

        /// <summary>
        /// Resets the objects that live within one level: both paddles, the ball, power-ups,
        /// projectiles and the three effect managers, plus the level timer and shield-hit count. It
        /// neither loads a level nor changes scores, so callers pair it with ActiveLevel.ReInit
        /// when the level itself must change.
        /// </summary>
        public void LevelReInit()
        {
            ActivePaddlePlayer1.ReInit();
            ActivePaddlePlayer2.ReInit();
            ActiveBall.ReInit();
            PowerUps.ReInit();
            ProjectileManager.ReInit();
            SimpleEffectsManager.ReInit();
            FallingEffectsManager.ReInit();
            ParticleManager.ReInit();
            TimePlayingLevel = 0;
            TimesObjectHitShield = 0;
        }

        public Menu.NetworkSelectionItems NetType
        {
            get
            {
                return nettype;
            }
            set
            {
                nettype = value;
            }
        }

        /// <summary>
        /// Two for either two-player type, and one for every other game type, including None.
        /// </summary>
        public int NumPlayers
        {
            get
            {
                if (GameType == Menu.GameTypes.TwoPlayerCoop || GameType == Menu.GameTypes.TwoPlayerVs)
                    return 2;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Adds one point per call. In TwoPlayerVs the point goes to Pot; in every other type it
        /// goes to whichever player ActivePlayer names, and any value other than 1 counts as player
        /// 2.
        /// </summary>
        public void AddScore()
        {
            if (GameType == Menu.GameTypes.TwoPlayerVs)
            {
                Pot += 1;
            }
            else
            {
                if (ActivePlayer == 1)
                {
                    Player1Score += 1;
                }
                else
                {
                    Player2Score += 1;
                }
            }
        }

        /// <summary>
        /// Pays the whole pot to one player and empties it. Example: with Pot at 7 and playerid 2,
        /// Player2Score gains 7 and Pot becomes 0. Any id other than 1 pays player 2.
        /// </summary>
        public void ApplyScore(int playerid)
        {
            if (playerid == 1)
            {
                Player1Score += Pot;
            }
            else
            {
                Player2Score += Pot;
            }
            Pot = 0;
        }

        public bool ActivePlayerSwitch
        {
            get
            {
                return activeplayerswitch;
            }
            set
            {
                activeplayerswitch = value;
            }
        }

        /// <summary>
        /// The setter first straightens the paddle that was active before the change. A value of 0
        /// toggles the turn: 1 becomes 2 and anything else becomes 1. Any other value is stored as
        /// given, and ActivePaddle treats every value except 1 as player 2.
        /// </summary>
        public int ActivePlayer
        {
            get
            {
                return activeplayer;
            }
            set
            {
                ActivePaddle.paddleLean = Paddle.ePaddleLean.Neutral;
                ActivePaddle.SetupRotationForPaddleLean(Paddle.ePaddleLean.Neutral);
                if (value == 0)
                {
                    if (activeplayer == 1)
                    {
                        activeplayer = 2;
                    }
                    else
                    {
                        activeplayer = 1;
                    }
                }
                else
                {
                    activeplayer = value;
                }
                
            }
        }

        public Paddle ActivePaddle
        {
            get
            {
                if (ActivePlayer == 1)
                {
                    return ActivePaddlePlayer1;
                }
                else
                {
                    return ActivePaddlePlayer2;
                }
            }
        }

        /// <summary>
        /// Only 2 maps to the second paddle; any other id, such as 0 or 3, gives player 1. GetScore
        /// and ApplyScore do the reverse and send any id other than 1 to player 2.
        /// </summary>
        public Paddle GetPaddle(int playerid)
        {
            if (playerid == 2)
            {
                return ActivePaddlePlayer2;
            }
            return ActivePaddlePlayer1;
        }

        public int FindNetCurrSel
        {
            get
            {
                return findnetcurrsel;
            }
            set
            {
                findnetcurrsel = value;
            }
        }

         bool shareeffects = true;

        public bool ShareEffects
        {
            get
            {
                return shareeffects;
            }
            set
            {
                shareeffects = value;
            }
        }


        public float CameraOrientationX
        {
            get
            {
                return cameraorientationX;
            }
            set
            {
                cameraorientationX = value;
            }
        }

        public float CameraOrientationZ
        {
            get
            {
                return cameraorientationZ;
            }
            set
            {
                cameraorientationZ = value;
            }
        }

        /// <summary>
        /// True in every network stage between None and InGame, including FailedJoinNetGame and
        /// LevelChange.
        /// </summary>
        public bool WaitingForNetworkInit
        {
            get
            {
                if (GameNetStatus != NetStatus.None && GameNetStatus != NetStatus.InGame)
                {
                    return true;
                }
                return false;
            }
        }
         

        public NetStatus GameNetStatus
        {
            get
            {
                return gamenetstatus;
            }
            set
            {
                gamenetstatus = value;
            }
        }

        public Status GameStatus
        {
            get
            {
                return gamestatus;
            }
            set
            {
                gamestatus = value;
            }
        }

        /// <summary>
        /// Reads the level through Program.myGame rather than through this instance. True when the
        /// destroyed and total block counts are equal, so a level with no blocks counts as beaten
        /// on the first check.
        /// </summary>
        public bool LevelBeat
        {
            get
            {
                return Program.myGame.ActiveLevel.CurrentLevel.BlockDestroyedCount == Program.myGame.ActiveLevel.CurrentLevel.BlockTotalCount;
            }
        }

        /// <summary>
        /// Shorthand overloads. Each fills the next parameter with a default, ending with isPaddle
        /// false, alpha 1, isBlock false and isDisabled false.
        /// </summary>
        public void AddModelToRender(Model setModel, Matrix renderMatrix, bool bisBall)
        {
            AddModelToRender(setModel, renderMatrix, bisBall, false);
        }

        public void AddModelToRender(Model setModel, Matrix renderMatrix, bool bisBall, bool bisPaddle)
        {
            AddModelToRender(setModel, renderMatrix, bisBall, bisPaddle, 1f);
        }

        public void AddModelToRender(Model setModel, Matrix renderMatrix, bool bisBall, bool bisPaddle, float alpha)
        {
            AddModelToRender(setModel, renderMatrix, bisBall, bisPaddle, alpha, false, false);
        }

        public void AddModelToRender(Model setModel, Matrix renderMatrix, bool bisBall, bool bisPaddle, float alpha,
            bool bisBlock, bool bisDisabled)
        {
            // When the list is full, the request is dropped without any error.
            if (numOfModelsToRender >= MaxNumberOfModelsToRender)
            {
                return;
            }
            modelsToRender[numOfModelsToRender].model = setModel;
            modelsToRender[numOfModelsToRender].matrix = renderMatrix;
            modelsToRender[numOfModelsToRender].isBall = bisBall;
            modelsToRender[numOfModelsToRender].isPaddle = bisPaddle;
            modelsToRender[numOfModelsToRender].alpha = alpha;
            modelsToRender[numOfModelsToRender].isBlock = bisBlock;
            modelsToRender[numOfModelsToRender].isDisabled = bisDisabled;
            numOfModelsToRender++;
        }

        /// <summary>
        /// True while the intro animation holds on frame 20 or 56 instead of advancing.
        /// </summary>
        public bool bPauseIntro = false;
        public int iShowIntroState = 0;
        /// <summary>
        /// Frame index into the intro animation that ShowIntro draws.
        /// </summary>
        public int introcurrframe = 0;
        /// <summary>
        /// Milliseconds spent on the current level. Update adds each frame's elapsed time and the
        /// level bonus subtracts the total, so a slower clear earns less.
        /// </summary>
        public float TimePlayingLevel = 0;
        /// <summary>
        /// Milliseconds across the campaign. It is not zeroed between levels, only by ReInit, a
        /// game start and the final-level branch, and it feeds the campaign bonus and the recorded
        /// high-score time.
        /// </summary>
        public float TimePlayingCampaign = 0;
        /// <summary>
        /// Shield hits on the current level. Each one subtracts 1000 × LevelId in the level bonus
        /// before the division by 1000, which works out to LevelId points per hit.
        /// </summary>
        public int TimesObjectHitShield = 0;
        public int bonusscore = 0;
        public int bonuscampaignscore = 0;

        public XMLHighScores.HighScores HighScoresManager = null;
        /// <summary>
        /// Handle returned by Guide.BeginShowStorageDeviceSelector. HighScoresLoad polls it on
        /// later calls until it completes.
        /// </summary>
        IAsyncResult result = null;
        string highscoresfilename;
        /// <summary>
        /// Device the player picked for high scores. It is null until chosen, and is set back to
        /// null when the device disconnects or a load or save throws, after which loading starts
        /// over.
        /// </summary>
        public StorageDevice storagedevice = null;
        /// <summary>
        /// While true, Update stops after its storage checks, HighScoresLoad and HighScoresSave
        /// return at once, and Draw plays the intro. ShowIntro clears it when Play is pressed.
        /// </summary>
        public bool bShowIntro = true;
        /// <summary>
        /// Lets the first ShowIntro call draw only the backdrop frame, so the time of that first
        /// frame is not counted toward the animation.
        /// </summary>
        public bool _LoadingIntro = true;
        public enum eXMLStorageDevices{notchosen, choosing, chosen}

        public eXMLStorageDevices StorageDeviceStatus = eXMLStorageDevices.notchosen;
        public enum eXMLFileLoaded { NotLoaded, Loading, Loaded, choosingdevice }
        public enum eScoresSaved { NotSaved, Saving, Saved, choosingdevice }
        /// <summary>
        /// Starts NotLoaded so that Update begins loading once the intro is over.
        /// HighScoresUpdateSave sets it back to NotLoaded to force a reload.
        /// </summary>
        public eXMLFileLoaded highscoresloaded = eXMLFileLoaded.NotLoaded;
        /// <summary>
        /// Starts Saved so that nothing is written until MergeHighScoreAndSave marks a change.
        /// </summary>
        public eScoresSaved highscoressaved = eScoresSaved.Saved;

        public GameSettings gamesettings;

        public enum DifficultyLevels { Easy, Normal, Hard }

        /// <summary>
        /// Recorded with each campaign high score through the GameOver setter, and shown after the
        /// level name outside training.
        /// </summary>
        public DifficultyLevels Difficulty = DifficultyLevels.Easy;

        /// <summary>
        /// Scores waiting to be merged into the loaded table. They stay queued across frames until
        /// HighScoresManager is loaded.
        /// </summary>
        public List<sNewHighScore> lNewHighScores = new List<sNewHighScore>();

        public struct sNewHighScore
        {
            public string name;
            public int score;
            public float time;
            public DifficultyLevels difficulty;
        }

        /// <summary>
        /// Side effects happen only on a false-to-true change. On that change, a non-demo
        /// campaign's score and campaign time are queued for the high-score table, the camera state
        /// is saved, and a running demo is stopped and the match reset. Power-ups are also reset
        /// and the ball's serve delay is armed, which holds back both the restart prompt and
        /// Update's start check until the delay runs out.
        /// </summary>
        public bool GameOver
        {
            set
            {
                // Want to update the highscores if not already game over and we set gameover
                if (bGameOver == false)
                {
                    if (value == true)
                    {
                        if (!(Program.myGame.MenuManager.RunningDemo) && gametype==Menu.GameTypes.Campaign)
                        {
                            HighScoresUpdateSave(GetPlayer(ActivePlayer), GetScore(ActivePlayer),
                                                 TimePlayingCampaign, Difficulty);
                        }
                    }
                }


                if ((value == true) && (bGameOver == false))
                {
                    rotCamera.SaveState();

                    if (Program.myGame.MenuManager.RunningDemo == true)
                    {
                        Program.myGame.MenuManager.RunningDemo = false;
                        ReInit();
                    }

                    PowerUps.ReInit();
            // Want Pause before return to main menu of new round after game over
                    ActiveBall.servedelaytimer = Ball.servedelaywait;
                }
                // Stored last so that the checks above see the previous value.
                bGameOver = value;
            }
            get
            {
                return bGameOver;
            }
        }

        /// <summary>
        /// Stores the value as given. Draw reads bWon to choose between the win screen and the
        /// game-over screen.
        /// </summary>
        public bool Won
        {
            set
            {
                bWon = value;
                if (value == true)
                {
                    bWon = true;
                }
                if (value == false)
                {
                    bWon = false;
                }
            }
            get
            {
                return bWon;
            }
        }

        /// <summary>
        /// Leaves any game for the main menu. GameOver is set first so that a campaign score is
        /// queued, then ReInit resets the match. When ReInit has already disposed a host's session,
        /// netsession is null and the block below is skipped; otherwise the session is closed here,
        /// for hosts and guests alike. Also used as the handler for the session's GamerLeft and
        /// GameEnded events.
        /// </summary>
        public void EndGame()
        {
            GameOver = true;
            ReInit();
            MenuManager.MenuSelected = false;
            MenuManager.ShowMenu = true;
            MenuManager.CurrentMenu = Menu.Menus.MainMenu;
            NetType = Menu.NetworkSelectionItems.None;
            MenuManager.NetworkSelectionItem = Menu.NetworkSelectionItems.None;
            if (netsession != null)
            {
                    if (GameNetStatus == NetStatus.InGame && netsession.IsHost)
                    {
                        netsession.EndGame();
                    }

                    netsession.Dispose();
                    netsession = null;
            }
            GameNetStatus = NetStatus.None;
            GameType = Menu.GameTypes.None;
        }

        public Menu.GameTypes GameType
        {
            get
            {
                return gametype;
            }
            set
            {
                gametype = value;
            }
        }

        /// <summary>
        /// Setting it true arms the ball's serve delay. Draw hides the game-over text while it is
        /// true.
        /// </summary>
        public bool NewLevel
        {
            get
            {
                return bNewLevel;
            }
            set
            {
                bNewLevel = value;
                if (bNewLevel)
                {
                    ActiveBall.servedelaytimer = Ball.servedelaywait;
                }
            }
        }
        public bool Pause
        {
            get
            {
                return bPause;
            }
            set
            {
                bPause = value;
            }
        }

        public bool PauseChanged
        {
            get
            {
                return bPauseChanged;
            }
            set
            {
                bPauseChanged = value;
            }
        }

        /// <summary>
        /// Sign-in events arrive here for any gamer, but only a pending network start acts on them.
        /// With nobody signed in it falls back to the main menu; otherwise it retries StartNetGame
        /// with the stored NetType.
        /// </summary>
        private void newGamerSignedIn(object sender, SignedInEventArgs e)
        {
            if (GameNetStatus == NetStatus.WaitingForSignIn)
            {
                GameNetStatus = NetStatus.WaitingForStartNetGame;
                if (Gamer.SignedInGamers.Count == 0)
                {
                    GameNetStatus = NetStatus.None;
                    GameOver = true;
                    MenuManager.ShowMenu = true;
                    MenuManager.CurrentMenu = Menu.Menus.MainMenu;
                    return;
                }
                StartNetGame(NetType);
            }
        }

        /// <summary>
        /// Any gamer leaving ends the whole game on this machine.
        /// </summary>
        private void netsession_GamerLeft(object sender, GamerLeftEventArgs e)
        {
            EndGame();
        }

        private void netsession_GamerJoined(object sender, GamerJoinedEventArgs e)
        {
        }

        /// <summary>
        /// Fires on host and guest when the host calls StartGame. The host only starts with two
        /// gamers present, so indexes 0 and 1 exist; their gamertags become Player1 and Player2.
        /// </summary>
        private void netsession_GameStarted(object sender, GameStartedEventArgs e)
        {
            GameNetStatus = NetStatus.InGame;

            Player1 = netsession.AllGamers[0].Gamertag;
            Player2 = netsession.AllGamers[1].Gamertag;

            GameOver = false;
            Won = false;

            // A guest waits in WaitingOnNetLevelInit instead of starting play directly.
            if (!(netsession.IsHost))
                GameStatus = Status.WaitingOnNetLevelInit;
        }

        private void netsession_GameEnded(object sender, GameEndedEventArgs e)
        {
            EndGame();
        }

        /// <summary>
        /// Starts hosting or searching for the chosen kind of session. With nobody signed in, it
        /// opens the sign-in guide instead and waits; newGamerSignedIn calls this again after a
        /// sign-in. Any other selection returns without changing the status.
        /// </summary>
        private void StartNetGame(Menu.NetworkSelectionItems nettype)
        {
            if (Gamer.SignedInGamers.Count == 0)
            {
                // Removing the handler before adding it keeps exactly one subscription, even when
                // this runs many times.
                SignedInGamer.SignedIn -= new EventHandler<SignedInEventArgs>(newGamerSignedIn);
                SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(newGamerSignedIn);
                GameNetStatus = NetStatus.WaitingForSignIn;
                // Guide.ShowSignIn(1, true) asks for one pane and online profiles only. It is
                // skipped while the guide is already open.
                if (!Guide.IsVisible)
                    Guide.ShowSignIn(1, true);
            }
            else
            {
                switch (nettype)
                {
                    case Menu.NetworkSelectionItems.CreateXboxLiveSession:
                        thisPlayer = 1;
                        StartHost(NetworkSessionType.PlayerMatch);
                        break;
                    case Menu.NetworkSelectionItems.JoinXboxLiveSession:
                        thisPlayer = 2;
                        FindNetGame(NetworkSessionType.PlayerMatch);
                        break;
                    case Menu.NetworkSelectionItems.CreateSystemLinkLANSession:
                        thisPlayer = 1;
                        StartHost(NetworkSessionType.SystemLink);
                        break;
                    case Menu.NetworkSelectionItems.JoinSystemLinkLANSession:
                        thisPlayer = 2;
                        FindNetGame(NetworkSessionType.SystemLink);
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Creates a session for two gamers in total, up to two of them local, with no private
        /// slots, tagged with searchProperties. No one can join once play has begun, and the
        /// GamerLeft handler ends the game if either player leaves.
        /// </summary>
        private void StartHost(NetworkSessionType sestype)
        {
            GameNetStatus = NetStatus.WaitingForStartNetGame;
            searchProperties[0] = (int)MenuManager.MainMenuSelection;
            //don't match on skill since it's not relevant to game mode
            searchProperties[1] = 0;

            netsession = NetworkSession.Create(
                sestype,
                2, 2, 0, searchProperties
            );

            netsession.AllowHostMigration = false;
            netsession.AllowJoinInProgress = false;

            //Global Session Event Handlers
            netsession.GamerLeft += new EventHandler<GamerLeftEventArgs>(netsession_GamerLeft);
            netsession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(netsession_GamerJoined);
            netsession.GameStarted += new EventHandler<GameStartedEventArgs>(netsession_GameStarted);
            netsession.GameEnded += new EventHandler<GameEndedEventArgs>(netsession_GameEnded);
        }

        /// <summary>
        /// Searches synchronously for sessions of the given type that match searchProperties, for
        /// up to two local gamers. CheckNetGameLobby and DrawFindResults read the stored result.
        /// </summary>
        private void FindNetGame(NetworkSessionType sestype)
        {
            GameNetStatus = NetStatus.WaitingForFindNetGame;
            searchProperties[0] = (int)MenuManager.MainMenuSelection;
            //don't match on skill since it's not relevant to game mode
            searchProperties[1] = 0;

            int maxLocalGamers = 2;

            availablesessions =
                NetworkSession.Find(sestype, maxLocalGamers, searchProperties);
        }

        /// <summary>
        /// Polled each frame while a network game is being set up. In the host lobby, start
        /// succeeds only when this machine is the host, two gamers are present and all are ready;
        /// otherwise the ready button toggles the local gamer's flag. In the find screen, the join
        /// button tries the highlighted session and, on success, hooks the same four session events
        /// that StartHost hooks for a host. A guest that has joined can only toggle ready.
        /// </summary>
        private void CheckNetGameLobby()
        {
            if (GameNetStatus == NetStatus.WaitingForStartNetGame)
            {
                if (Program.myGame.InputManager.GameStartJustPressed
                    && (netsession.IsEveryoneReady)
                    && (netsession.AllGamers.Count == 2)
                    && (netsession.IsHost))
                {
                    netsession.StartGame();
                }
                else if (Program.myGame.InputManager.GameReadyJustPressed)
                {
                    netsession.LocalGamers[0].IsReady =
                        !(netsession.LocalGamers[0].IsReady);
                    return;
                }
            }
            else if (GameNetStatus == NetStatus.WaitingForFindNetGame ||
                     GameNetStatus == NetStatus.FailedJoinNetGame)
            {
                if (Program.myGame.InputManager.GameJoinJustPressed)
                {
                    // With an empty result list, the join press does nothing and the status stays
                    // as it was.
                    if (availablesessions.Count > 0)
                    {
                        bool bJoinSuccess = false;
                        // Each failed attempt also adds one to i, so with the loop's own step i
                        // runs 0, 2, 4 and the join is tried at most three times.
                        for (int i=0;i<5;i++)
                        {
                            if (!(goJoin()))
                            {
                                i += 1; 
                            }
                            else
                            {
                                bJoinSuccess = true;
                                break;
                            }
                        }
                        if (bJoinSuccess==false)
                        {
                            GameNetStatus = NetStatus.FailedJoinNetGame;
                            return;
                        }

                        // Event handlers are attached only after a successful join, to the session
                        // goJoin stored.
                        GameNetStatus = NetStatus.WaitingForJoinNetGame;

                        netsession.GamerLeft += new EventHandler<GamerLeftEventArgs>(netsession_GamerLeft);
                        netsession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(netsession_GamerJoined);
                        netsession.GameStarted += new EventHandler<GameStartedEventArgs>(netsession_GameStarted);
                        netsession.GameEnded += new EventHandler<GameEndedEventArgs>(netsession_GameEnded);
                    }
                    return;
                }
            }
            else if (GameNetStatus == NetStatus.WaitingForJoinNetGame)
            {
                if (Program.myGame.InputManager.GameReadyJustPressed)
                {
                    netsession.LocalGamers[0].IsReady =
                        !(netsession.LocalGamers[0].IsReady);
                }
            }
        }

        /// <summary>
        /// Tries to join the session at FindNetCurrSel. Any exception, including an index past the
        /// end of the list, is caught and reported as false; netsession is assigned only when Join
        /// returns.
        /// </summary>
        private bool goJoin()
        {
            bool bJoinSuccess = false;
            try
            {
                netsession = NetworkSession.Join(availablesessions[FindNetCurrSel]);
                bJoinSuccess = true;
            }
            catch
            {
            }
            return bJoinSuccess;
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Models added earlier in this frame, including during base.Update, are discarded
            // here, before any early return. What Draw renders is whatever gets added after this
            // point, such as during base.Draw.
            numOfModelsToRender = 0;
            TimeThisFrame = gameTime.ElapsedGameTime.Milliseconds;

            // While the exit adverts run, gameplay logic stops here and only Draw advances them.
            if (ShowingExitAds == true)
            {
                return;
            }
            // Set by ShowExitAds after the last advert.
            if (timeToExit == true)
            {
                this.Exit();
                return; 
            }
            // base.Update has already run, so components keep updating while the window is
            // inactive; only this class's own logic pauses.
            if (Program.myGame.IsActive == false)
            {
                return;
            }

            // Pumps the session every frame, before the guide check, so session events such as
            // GameStarted and GamerLeft are raised from here even while the guide is open.
            if (netsession != null)
            {
                netsession.Update();
            }

            // While the guide is open, nothing below runs, including storage and menu handling.
            if (Guide.IsVisible)
            {
                return;
            }

            if (gamesettings.xmlloadedstatus != GameSettings.eXMLFileLoaded.Loaded)
            {
                gamesettings.Load();
            }

            if (gamesettings.xmlsavedstatus != GameSettings.eScoresSaved.Saved)
            {
                gamesettings.Save();
            }

            // Until the table finishes loading, HighScoresManager is replaced each frame by
            // whatever HighScoresLoad returns, which is an empty HighScores while the device is
            // still being chosen.
            if (highscoresloaded != eXMLFileLoaded.Loaded)
            {
                HighScoresManager = HighScoresLoad();               
            }

           // Runs while a merge, or a save call that could not reach the device, has left the
           // table unsaved.
           if (highscoressaved != eScoresSaved.Saved)
            {                
                HighScoresSave(HighScoresManager);    
            }

            // A game-over score moves through here over one or more frames. The GameOver setter
            // queues it and marks the table not loaded, and the reload above finishes. This merge
            // then runs in that same frame and marks the table unsaved, and the save above writes
            // it on the next frame.
            if (lNewHighScores.Count > 0)
            {
                MergeHighScoreAndSave();
            }

            // Nothing past this point runs while the intro plays.
            if (bShowIntro == true)
            {
               return;
            }

            // A demo runs for Menu.MaxDemoTime milliseconds of game time, then returns to the menu
            // with the match, the menu and the level objects all reset.
            if (bShowIntro == false && MenuManager.RunningDemo == true)
            {
            
                MenuManager.demorunningtime += gameTime.ElapsedGameTime.Milliseconds;
                if (MenuManager.demorunningtime >= Menu.MaxDemoTime)
                {
                    MenuManager.ShowMenu = true;
                    GameOver = true;
                    MenuManager.RunningDemo = false;
                    MenuManager.ReInit();
                    ReInit();
                    LevelReInit();
                }
            }

            // Back always resets the camera. At a menu it only beeps. During a demo or a game it
            // opens the menu, and if the game is over it also resets everything through EndGame; a
            // network setup that had not reached play then lands on the network selection menu
            // rather than the main menu.
            if (bShowIntro==false && Program.myGame.InputManager.BackJustPressed)
            {
                rotCamera.Reinit();
                SetCamera(rotCamera);

                if (MenuManager.ShowMenu == true && MenuManager.RunningDemo==false)
                {
                    if (Program.myGame.MenuManager.CurrentMenu == Menu.Menus.MainMenu)
                    {
                        Sound.Play(Sound.Sounds.Beep);
                    }
                    else
                    {  
                        Sound.Play(Sound.Sounds.Beep);
                    }
                }
                else
                {
                    Sound.Play(Sound.Sounds.MenuSelect);
                    MenuManager.ShowMenu = true;
                    if (MenuManager.RunningDemo == true)
                    {
                        GameOver = true;
                        MenuManager.RunningDemo = false;
                        ReInit();
                        LevelReInit();
                    }

                    if (GameOver == true)
                    {
                        // Read before EndGame, because EndGame clears NetType.
                        bool bnetgame = false;
                        if (NetType != Menu.NetworkSelectionItems.None &&
                            GameNetStatus != NetStatus.InGame)
                        {
                            bnetgame = true;
                        }
                        MenuManager.ReInit();
                        ReInit();
                        LevelReInit();
                         EndGame();
                        if (bnetgame == true)
                        {
                            MenuManager.CurrentMenu = Menu.Menus.NetworkSelection; 
                            MenuManager.NetworkSelectionItem = Menu.NetworkSelectionItems.CreateXboxLiveSession;
                        }
                    }
                }
            }
            // A game starts or resumes in two cases. The first is when a menu item has been chosen
            // with the menu open. The second is when the game is over, no new level is pending,
            // and start is pressed after the serve delay has run out.
            if (bShowIntro == false && ((MenuManager.ShowMenu == true && MenuManager.MenuSelected) ||
                (NewLevel == false && GameOver && (Program.myGame.InputManager.GameStartJustPressed && ActiveBall.servedelaytimer<=0))))
            {
                // Choosing Exit hands control to the adverts: from the next frame, Update returns
                // at its ShowingExitAds check and Draw shows them.
                if (MenuManager.MainMenuSelection == Menu.MainMenuItems.ExitGame)
                {
                    ShowingExitAds = true;
                    ShowAdstimer = 10000;  // want to wait for 10 seconds till we check for exits
                }
                MenuManager.RunningDemo = false;
                MenuManager.MenuSelected = false;
                MenuManager.ShowMenu = false;
                // With the status cleared first, the ReInit below skips its network teardown
                // branch.
                if (GameOver == true)
                    GameNetStatus = NetStatus.None;

                rotCamera.ResumeCamera();
                    SetCamera(rotCamera);

                // Starting from the game-over state builds a fresh match: the game and network
                // types are copied from the menu, and scores and the pot are zeroed.
                if (GameOver == true)
                {
                    ReInit();
                    GameType = MenuManager.GameType;
                    NetType = MenuManager.NetworkSelectionItem;

                    LevelReInit();

                    Player1Score = 0;
                    Player2Score = 0;
                    Pot = 0;
                    if (NewLevel == false)
                    {
                        if (MenuManager.RunningDemo == true)
                        {
                            Program.myGame.ActiveLevel.ReInit(RandomHelper.GetRandomInt(Program.myGame.MaxLevels) + 1);
                        }
                        else
                        {
                            ActiveLevel.ReInit(LevelId = LevelId + 1);
                            NewLevel = true;
                        }
                        ActiveBall.ReInit();
                        ProjectileManager.ReInit();
                        SimpleEffectsManager.ReInit();
                        FallingEffectsManager.ReInit();
                        ParticleManager.ReInit();
                        Player1Score = 0;
                        Player2Score = 0;
                        Pot = 0;
                    }

                    // A network game stays in the over state here, and the GameStarted event
                    // clears GameOver later. A local game starts now, on the chosen training
                    // mission or on the first campaign level, MaxTrainingLevels + 1; that first
                    // campaign level is also used for the two-player types.
                    if (NetType != Menu.NetworkSelectionItems.None)
                    {
                        StartNetGame(NetType);
                    }
                    else
                    {
                        GameOver = false;
                        Won = false;

                        thisPlayer = 1;
                        TimePlayingLevel = 0;
                        TimePlayingCampaign = 0;
                        TimesObjectHitShield = 0;

                        if (gametype == Menu.GameTypes.Training)
                        {
                            LevelId = GetTrainingLevel(MenuManager.TrainingMissionItem);
                        }
                        else
                        {
                            LevelId = MaxTrainingLevels + 1;
                        }
                        ActiveLevel.ReInit(LevelId);
                    }
                }
                else
                {
                    // A game that is not over is simply resumed by hiding the menu.
                    MenuManager.ShowMenu = false;
                }

            }
            if (bShowIntro == false && (GameNetStatus != NetStatus.None && GameNetStatus != NetStatus.InGame))
            {
                // When waiting for all players to join -- check for start key
                if (GameNetStatus == NetStatus.WaitingForStartNetGame || GameNetStatus == NetStatus.WaitingForFindNetGame
                     || GameNetStatus == NetStatus.FailedJoinNetGame || GameNetStatus == NetStatus.WaitingForJoinNetGame)
                {
                    CheckNetGameLobby();
                }

                // Handle case where network session gets killed by a controller disconnect or when using an invite
                else if (GameNetStatus != NetStatus.WaitingForSignIn && (!Guide.IsVisible))
                {
                    // Of the stages that reach this branch, WaitingForNetworkInit and LevelChange,
                    // a setup with nobody signed in is abandoned.
                    if (Gamer.SignedInGamers.Count == 0)
                    {
                        GameNetStatus = NetStatus.None;
                        MenuManager.CurrentMenu = Menu.Menus.MainMenu;
                    }
                }
            }

            // Handles the frame on which every block of the level is destroyed. The last training
            // or campaign level, or any level during a demo, ends the game with a win; any other
            // level advances to the next one.
            if (bShowIntro == false && GameOver == false && LevelBeat)
            {
                if (((LevelId == MaxLevels) && gametype == Menu.GameTypes.Campaign) || (LevelId == MaxTrainingLevels && gametype == Menu.GameTypes.Training) || MenuManager.RunningDemo == true)
                {
                    int totblockcount;
                    // For a campaign, the block total is taken over levels MaxTrainingLevels + 1
                    // to MaxLevels. Any other game type, including a demo that is not a campaign,
                    // uses training levels 1 to MaxTrainingLevels.
                    if (gametype == Menu.GameTypes.Campaign)
                    {
                        totblockcount = Program.myGame.ActiveLevel.GetCampaignBlockCounts(
                            MaxTrainingLevels + 1, MaxLevels);
                    }
                    else
                    {
                        totblockcount = Program.myGame.ActiveLevel.GetCampaignBlockCounts(
                            1, MaxTrainingLevels);
                    }
                    // Level bonus: 5000 per block, minus the milliseconds taken and 1000 × LevelId
                    // per shield hit, then divided by 1000, with any negative result set to zero.
                    // Example: 40 blocks cleared in 90,000 ms with 2 hits on level 5 gives 200000
                    // − 90000 − 10000 = 100000, so 100 points. The bonus always goes to
                    // Player1Score.
                    bonusscore = (Program.myGame.ActiveLevel.CurrentLevel.BlockTotalCount * 5000 - (int)TimePlayingLevel);

                    bonusscore -= TimesObjectHitShield * (1000 * LevelId); 
                    bonusscore /= 1000;
                    if (bonusscore > 0)
                    {
                        Player1Score += bonusscore;
                    }
                    else
                    {
                        bonusscore = 0;
                    }

                    // Campaign bonus: 5000 per block across the whole range, minus the total
                    // campaign milliseconds, divided by 1000, with negatives set to zero. Example:
                    // 800 blocks in 1,200,000 ms give (4,000,000 − 1,200,000) / 1000 = 2800
                    // points, also credited to player 1.
                    bonuscampaignscore = (totblockcount * 5000 - (int)TimePlayingCampaign);
                    bonuscampaignscore /= 1000;
                    if (bonuscampaignscore > 0)
                    {
                        Player1Score += bonuscampaignscore;
                    }
                    else
                    {
                        bonuscampaignscore = 0;
                    }

                    // Set before TimePlayingCampaign is zeroed below, so the high score queued by
                    // the GameOver setter records the full campaign time.
                    GameOver = true;
                    Won = true;
                    Sound.Play(Sound.Sounds.Victory);
                    MenuManager.RunningDemo = false;
                    TimePlayingLevel = 0;
                    TimePlayingCampaign = 0;
                    TimesObjectHitShield = 0;
                }
                else
                {
                    // Same level bonus as on a final level; the campaign bonus is only paid at the
                    // end.
                    bonusscore = (Program.myGame.ActiveLevel.CurrentLevel.BlockTotalCount * 5000 - (int)TimePlayingLevel);
                    bonusscore -= TimesObjectHitShield * (1000 * LevelId);
                    bonusscore /= 1000;
                    if (bonusscore > 0)
                    {
                        Player1Score += bonusscore;
                    }
                    else
                    {
                        bonusscore = 0;
                    }

                    // The assignment inside the call raises LevelId by one before the next level
                    // loads, and NewLevel arms the serve delay. The campaign timer keeps running
                    // across levels.
                    ActiveLevel.ReInit(LevelId = LevelId + 1);
                    NewLevel = true;
                    TimePlayingLevel = 0;
                    TimesObjectHitShield = 0;
                }
                // Runs after either branch, so the ball, paddles and effects start fresh for the
                // next level or for the end screen.
                LevelReInit();
            }
            else
            {
                // This branch runs whenever the level-beaten test fails, which includes game-over
                // and menu time, so both timers also grow then until the next reset.
                TimePlayingLevel += (float)gameTime.ElapsedGameTime.Milliseconds;
                TimePlayingCampaign += (float)gameTime.ElapsedGameTime.Milliseconds;
            }
        }

        /// <summary>
        /// Maps missions One, Two and Three to levels 1, 2 and 3; any other value gives level 1.
        /// </summary>
        public int GetTrainingLevel(Menu.TrainingMissions misstype)
        {
            int lvlid = 1;
            switch (misstype)
            {
                case Menu.TrainingMissions.One:
                    lvlid = 1;
                    break;
                case Menu.TrainingMissions.Two:
                    lvlid = 2;
                    break;
                case Menu.TrainingMissions.Three:
                    lvlid = 3;
                    break;

            }
            return lvlid;
        }

        /// <summary>
        /// True from choosing Exit until the last advert is passed. During that time Update does
        /// nothing else and Draw shows only the adverts.
        /// </summary>
        public bool ShowingExitAds = false;
        /// <summary>
        /// Countdown in milliseconds before the current advert offers its exit prompt.
        /// </summary>
        public int ShowAdstimer = 0;
        /// <summary>
        /// Index of the advert on screen. Reaching NumAds ends the sequence.
        /// </summary>
        public int CurrentAdd = 0;
        /// <summary>
        /// Number of adverts shown before the game exits.
        /// </summary>
        public int NumAds = 2;
        public bool timeToExit = false;

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            ClearBackground();

            base.Draw(gameTime);

            ResetRenderTarget(true);

            if (bShowIntro == true)
            {
                ShowIntro(gameTime);
            }

            // Only Draw calls ShowExitAds, so the advert timer is advanced once a frame.
            if (ShowingExitAds == true)
            {
                ShowExitAds(gameTime);
                return;
            }

            if (timeToExit == true)
                return;
            float textScale;
            int levelNameX, titleX, energyBarX, topLineY;
            int scoreLineY, energyBarBottomY;

            // Ratios below 1.4 cover 4:3 screens, and only textScale differs between the two
            // branches. Layout values are in an 800x600 space scaled by XToRes800 and YToRes600.
            // Example: 1024 wide at 4:3 gives a textScale of 1.024, and 1280 wide at 16:9 gives
            // about 0.98.
            if (aspectRatio < 1.4f)
            {
                textScale = (float)BlockBUSTERGame.Width / 1000;
                levelNameX = 230;
                titleX = 570;
                energyBarX = 80;
                topLineY = 40;
                scoreLineY = topLineY + 40;
                energyBarBottomY = 500;
                // The frame is 31 by 234 with its bottom at y 500, so its top is at 266. The fill
                // area starts 5 units to the right at y 280 and is 20 by 208, ending at 488.
                energyBasePos = new Rectangle(XToRes800(energyBarX), 
                    YToRes600(energyBarBottomY - 234),
                    XToRes800(31), YToRes600(234));

                energyBarPos = new Rectangle(XToRes800(energyBarX + 5),
                           YToRes600(energyBarBottomY - 220),
                      XToRes800(20), YToRes600(208));
            }
            else
            {
                textScale = (float)BlockBUSTERGame.Width / 1300;
                levelNameX = 230;
                titleX = 570;
                energyBarX = 80;
                topLineY = 40;
                scoreLineY = topLineY + 40;
                energyBarBottomY = 500;
                energyBasePos = new Rectangle(XToRes800(energyBarX),
                           YToRes600(energyBarBottomY - 234),
                           XToRes800(31), YToRes600(234));

                energyBarPos = new Rectangle(XToRes800(energyBarX + 5),
                            YToRes600(energyBarBottomY - 220),
                            XToRes800(20), YToRes600(208));
            }

            // Shadow casters are balls and blocks flagged as disabled; every other queued model is
            // skipped in this pass.
            ShaderEffect.shadowMapping.GenerateShadows(delegate()
            {
                for (int i = 0; i < numOfModelsToRender; i++)
                {
                    if (!(modelsToRender[i].isBall || (modelsToRender[i].isBlock && modelsToRender[i].isDisabled)))
                    {
                        continue;
                    }
                    modelsToRender[i].model.GenerateShadow(modelsToRender[i].matrix);
                }
            });

            // Only paddles, together with billboards, receive the shadow map.
            ShaderEffect.shadowMapping.RenderShadows(delegate()
            {
                for (int i = 0; i < numOfModelsToRender; i++)
                {
                    if (!modelsToRender[i].isPaddle)
                    {
                        continue;
                    }
                    modelsToRender[i].model.UseShadow(modelsToRender[i].matrix);
                }
                Billboard.UseShadow(true);
            });

            // The sky is not drawn during the intro.
            if (bShowIntro == false)
            {
                LevelManager.RenderSky();
            }

            Billboard.RenderBillboards(Billboard.BBType.Arena,true);
            
            int modelIndex;

            // The first pass draws paddles only, each with its queued alpha.
            for (modelIndex = 0; modelIndex < numOfModelsToRender; modelIndex++)
            {
                if (!(modelsToRender[modelIndex].isPaddle))
                    continue;
                modelsToRender[modelIndex].model.Render(modelsToRender[modelIndex].matrix, modelsToRender[modelIndex].alpha);
            }
            // Do Transparentcies here
            EnableAlphaBlending();

            MeshRenderManager.Render();
            DisableAlphaBlending();

            // ShowShadows runs before the second pass, which draws every queued model that is not
            // a paddle, without alpha.
            ShaderEffect.shadowMapping.ShowShadows();
            for (modelIndex = 0; modelIndex < numOfModelsToRender; modelIndex++)
            {
                if (modelsToRender[modelIndex].isPaddle)
                    continue;
                modelsToRender[modelIndex].model.Render(modelsToRender[modelIndex].matrix);
            }
            MeshRenderManager.Render();

            // During network setup, the title, the chosen network type and either the session list
            // or the lobby replace the in-game heads-up display.
            if (GameNetStatus != NetStatus.None && GameNetStatus != NetStatus.InGame)
            {
                TextureFont.WriteText(
                    XToRes800(titleX),
                    YToRes600(topLineY + 20),
                    "Block BUSTER",
                    MenuManager.MenuItemColor,
                    textScale * 1.5f);

                TextureFont.WriteText(
                    XToRes800(titleX),
                    YToRes600(topLineY + 70),
                    NetType.ToString(),
                    MenuManager.MenuItemColor,
                    textScale);

                if (GameNetStatus == NetStatus.WaitingForFindNetGame || GameNetStatus == NetStatus.FailedJoinNetGame)
                {
                    DrawFindResults();
                }

                if (GameNetStatus == NetStatus.WaitingForStartNetGame ||
                    GameNetStatus == NetStatus.WaitingForJoinNetGame)
                    DrawNetGameLobby();
            }
            else
            {
             
            
                // The heads-up display shows during play with the menu closed, and also during a
                // demo.
                if (!MenuManager.ShowMenu || MenuManager.RunningDemo == true)
                    {
                TextureFont.WriteText(
                        XToRes800(titleX),
                        YToRes600(scoreLineY),
                        "Block BUSTER",
                        Color.White,
                        textScale);

                    // display scores; a network game keeps the gamertags set when it started
                    if (GameNetStatus == NetStatus.None)
                        Player1 = GetPlayer(1);

                    TextureFont.WriteText(
                            XToRes800(energyBarX),
                            YToRes600(scoreLineY),
                            Player1 + " Score: " + GetScore(1),
                            Color.White,
                            textScale);

                    // The second score line and the pot appear only in a running network game.
                    if (GameNetStatus == NetStatus.InGame)
                    {
                        TextureFont.WriteText(
                            XToRes800(energyBarX),
                            YToRes600(scoreLineY + 30),
                            Player2 + " Score: " + GetScore(2) +
                            "     Pot = " + Pot,
                            Color.White,
                            textScale);
                    }

                    string DifficultyText;
                    // Training games, and demos on a level up to MaxTrainingLevels, show the
                    // training difficulty chosen in the menu; everything else shows Difficulty.
                    // Unknown values show Easy.
                    if (gametype == Menu.GameTypes.Training || 
                        (MenuManager.RunningDemo == true && MenuManager.DemoLevelId <= Program.myGame.MaxTrainingLevels))
                    {
                        switch (MenuManager.TrainingDifficultyItem)
                        {
                            case (DifficultyLevels.Easy):
                                DifficultyText = " (Easy)";
                                break;
                            case (DifficultyLevels.Normal):
                                DifficultyText = " (Normal)";
                                break;
                            case (DifficultyLevels.Hard):
                                DifficultyText = " (Hard)";
                                break;
                            default:
                                DifficultyText = " (Easy)";
                                break;
                        }
                    }
                    else
                    {
                        switch (Difficulty)
                        {
                            case (DifficultyLevels.Easy):
                                DifficultyText = " (Easy)";
                                break;
                            case (DifficultyLevels.Normal):
                                DifficultyText = " (Normal)";
                                break;
                            case (DifficultyLevels.Hard):
                                DifficultyText = " (Hard)";
                                break;
                            default:
                                DifficultyText = " (Easy)";
                                break;
                        }
                    }


                    // display levelname
                    TextureFont.WriteText(
                    XToRes800(levelNameX),
                    YToRes600(topLineY),
                        ActiveLevel.CurrentLevel.LevelName + 
                        DifficultyText,
                    Color.White,
                    textScale * 1.25f);

                }

                // A first-controller value of 0 brings up the lost-controller notice and the
                // request to press START.
                if (InputManager._1stController == 0 && Program.myGame.bShowIntro == false)
                {
                    TextureFont.WriteText(
                        XToRes800(300), YToRes600(300), "Controller input lost!",
                        Color.White, textScale);
                    TextureFont.WriteText(
                        XToRes800(200), YToRes600(330), "please select a controller by pressing the START key",
                        Color.White, textScale);
                }


                // End-of-game text shows only once the menu is closed and no new level is pending.
                // Each "Press A" prompt waits for the serve delay to run out, the same condition
                // Update requires before A restarts the game.
                if (GameOver == true && MenuManager.ShowMenu == false && NewLevel == false)
                {
                    if (bWon == true)
                    {
                        if (aspectRatio < 1.4f)
                        {
                            TextureFont.WriteText(XToRes800(340), YToRes600(240),
                                   "YOU WON!", Color.Red, BlockBUSTERGame.Width / 1024f);
                            TextureFont.WriteText(XToRes800(290), YToRes600(280),
                                   "      Level Bonus: " + bonusscore, Color.Yellow, BlockBUSTERGame.Width / 1050f);
                            TextureFont.WriteText(XToRes800(260), YToRes600(320),
                                   "      Campaign Bonus: " + bonuscampaignscore, Color.Yellow, BlockBUSTERGame.Width / 1050f);

                            // Press A for to reset game
                            if (ActiveBall.servedelaytimer <= 0)
                            {
                                TextureFont.WriteText(XToRes800(260), YToRes600(360),
                                       "Press 'A' for to reset game", Color.White, BlockBUSTERGame.Width / 1024f);
                            }
                        }
                        else
                        {
                            TextureFont.WriteText(XToRes800(340), YToRes600(240),
                                   "YOU WON!", Color.Red, BlockBUSTERGame.Width / 1300f);
                            TextureFont.WriteText(XToRes800(310), YToRes600(280),
                                   "      Level Bonus: " + bonusscore, Color.Yellow, BlockBUSTERGame.Width / 1400f);
                            TextureFont.WriteText(XToRes800(280), YToRes600(320),
                                   "      Campaign Bonus: " + bonuscampaignscore, Color.Yellow, BlockBUSTERGame.Width / 1400f);

                            // Press A for to reset game
                            if (ActiveBall.servedelaytimer <= 0)
                            {
                                TextureFont.WriteText(XToRes800(260), YToRes600(360),
                                       "Press 'A' to reset game", Color.White, BlockBUSTERGame.Width / 1024f);
                            }
                        }
                    }
                    else if (aspectRatio < 1.4f)
                    {
                        TextureFont.WriteText(XToRes800(340), YToRes600(300),
                               "GAME OVER", Color.White, BlockBUSTERGame.Width / 1024f);
                        // Press A for to reset game
                        if (ActiveBall.servedelaytimer <= 0)
                        {
                            TextureFont.WriteText(XToRes800(260), YToRes600(330),
                                   "Press 'A' to reset game", Color.White, BlockBUSTERGame.Width / 1024f);
                        }
                    }
                    else
                    {
                        TextureFont.WriteText(XToRes800(340), YToRes600(300),
                               "GAME OVER", Color.White, BlockBUSTERGame.Width / 1300f);
                        // Press A for to reset game
                        if (ActiveBall.servedelaytimer <= 0)
                        {
                            TextureFont.WriteText(XToRes800(260), YToRes600(330),
                                   "Press 'A' to reset game", Color.White, BlockBUSTERGame.Width / 1024f);
                        }
                    }
                }
            }
            // The line managers, normal billboards, queued text and sprites are flushed after all
            // models, in this order.
            lineManager2D.Render();
            lineManager3D.Render();
            Billboard.RenderBillboards(Billboard.BBType.Normal, true);
            font.WriteAll();
            SpriteHelper.DrawSprites(width, height);

            // The energy bar is not drawn in TwoPlayerVs. Otherwise it shows when no network setup
            // is in progress and the menu is closed, or during a demo.
            if (GameType != Menu.GameTypes.TwoPlayerVs)
            {
                if (((GameNetStatus == NetStatus.None || GameNetStatus == NetStatus.InGame) &&
                    MenuManager.ShowMenu == false) || MenuManager.RunningDemo == true)
                {
                    tEnergyBarFrame.RenderOnScreen(energyBasePos);
                    // emptyBarHeight is the empty part of the bar, so the bar shrinks from the top.
                    // Example: height 208 with shield 30 of 120 leaves 208 - 52 = 156 empty, and
                    // the filled rectangle is 52 high, starting 156 below the top. initialstrength
                    // must be above zero.
                    float emptyBarHeight = (float)energyBarPos.Height - energyBarPos.Height * (Program.myGame.ActiveLevel.CurrentLevel.shieldstrength /
                        Program.myGame.ActiveLevel.CurrentLevel.initialstrength);
                    Rectangle filledBarRect = new Rectangle(energyBarPos.X, (int)(energyBarPos.Y + emptyBarHeight), energyBarPos.Width,
                        (int)(energyBarPos.Height-emptyBarHeight));
                    tEnergyBar.RenderOnScreen(filledBarRect);
                }
            }

            Billboard.ResetBillboards();
        }

        /// <summary>
        /// Resolves a display name; pid is not used. Outside network play it returns the gamertag
        /// of the signed-in gamer linked to the first controller, or "Guest" when nobody is signed
        /// in or the lookup throws. Whenever a network status is set, it returns null.
        /// </summary>
        public string GetPlayer(int pid)
        {
            string player = null;

            if (GameNetStatus == NetStatus.None)
            {
                if (Gamer.SignedInGamers.Count > 0)
                {
                    try
                    {
                        player = Gamer.SignedInGamers[
                            Program.myGame.InputManager.GetIndexForPlayerPadle(
                            Program.myGame.InputManager._1stController)].Gamertag;
                    }
                    catch
                    {
                        player = "Guest";
                    }
                }
                else
                {
                    player = "Guest";
                }
            }
            return player;
        }

        /// <summary>
        /// Returns player 1's score for pid 1 and player 2's for any other value.
        /// </summary>
        public int GetScore(int pid)
        {
            int iscore = 0;
            if (pid == 1)
            {
                iscore =  Player1Score;
            }
            else
            {
                iscore =  Player2Score;
            }
            return iscore;
        }

        /// <summary>
        /// Run enters the XNA game loop and does not return until the game exits.
        /// </summary>
        public void StartGame()
        {
            Run();
        }

        /// <summary>
        /// Draws the lobby. Row 0 is AllGamers[0] and row 1 is AllGamers[1]; the "Press X" prompt
        /// appears on row 0 only for the host and on row 1 only for a guest. The status line shows
        /// the first case that holds: fewer than two gamers, not everyone ready, this machine is
        /// not the host, or else the start prompt. Once the session is Playing, only "Game
        /// starting..." is shown.
        /// </summary>
        void DrawNetGameLobby()
        {
            float textScale;

            // The two wide-screen branches give the same scale.
            if (aspectRatio < 1.4f)
            {
                textScale = BlockBUSTERGame.Width / 1024f;
            }
            else if (aspectRatio < 1.7f)
            {
                textScale = BlockBUSTERGame.Width / 1300f;
            }
            else
            {
                textScale = BlockBUSTERGame.Width / 1300f;
            }

            if (netsession.AllGamers.Count > 0 && netsession.SessionState == NetworkSessionState.Lobby)
            {
                // Tell the local user which gamers are in the session.
                TextureFont.WriteText(XToRes800( 160), YToRes600(290),
                    netsession.AllGamers[0].Gamertag + "        " +
                    (netsession.AllGamers[0].IsReady ? "Ready" : (netsession.IsHost ? "Press X to Mark as Ready" : "Not Ready")),
                    MenuManager.MenuItemColor, textScale);

                if (netsession.AllGamers.Count == 2)
                {
                    // Tell the local user which gamers are in the session.
                    TextureFont.WriteText(XToRes800(160), YToRes600(320),
                        netsession.AllGamers[1].Gamertag + "        " +
                        (netsession.AllGamers[1].IsReady ? "Ready" : (!(netsession.IsHost) ? "Press X to Mark as Ready" : "Not Ready")),
                        MenuManager.MenuItemColor, textScale);
                }

                if (netsession.AllGamers.Count < 2)
                {
                    TextureFont.WriteText(XToRes800( 160), YToRes600(350),
                      "Waiting for player to join...",
                      MenuManager.MenuItemColor, textScale);
                }
                else if (!(netsession.IsEveryoneReady))
                {
                    TextureFont.WriteText(XToRes800( 160), YToRes600(350),
                      "Waiting for all players to mark as ready...",
                      MenuManager.MenuItemColor, textScale);
                }
                else if (!(netsession.IsHost))
                {
                    TextureFont.WriteText(XToRes800( 160), YToRes600(350),
                      "Waiting for host to start the game...",
                      MenuManager.MenuItemColor, textScale);
                }
                else
                {
                    TextureFont.WriteText(XToRes800( 160), YToRes600(350),
                        "Press A to Start Game",
                      MenuManager.MenuItemColor, textScale);
                }
            }
            else if (netsession.SessionState == NetworkSessionState.Playing)
            {
                TextureFont.WriteText(XToRes800(160), YToRes600(350),
                       "Game starting...", MenuManager.MenuItemColor, textScale);
            }
        }

        /// <summary>
        /// Draws the session list for the current page. Session i on the page starts 9 × i rows
        /// below y 190, each row 20 units high, and the entry at FindNetCurrSel has its host name
        /// in the selection colour. The footer is redrawn at y 570 for every listed session, and
        /// shows the failure message after a failed join.
        /// </summary>
        void DrawFindResults()
        {
            float textScale;
            Color itemcolor = MenuManager.MenuItemColor;

            if (aspectRatio < 1.4f)
            {
                textScale = BlockBUSTERGame.Width / 1024f;
            }
            else if (aspectRatio < 1.7f)
            {
                textScale = BlockBUSTERGame.Width / 1300f;
            }
            else
            {
                textScale = BlockBUSTERGame.Width / 1300f;
            }
            
            // Tell the local user which gamers are in the session.
            if (availablesessions.Count > 0)
            {
                // The counter is 1-based: FindNetCurrSel 0 with 3 sessions reads "Host 1 of 3".
                TextureFont.WriteText(XToRes800( 500), YToRes600(150),
                    "Host " + (FindNetCurrSel + 1) + " of " + availablesessions.Count,
                    MenuManager.MenuItemColor, .5f);

                int rowOffset = 0;
                for (int iline = 0; iline < maxlinesperpage; iline++)
                {
                    FindNetIndex = iline + maxlinesperpage * FindNetPageNum;
                    if (FindNetIndex >= availablesessions.Count)
                    {
                        break;
                    }

                    AvailableNetworkSession foundsession = availablesessions[FindNetIndex];
                    string hostgamertag = foundsession.HostGamertag;
                    int currentgamercount = foundsession.CurrentGamerCount;
                    int openprivateslots = foundsession.OpenPrivateGamerSlots;
                    int openpublicslots = foundsession.OpenPublicGamerSlots;
                    QualityOfService netqos = foundsession.QualityOfService;
                    NetworkSessionProperties properties = foundsession.SessionProperties;

                    // A session without quality-of-service data shows only a fixed notice near the
                    // middle of the screen instead of its details.
                    if (netqos != null)
                    {
                        if (FindNetIndex == FindNetCurrSel)
                        {
                            itemcolor = MenuManager.MenuSelectionColor;
                        }
                        else
                        {
                            itemcolor = MenuManager.MenuItemColor;
                        }

                        TextureFont.WriteText(XToRes800( 60), YToRes600(190 + rowOffset*FindNetLineSpacing),
                            hostgamertag + ": ",
                            itemcolor, textScale);

                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+1)*FindNetLineSpacing),
                            currentgamercount + " players already in this session.",
                            MenuManager.MenuItemColor, textScale);

                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+2)*FindNetLineSpacing),
                            openprivateslots + " open private player slots available.",
                            MenuManager.MenuItemColor, textScale);
                        

                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+3)*FindNetLineSpacing),
                            "Average round trip time = " + netqos.AverageRoundtripTime.Milliseconds + " ms.",
                            MenuManager.MenuItemColor, textScale);

                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+4)*FindNetLineSpacing),
                            "Minimum round trip time = " + netqos.MinimumRoundtripTime.Milliseconds + " ms.",
                            MenuManager.MenuItemColor, textScale);

                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+5)*FindNetLineSpacing),
                            "Minimum round trip time = " + netqos.MinimumRoundtripTime.Milliseconds + " ms.",
                            MenuManager.MenuItemColor, textScale);

                        // Byte rates are divided by 1024 and truncated, so 3000 bytes per second
                        // shows as 2.
                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+6)*FindNetLineSpacing),
                            "Downstream kilobytes per second = " + (netqos.BytesPerSecondDownstream / 1024),
                            MenuManager.MenuItemColor, textScale);

                        TextureFont.WriteText(XToRes800( 100), YToRes600(190 + (rowOffset+7)*FindNetLineSpacing),
                            "Upstream kilobytes per second = " + (netqos.BytesPerSecondUpstream / 1024),
                            MenuManager.MenuItemColor, textScale);

                    }
                    else
                    {
                        TextureFont.WriteText(XToRes800( 160), YToRes600(290),
                            "No Quality of Service Available",
                          MenuManager.MenuItemColor, textScale);
                    }

                    if (GameNetStatus == NetStatus.FailedJoinNetGame)
                    {
                        TextureFont.WriteText(XToRes800(180), YToRes600(570),
                        "Failed to Join Host, try again or select a different host.",
                        itemcolor, .6f);
                    }
                    else
                    {
                        TextureFont.WriteText(XToRes800(180), YToRes600(570),
                        "Scroll to choose a Host, then press 'A' to Join the game.",
                        MenuManager.MenuItemColor, .6f);
                    }
                    rowOffset += 9;
                }
                
            }
            else
            {
                TextureFont.WriteText(XToRes800(160), YToRes600(290),
                            "No Games Found",
                          MenuManager.MenuItemColor, textScale);
            }
        }

        /// <summary>
        /// Loads a level through the content manager from Directories.LevelsDirectory plus the
        /// given name; a name missing from the built content makes Content.Load throw.
        /// </summary>
        public XMLLevel.Level LoadLevel(string levelname)
        {
            return Content.Load<XMLLevel.Level>(Directories.LevelsDirectory + levelname);
        }

        /// <summary>
        /// Plays the intro animation one step per Draw, with frame 0 drawn large behind the current
        /// frame on every call. Frames advance once at least 35 ms have gathered, and the animation
        /// holds 1000 ms at frame 20 and 2000 ms at frame 56. After the second hold the counter
        /// moves to 57 with the hold flag still set, so the intro rests on frame 57 until Play is
        /// pressed. At 60 draws per second, each frame lasts three calls, about 50 ms.
        /// </summary>
        private void ShowIntro(GameTime gameTime)
        {
            // Created on the first intro frame drawn.
            if(_3DAlnebexLogo==null)
                _3DAlnebexLogo = new AnimatedTexture("Opening_Title_Animation\\bbuster");

            Billboard.Render(_3DAlnebexLogo.GetAnimatedTexture(0), Billboard.BlendMode.NormalAlphaBlending, Matrix.Identity, 12, 8, Color.White, false, Billboard.BBType.Normal);
            
            // The first call draws only the backdrop and leaves ElapsedFrameTime untouched.
            if (_LoadingIntro == true)
            {
                _LoadingIntro = false;
                return;
            }

                ElapsedFrameTime += gameTime.ElapsedGameTime.Milliseconds;

                Billboard.Render(_3DAlnebexLogo.GetAnimatedTexture(introcurrframe), Billboard.BlendMode.NormalAlphaBlending, Matrix.Identity, 6, 4, Color.White, false, Billboard.BBType.Normal);

                if (!bPauseIntro && introcurrframe == 20)
                {
                    bPauseIntro = true;
                    ElapsedFrameTime = 0;
                }
                else if (bPauseIntro && introcurrframe == 20 && ElapsedFrameTime >= DelayBetweenIntroFrames)
                {
                    bPauseIntro = false;
                    introcurrframe++;
                    ElapsedFrameTime = 0;
                }

                if (!bPauseIntro&&ElapsedFrameTime >= DelayBetweenIntroCells)
                {
                    introcurrframe++;
                    ElapsedFrameTime = 0;
                }

                if (!bPauseIntro && introcurrframe == 56)
                {
                    bPauseIntro = true;
                    ElapsedFrameTime = 0;
                }

                if (bPauseIntro && introcurrframe == 56 && ElapsedFrameTime >= DelayEndIntroFrames)
                {
                    introcurrframe++;
                    ElapsedFrameTime = 0;
                }

                // Play ends the intro at any frame. Clearing MenuSelected keeps Update's menu
                // start check false until a new choice is made.
                if (Program.myGame.InputManager.PlayJustPressed == true)
                {
                    bShowIntro = false;
                    MenuManager.MenuSelected = false;
                }
        }
  

        /// <summary>
        /// Queues a finished score and forces a reload of the stored table. The table returned by
        /// the load call here is not kept; the merge works on HighScoresManager as Update holds it.
        /// </summary>
        public void HighScoresUpdateSave(string name, int score, float time, DifficultyLevels difficulty)
        {
            sNewHighScore newscore;
            newscore.name = name;
            newscore.score = score;
            newscore.time = time;
            newscore.difficulty = difficulty;
            lNewHighScores.Add(newscore);
            highscoresloaded = eXMLFileLoaded.NotLoaded;
            HighScoresLoad();
        }

        /// <summary>
        /// Merges every queued score into the loaded table, then clears the queue and marks the
        /// table unsaved so that Update writes it. Until the table is Loaded, nothing happens and
        /// the queue is kept.
        /// </summary>
        public void MergeHighScoreAndSave()
        {
            sNewHighScore curscore;

            int counter = 0;
            int difficultylocation = 0;

            if (highscoresloaded == eXMLFileLoaded.Loaded && lNewHighScores.Count > 0)
            {
                for (counter = 0; counter < lNewHighScores.Count; counter++)
                {
                    curscore = lNewHighScores[counter];
                    // Each difficulty owns ten consecutive rows: Easy 0-9, Normal 10-19, Hard
                    // 20-29.
                    difficultylocation = (int)curscore.difficulty * 10;
                    for (int rc = difficultylocation; rc < difficultylocation + 10; rc++)
                    {
                        // A score lands on the first row it beats, or on the first row it ties
                        // with a shorter time. Example: Normal 500 with time 250, against rows
                        // 10-12 holding 900, 600, and 500 with time 300, goes to row 12; rows
                        // 12-18 move down one and the old row 19 drops off. A score that beats no
                        // row is discarded.
                        if (curscore.score > HighScoresManager.scores[rc].score 
                            || (curscore.score == HighScoresManager.scores[rc].score
                            && curscore.time < HighScoresManager.scores[rc].time))
                        {
                            // Shifting copies score, name and time, but leaves each row's sortid
                            // in place.
                            for (int i = difficultylocation + 9; i > rc; i--)
                            {
                                HighScoresManager.scores[i].score = HighScoresManager.scores[i - 1].score;
                                HighScoresManager.scores[i].username = HighScoresManager.scores[i - 1].username;
                                HighScoresManager.scores[i].time = HighScoresManager.scores[i - 1].time;
                            }
                            HighScoresManager.scores[rc].username = curscore.name;
                            HighScoresManager.scores[rc].score = curscore.score;
                            HighScoresManager.scores[rc].time = curscore.time;
                            break;
                        }
                    }
                }
                lNewHighScores = new List<sNewHighScore>();

                highscoressaved = eScoresSaved.NotSaved;
            }
        }

        /// <summary>
        /// Writes topscores to the chosen device. It first turns Saved into NotSaved, so an early
        /// return, such as during the intro or with no device, leaves the table pending for Update
        /// to retry. Without a device it calls HighScoresLoad, which drives device selection. A
        /// disconnected device or any exception drops the device and marks the table not loaded, so
        /// Update starts a fresh load and selection.
        /// </summary>
        public void HighScoresSave(XMLHighScores.HighScores topscores)
        {
            StorageContainer storageContainer = null;
            FileStream highscorestream = null;
            // Determine if scores need saving
            if (highscoressaved == eScoresSaved.Saved)
            {
                highscoressaved = eScoresSaved.NotSaved;
            }


            if (bShowIntro == true)
            {
                return;
            }

            if (storagedevice != null)
            {
                //We have a storageDevice but if we didn't have it already, we need to open it
                if (highscoresloaded != eXMLFileLoaded.Loaded)
                {
                    // A reload is started first. Its returned table is not kept, and topscores is
                    // still what gets written.
                    highscoresloaded = eXMLFileLoaded.NotLoaded;
                    HighScoresLoad();
                }

                try
                {
                    storageContainer =
                        storagedevice.OpenContainer("BBusterGame");
                    // The file sits in the "BBusterGame" container, and HighScoresLoad uses the
                    // same container and file name.
                    highscoresfilename = Path.Combine(storageContainer.Path, "HighScoresEMH.xml");

                    if (storagedevice.IsConnected)
                    {
                        // we saved
                        highscoressaved = eScoresSaved.Saved;

                        // File.Create makes a new file or truncates an existing one, so either
                        // branch leaves an empty file for the serializer.
                        if (!File.Exists(highscoresfilename))
                        {
                            highscorestream = File.Create(highscoresfilename);
                        }
                        else
                        {
                            highscorestream = File.Create(highscoresfilename);
                        }

                        XmlSerializer highscoreslzer = new XmlSerializer(typeof(HighScores));
                        highscoreslzer.Serialize(highscorestream, topscores);
                        highscorestream.Close();

                        storageContainer.Dispose();

                        // Marking the table loaded after the write keeps Update from reloading a
                        // table it already holds.
                        highscoresloaded = eXMLFileLoaded.Loaded;
                    }
                    else
                    {
                        storageContainer.Dispose();
                        storagedevice = null;
                        highscoresloaded = eXMLFileLoaded.NotLoaded;
                    }
                }
                catch
                {
                    if (highscorestream != null) highscorestream.Close();
                    if (storageContainer != null) storageContainer.Dispose();
                    storagedevice = null;
                    highscoresloaded = eXMLFileLoaded.NotLoaded;
                }
            }
            else
            {
                HighScoresLoad();
            }
        }
        /// <summary>
        /// Works through device selection and loading over several calls; Update calls it each
        /// frame until highscoresloaded is Loaded. A Loaded status is first turned back to
        /// NotLoaded, so every call reloads. The first call with no device opens the selector, and
        /// a later call collects the device once the selector completes. The call that holds a
        /// device reads the file, creating it with 30 default rows if missing, or rewriting it if
        /// it cannot be read. Any call that does not finish returns an empty HighScores.
        /// </summary>
        public XMLHighScores.HighScores HighScoresLoad()
        {
            int counter = 0;
            HighScores topscores = new HighScores();
            FileStream highscorestream = null;
            StorageContainer storageContainer = null;

            ScoresLoadMaster leaderboardscore;

            if (highscoresloaded == eXMLFileLoaded.Loaded)
            {
                highscoresloaded = eXMLFileLoaded.NotLoaded;
            }

            if (bShowIntro == true)
            {
                return topscores;
            }

            // Allow User to choose the storage device to save the file
            if (!Guide.IsVisible && highscoresloaded == eXMLFileLoaded.NotLoaded && StorageDeviceStatus == eXMLStorageDevices.notchosen)
            {
                try
                {
                    StorageDeviceStatus = eXMLStorageDevices.choosing;
                    result = Guide.BeginShowStorageDeviceSelector(null, null);
                    highscoresloaded = eXMLFileLoaded.choosingdevice;
                }
                catch
                {
                    StorageDeviceStatus = eXMLStorageDevices.notchosen;
                    highscoresloaded = eXMLFileLoaded.NotLoaded;
                }
            }

            // While the selector is still open, the status stays choosingdevice and nothing else
            // happens. In the other case the device state is reset; when a device is still held,
            // the block below sets StorageDeviceStatus back to chosen in the same call, so a
            // reload does not ask again.
            if (result != null)
            {
                if (result.IsCompleted && highscoresloaded == eXMLFileLoaded.choosingdevice)
                {
                    storagedevice = Guide.EndShowStorageDeviceSelector(result);
                    highscoresloaded = eXMLFileLoaded.Loading;
                }
                else if (highscoresloaded != eXMLFileLoaded.choosingdevice)
                {
                    StorageDeviceStatus = eXMLStorageDevices.notchosen;
                    highscoresloaded = eXMLFileLoaded.NotLoaded;
                }
            }

            if (storagedevice != null)
            {
                try
                {
                    StorageDeviceStatus = eXMLStorageDevices.chosen;
                    storageContainer = storagedevice.OpenContainer("BBusterGame");
                    highscoresfilename = Path.Combine(storageContainer.Path, "HighScoresEMH.xml");

                    if (storagedevice.IsConnected)
                    {
                        // A missing file is created with 30 rows named Guest, with score and time
                        // 0 and sortid 0 to 29, ten rows per difficulty.
                        if (!File.Exists(highscoresfilename))
                        {
                            highscorestream = File.Create(highscoresfilename);
                            topscores.numscores = 30;
                            leaderboardscore = new ScoresLoadMaster();
                            for (counter = 0; counter < 30; counter++)
                            {
                                leaderboardscore.username = "Guest";
                                leaderboardscore.score = 0;
                                leaderboardscore.time = 0;
                                leaderboardscore.sortid = counter;
                                topscores.scores.Add(leaderboardscore);
                                leaderboardscore = new ScoresLoadMaster();
                            }
                            new XmlSerializer(typeof(HighScores)).Serialize(highscorestream, topscores);
                            highscorestream.Close();
                        }

                        // The file is read back after creation, so both paths deserialize the same
                        // file.
                        highscorestream = File.OpenRead(highscoresfilename);
                        XmlSerializer highscoreslzer = new XmlSerializer(typeof(HighScores));
                        try
                        {
                            topscores.numscores = 30;
                            leaderboardscore = new ScoresLoadMaster();
                            // A file that fails to deserialize is deleted and rewritten with the
                            // same 30 default rows, and those rows are also the table this call
                            // returns.
                            topscores = (HighScores)highscoreslzer.Deserialize(highscorestream);
                        }
                        catch
                        {
                            highscorestream.Close();
                            File.Delete(highscoresfilename);
                            highscorestream = File.Create(highscoresfilename);
                            topscores.numscores = 30;
                            leaderboardscore = new ScoresLoadMaster();
                            for (counter = 0; counter < 30; counter++)
                            {
                                leaderboardscore.username = "Guest";
                                leaderboardscore.score = 0;
                                leaderboardscore.time = 0;
                                leaderboardscore.sortid = counter;
                                topscores.scores.Add(leaderboardscore);
                                leaderboardscore = new ScoresLoadMaster();
                            }
                            new XmlSerializer(typeof(HighScores)).Serialize(highscorestream, topscores);
                            highscorestream.Close();
                        }
                        highscorestream.Close();

                        storageContainer.Dispose();

                        highscoresloaded = eXMLFileLoaded.Loaded;
                        StorageDeviceStatus = eXMLStorageDevices.chosen;
                    }
                    else
                    {
                        // A device that is no longer connected is dropped, so the next call starts
                        // selection again.
                        storageContainer.Dispose();
                        StorageDeviceStatus = eXMLStorageDevices.notchosen;
                        storagedevice = null;
                        highscoresloaded = eXMLFileLoaded.NotLoaded;
                    }
                }
                catch
                {
                    if (highscorestream != null) highscorestream.Close();
                    if (storageContainer != null) storageContainer.Dispose();
                    StorageDeviceStatus = eXMLStorageDevices.notchosen;
                    storagedevice = null;
                    highscoresloaded = eXMLFileLoaded.NotLoaded;
                }
            }
            return topscores;
        }
        /// <summary>
        /// ShowAdstimer counts down; once it reaches zero, the current advert switches to its
        /// variant with an exit prompt, and any exit press moves to the next advert with a fresh
        /// 10-second wait. Example: choosing Exit shows advert 0 for 10 s; a press then shows
        /// advert 1 for 10 s; a second press makes CurrentAdd 2, which sets timeToExit so that
        /// Update calls Exit on its next run.
        /// </summary>
        public void ShowExitAds(GameTime gameTime)
        {
            Texture AdTexture = null;
            if (ShowAdstimer > 0)
            {
                // This countdown uses ElapsedRealTime, unlike the game-time timers elsewhere.
                ShowAdstimer -= gameTime.ElapsedRealTime.Milliseconds;
            }

            // The exit press is checked before the advert is chosen, so the press that passes the
            // last advert ends the sequence in the same call.
            if (ShowAdstimer <= 0 && Program.myGame.InputManager.AnyExitJustPressed == true)
            {
                CurrentAdd += 1;
                ShowAdstimer = 10000;
            }

            if (CurrentAdd < NumAds)
            {
                switch (CurrentAdd)
                {
                    case 0:
                        if (ShowAdstimer <= 0)
                        {
                            AdTexture = new Texture("advertising/bbuster_add_with_exit");
                        }
                        else
                        {
                            AdTexture = new Texture("advertising/bbuster_add");
                        }
                        break;
                    case 1:
                        if (ShowAdstimer <= 0)
                        {
                            AdTexture = new Texture("advertising/pulsar_add_with_exit");
                        }
                        else
                        {
                            AdTexture = new Texture("advertising/pulsar_add");
                        }
                        break;
                };
                
                Rectangle adDest = new Rectangle(0, 0, BaseGame.width, BaseGame.height);

                AdTexture.RenderOnScreen(adDest);

                SpriteHelper.DrawSprites(width, height);

            }
            else
            {
                ShowingExitAds = false;
                timeToExit = true;
            }
         }

    }

}
