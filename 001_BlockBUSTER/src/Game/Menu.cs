#pragma warning disable 618

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// Built as a DrawableGameComponent so the XNA game loop can call its Update and Draw. It
    /// reaches the game object through the static Program.myGame, not through the BaseGame passed
    /// to the constructor, and drives sound through the static Sounds.Sound.
    /// </summary>
    public class Menu : DrawableGameComponent
    {
        /// <summary>
        /// Two minutes in milliseconds: 2 × 60 × 1000 = 120000. It is static and public, so it can
        /// be read without a Menu instance.
        /// </summary>
        public static float MaxDemoTime = 2 * 60 * 1000.0f; // 2 Minutes

        /// <summary>
        /// Panel drawn behind the main and pause menus. It is loaded once in ReInit, unlike most
        /// other panels, which the draw routines create on every call.
        /// </summary>
        private Graphics.Texture tMainMenu;
        private Graphics.Texture tSubMenu;

        /// <summary>
        /// Screen-sized area built in ReInit by scaling 1024 × 768 through XToRes and YToRes.
        /// </summary>
        private Rectangle rectMenuArea;
        /// <summary>
        /// Color of unselected entries; Initialize sets RoyalBlue. Most draw routines choose
        /// between this and the selection color for each entry.
        /// </summary>
        private Color menuitemcolor;
        /// <summary>
        /// Color of the highlighted entry; Initialize sets Red. The settings screen does not read
        /// it and uses Color.Red and Color.RoyalBlue directly instead.
        /// </summary>
        private Color menuselectioncolor;
        
        /// <summary>
        /// Each screen has its own cursor field, so returning to a screen shows the entry
        /// highlighted before. The exception is when the entering code resets the cursor, as
        /// happens for About, Options, Training and the mission list.
        /// </summary>
        private MainMenuItems MainMenuSelectionItem;
        private InGameItems MenuSelectionItem;
        /// <summary>
        /// Campaign difficulty cursor. It is copied into Program.myGame.Difficulty only when Select
        /// on the difficulty screen starts the campaign.
        /// </summary>
        private BlockBUSTERGame.DifficultyLevels DifficultyItem;
        private NetworkSelectionItems networkselectionitem;
        private ComingsoonItems comingsoonmenuitem;
        private AboutItems aboutmenuitem;
        private CreditsItems creditsmenuitem;
        /// <summary>
        /// Training difficulty cursor. Unlike DifficultyItem, it is written to the game as soon as
        /// Select leaves the Training screen, before a mission is picked.
        /// </summary>
        private BlockBUSTERGame.DifficultyLevels trainingdifficultyitem;
        /// <summary>
        /// Public as well as exposed through TrainingMissionItem, so other code can read the
        /// starting mission either way. DemoUpdate and the main menu reset it to One.
        /// </summary>
        public TrainingMissions trainingmissionitem;
        private OptionsSelections optionsitem;
        private HighScoresItems highscoresmenuitem;
        /// <summary>
        /// Raised when the player's choice hands control back to the game: start, resume or quit.
        /// While it is true, Draw renders nothing and most screen handlers skip their input. ReInit
        /// clears it.
        /// </summary>
        private bool menuitemselected;
        /// <summary>
        /// Backing field for RunningDemo. While true, every handler and Draw return early, so the
        /// menu neither reacts nor shows during the demo.
        /// </summary>
        private bool bRunningDemo;
        /// <summary>
        /// Starts true, so a new Menu is shown until something hides it.
        /// </summary>
        private bool bShowMenu = true;
        /// <summary>
        /// Milliseconds of demo play. The RunningDemo setter zeroes it each time a demo starts or
        /// stops.
        /// </summary>
        public float demorunningtime;
        /// <summary>
        /// Idle time before the demo starts: 30000 ms, or 30 seconds. Every navigation or select
        /// key sets iCountDownToDemo back to this value.
        /// </summary>
        private int iDelayTimeBeforeDemo = 30000;
        /// <summary>
        /// Remaining idle milliseconds, lowered in DemoUpdate. The demo starts once it reaches zero
        /// or below, so overshooting by part of a frame is harmless.
        /// </summary>
        private long iCountDownToDemo;
        /// <summary>
        /// Time taken from the last frame, written and read only inside DemoUpdate.
        /// </summary>
        private long elapsedms;
        /// <summary>
        /// Screen whose handler and renderer run this frame.
        /// </summary>
        private Menus currentmenu;
        /// <summary>
        /// Single slot for where Back leads from About, Coming Soon, Controls and Settings. Opening
        /// Controls or Settings overwrites it with Options. For that reason Options itself decides
        /// its Back target from GameOver instead.
        /// </summary>
        private Menus prevmenu;
        private GameTypes gametype;
        /// <summary>
        /// Level id the current demo plays, chosen by DemoUpdate.
        /// </summary>
        public int DemoLevelId;
        /// <summary>
        /// Row on the settings screen, counted from 1: 1 SoundFX volume, 2 music volume, 3 paddle
        /// vibration, 4 paddle pitch, 5 camera pitch, 6 camera yaw. UpdateSettingsSelection keeps
        /// it within 1 to 6 by wrapping.
        /// </summary>
        public int OptionsSettingsMenuItem = 1;
        /// <summary>
        /// Working copy edited on the settings screen. It is filled from
        /// Program.myGame.gamesettings when Settings opens and is copied back and saved only on
        /// Select. Back leaves the game's settings untouched.
        /// </summary>
        private GameSettings newgamesettings;
        /// <summary>
        /// Current page, counted from 1, of each paged info screen. Entering a section resets its
        /// page to 1, and the page number picks the texture to draw.
        /// </summary>
        public int StoryPageShown = 1;
        public int PowerUpPageShown = 1;
        public int GameplayPageShown = 1;
        public int ScoresPageShown = 1;
        /// <summary>
        /// Last page of each paged screen. Story and Gameplay compare with == so that Select on the
        /// last page goes back. Power-ups increments first and then compares with &gt;.
        /// </summary>
        public int MaxGameplayPg = 3;
        public int MaxStoryPg = 3;
        public int MaxPowerUpPg = 2;
        /// <summary>
        /// Billboard sizes for sub-screens: the outer panel is SubMenuWidtht × SubMenuHeight, and
        /// the picture over it is MenuInsertWidth × MenuInsertHeigh. The main, pause, difficulty,
        /// training, mission and options panels use a fixed 6 × 4 instead.
        /// </summary>
        public float SubMenuWidtht;
        public float SubMenuHeight;
        public float MenuInsertWidth;
        public float MenuInsertHeigh;


        /// <summary>
        /// Main menu entries, top to bottom as drawn. Cursor movement applies ++ and -- to this
        /// enum, so this order must match the on-screen order, with Training and ExitGame as the
        /// wrap points.
        /// </summary>
        public enum MainMenuItems
        {
            Training,
            Campaign,
            HighScores,
            Options,
            About,
            Credits,
            ExitGame
        } // 7 items

        /// <summary>
        /// Kind of game the menu asks for. The start handlers set Campaign or Training together
        /// with MenuSelected. Exit Game sets None with MenuSelected, which is how a quit is told
        /// apart from a start.
        /// </summary>
        public enum GameTypes
        {
            None,
            Training,
            Campaign,
            TwoPlayerVs,
            TwoPlayerCoop
        } // 5 items

        /// <summary>
        /// Every screen the menu can show. CurrentMenu holds one of these values, and both Update
        /// and Draw switch on it.
        /// </summary>
        public enum Menus
        {
            MainMenu,
            InGameMenu,
            NetworkSelection,
            Comingsoon,
            About,
            Story,
            Gameplay,
            Powerups,
            Options,
            Controls,
            Settings,
            Credits,
            HighScores,
            Difficulty,
            Training,
            TrainingMission,
            TrialMode,
            ExplainLoginRequirements
        }

        /// <summary>
        /// Pause menu entries in drawn order; the cursor wraps between ReturnToGame and
        /// EndGameBackToMainMenu.
        /// </summary>
        public enum InGameItems
        {
            ReturnToGame,
            Options,
            About,
            EndGameBackToMainMenu
        }

        /// <summary>
        /// None comes first. It is the value ReInit and the Exit entry leave behind, so no entry is
        /// highlighted until the player moves. Pressing Down from None lands on
        /// CreateXboxLiveSession.
        /// </summary>
        public enum NetworkSelectionItems
        {
            None,
            CreateXboxLiveSession,
            JoinXboxLiveSession,
            CreateSystemLinkLANSession,
            JoinSystemLinkLANSession,
            ExitMenuBackToMainMenu
        }

        /// <summary>
        /// A single-member enum holds the one entry the screen shows, so the draw code can
        /// highlight it like any other cursor. CreditsItems and HighScoresItems work the same way.
        /// </summary>
        public enum ComingsoonItems
        {
            ExitMenuBackToMainMenu
        }

        public enum CreditsItems
        {
            ExitMenuBackToMainMenu
        }

        /// <summary>
        /// About sections, laid out left to right on one row. The handler accepts side presses as
        /// well as up and down to move across them.
        /// </summary>
        public enum AboutItems
        {
            Story,
            Gameplay,
            Powerups
        }

        /// <summary>
        /// The two Options entries, drawn as View Controller and Change Settings.
        /// </summary>
        public enum OptionsSelections
        {
            Controls,
            Settings
        }

        /// <summary>
        /// Starting missions, drawn as Boot Camp, Special Forces and Tactical Warfare.
        /// </summary>
        public enum TrainingMissions
        {
            One,
            Two,
            Three
        }

        /// <summary>
        /// Single entry for the high scores screen. Paging there is tracked by ScoresPageShown, not
        /// by this value.
        /// </summary>
        public enum HighScoresItems
        {
            ExitMenuBackToMainMenu
        }
        /// <summary>
        /// Runs Initialize itself, so textures are loaded and an opening screen is chosen as soon
        /// as the menu is constructed.
        /// </summary>
        public Menu(BaseGame game)
          : base(game)
        {
            Initialize();
        }

        public override void Initialize()
        {
            // Base component initialization runs before the menu sets its own state.
            base.Initialize();

            // Set through the properties. ReInit does not touch the colors, so they are chosen
            // once per instance.
            MenuItemColor = Color.RoyalBlue;
            MenuSelectionColor = Color.Red;
            // Created once here. ReInit does not replace it, so the working copy survives a ReInit
            // and is refilled only when Settings opens.
            newgamesettings = new GameSettings();
            
            // The shared reset; other code can call ReInit again later to return the menu to this
            // starting state.
            ReInit();
        }

        /// <summary>
        /// Returns the menu to a starting state. It reloads the two panel textures, puts every
        /// cursor on its first entry and clears MenuSelected. It then restarts the demo countdown,
        /// picks the opening screen from the game's state and sets the sub-screen billboard sizes.
        /// </summary>
        public void ReInit()
        {
            // Scales a 1024 × 768 layout to the current resolution.
            rectMenuArea = new Rectangle(0, 0, BaseGame.XToRes(1024), BaseGame.YToRes(768));
            tMainMenu = new Graphics.Texture("Menus\\blank_info_panel");
            tSubMenu = new Graphics.Texture("Menus\\blank_info_panel_b");
            
            // Every cursor goes back to its first entry, so a restart never opens a screen with an
            // old highlight. The network cursor goes to None, which highlights nothing.
            MainMenuSelectionItem = MainMenuItems.Training;
            DifficultyItem = BlockBUSTERGame.DifficultyLevels.Easy;
            MenuSelectionItem = InGameItems.ReturnToGame;
            NetworkSelectionItem = NetworkSelectionItems.None;
            comingsoonmenuitem = ComingsoonItems.ExitMenuBackToMainMenu;
            aboutmenuitem = AboutItems.Story;
            creditsmenuitem = CreditsItems.ExitMenuBackToMainMenu;
            trainingdifficultyitem = BlockBUSTERGame.DifficultyLevels.Easy;
            trainingmissionitem = TrainingMissions.One;
            highscoresmenuitem = HighScoresItems.ExitMenuBackToMainMenu;
            optionsitem = OptionsSelections.Controls;

            // Cleared through the property, so the menu reacts to input and draws again.
            MenuSelected = false;
            
            // A fresh 30-second idle wait.
            iCountDownToDemo = iDelayTimeBeforeDemo;

            // When no game is in progress (GameOver true), the main menu opens. Otherwise the
            // pause menu opens, so calling ReInit mid-game still lets the player resume.
            CurrentMenu = (Program.myGame.GameOver == true) ? Menus.MainMenu : Menus.InGameMenu;
            gametype = GameTypes.None;

            // Sub-screen billboard sizes by display shape. Below 1.4 covers 4:3 (about 1.33), and
            // any width up to 640 takes the same branch. Both branches give a 7.2 × 5.2 panel and
            // a 5.6 × 3.6 picture.
            if (BaseGame.aspectRatio < 1.4f || BaseGame.Width <= 640) // 4:3
            {
                SubMenuWidtht = 7.2f;
                SubMenuHeight = 5.2f;
                MenuInsertWidth = 5.6f;
                MenuInsertHeigh = 3.6f;
            }
            else // 16.9
            {
                SubMenuWidtht = 7.2f;
                SubMenuHeight = 5.2f;
                MenuInsertWidth = 5.6f;
                MenuInsertHeigh = 3.6f;
            }
        }

        ////////////////////////////////////////////////////////////////////
        //
        // Accessors
        //
        ////////////////////////////////////////////////////////////////////
        public bool ShowMenu { get { return bShowMenu; } set { bShowMenu = value; if(bShowMenu == true && RunningDemo == false) { iCountDownToDemo = iDelayTimeBeforeDemo; } } }
        /// <summary>
        /// Setting this either way resets the idle countdown to 30000 ms and demorunningtime to 0.
        /// A demo therefore starts with a fresh clock, and stopping one gives a full 30 seconds
        /// before the next. The ShowMenu setter does the same countdown reset when the menu is
        /// shown while no demo runs.
        /// </summary>
        public bool RunningDemo { get { return bRunningDemo; } set { bRunningDemo = value; iCountDownToDemo = iDelayTimeBeforeDemo; demorunningtime = 0.0f; } }
        
        public GameTypes GameType { get { return gametype; } set { gametype = value; } }

        public Color MenuItemColor { get { return menuitemcolor; } set { menuitemcolor = value;; } }
        public Color MenuSelectionColor { get { return menuselectioncolor; } set { menuselectioncolor = value;; } }

        /// <summary>
        /// Plain field access. Handlers switch screens by assigning this, and the change takes
        /// effect on the next Update and on this frame's Draw.
        /// </summary>
        public Menus CurrentMenu { get { return currentmenu; } set { currentmenu = value; } }

        /// <summary>
        /// Read-only from outside: only the main menu handler and ReInit move this cursor.
        /// </summary>
        public MainMenuItems MainMenuSelection { get { return MainMenuSelectionItem; } }

        /// <summary>
        /// Read-only from outside. The pause handler, ReInit and the two start handlers set it, and
        /// the start handlers put it on ReturnToGame.
        /// </summary>
        public InGameItems MenuSelection { get { return MenuSelectionItem; } }
        public NetworkSelectionItems NetworkSelectionItem { get { return networkselectionitem; } set { networkselectionitem = value; } }
        public ComingsoonItems ComingsoonMenuItem { get { return comingsoonmenuitem; } set { comingsoonmenuitem = value; } }
        public AboutItems AboutMenuItem { get { return aboutmenuitem; } set { aboutmenuitem = value; } }
        public CreditsItems CreditsMenuItem { get { return creditsmenuitem; } set { creditsmenuitem = value; } }
        public BlockBUSTERGame.DifficultyLevels TrainingDifficultyItem { get { return trainingdifficultyitem; } set { trainingdifficultyitem = value; } }
        public TrainingMissions TrainingMissionItem { get { return trainingmissionitem; } set { trainingmissionitem = value; } }
        public HighScoresItems HighScoresMenuItem { get { return highscoresmenuitem; } set { highscoresmenuitem = value; } }
        public OptionsSelections OptionsItem { get { return optionsitem; } set { optionsitem = value; } }
        public bool MenuSelected { get { return menuitemselected; } set { menuitemselected = value; } }

        /// <summary>
        /// Called once per frame. It does nothing while the menu is hidden, the platform Guide
        /// overlay is open, the game window is inactive or exit ads are showing. Otherwise it hands
        /// the frame to the current screen's handler. Only the main, network and coming-soon
        /// screens also run DemoUpdate, so the idle countdown advances only while one of those is
        /// open.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Skipping while the Guide is visible stops a key press meant for the overlay from
            // also moving the menu.
            if (ShowMenu == false || Microsoft.Xna.Framework.GamerServices.Guide.IsVisible == true) return;
            if (Program.myGame.IsActive == false) return;
            if (Program.myGame.ShowingExitAds == true) return;

            switch (CurrentMenu)
            {
                case Menus.MainMenu:
                    {
                        // Input is handled before the countdown. A key press this frame resets the
                        // countdown before DemoUpdate subtracts the frame time, so the demo cannot
                        // start on the frame the player acts.
                        UpdateMainMenu(gameTime);
                        DemoUpdate(gameTime);
                        break;
                    }
                case Menus.Difficulty:
                    {
                        UpdateDifficultyMenu(gameTime);
                        break;
                    }
                case Menus.InGameMenu:
                    {
                        UpdateInGameMenu(gameTime);
                        break;
                    }

                case Menus.NetworkSelection:
                    {
                        UpdateNetworkSelection(gameTime);
                        DemoUpdate(gameTime);
                        break;
                    }
                case Menus.Comingsoon:
                    {
                        UpdateComingSoonSelection(gameTime);
                        DemoUpdate(gameTime);
                        break;
                    }
                case Menus.About:
                    {
                        UpdateAboutSelection(gameTime);
                        break;
                    }
                case Menus.TrialMode:
                    {
                        UpdateTrialMode(gameTime);
                        break;
                    }
                case Menus.ExplainLoginRequirements:
                    {
                        UpdateExplainLoginRequirements(gameTime);
                        break;
                    }
                
                case Menus.Story:
                    {
                        UpdateStorySelection(gameTime);
                        break;
                    }
                case Menus.Gameplay:
                    {
                        UpdateGameplaySelection(gameTime);
                        break;
                    }
                case Menus.Powerups:
                    {
                        UpdateAboutPowerUpsSelection(gameTime);
                        break;
                    }
                case Menus.Options:
                    {
                        UpdateOptionsSelection(gameTime);
                        break;
                    }
                case Menus.Controls:
                    {
                        UpdateControlsSelection(gameTime);
                        break;
                    }
                case Menus.Settings:
                    {
                        UpdateSettingsSelection(gameTime);
                        break;
                    }
                case Menus.HighScores:
                    {
                        UpdateHighScoresSelection(gameTime);
                        break;
                    }
                case Menus.Credits:
                    {
                        UpdateCreditsSelection(gameTime);
                        break;
                    }
                case Menus.Training:
                    {
                        UpdateTrainingSelection(gameTime);
                        break;
                    }
                case Menus.TrainingMission:
                    {
                        UpdateTrainingMissionSelection(gameTime);
                        break;
                    }

                // Every Menus value has a case above, so this branch is reached only by a value
                // outside the enum.
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Counts down idle time and, when it runs out, starts a demo game. It returns true only on
        /// the frame the demo starts. Nothing counts while a demo runs or the intro shows. Example:
        /// at 60 fps each frame subtracts 16, so 30000 ms runs out after 1875 idle frames, about 31
        /// seconds.
        /// </summary>
        private bool DemoUpdate(GameTime gameTime)
        {
            if (RunningDemo == false && Program.myGame.bShowIntro == false) // If we are not currently running a demo, we need to be counting down to do so
            {
                // TimeSpan.Milliseconds is only the millisecond part, 0 to 999. Above 1000 fps a
                // frame is shorter than 1 ms and reads 0, so 1 is added to keep the countdown
                // moving. A frame of 1.25 s subtracts only 250.
                elapsedms = gameTime.ElapsedRealTime.Milliseconds + ((FpsCounter.Fps > 1000) ? 1 : 0);
                iCountDownToDemo -= elapsedms;

                if (iCountDownToDemo <= 0)
                {
                    // The whole game is reset first. Setting RunningDemo afterwards restarts the
                    // countdown and zeroes demorunningtime for the new demo.
                    Program.myGame.ReInit();

                    RunningDemo = true;
                    // Resets the rotating camera so every demo starts from the same view.
                    Program.myGame.rotCamera.Reinit();
                    // Random level for the demo. The +1 means a random result of 0 becomes level
                    // 1.
                    DemoLevelId = BlockBUSTER.Helpers.RandomHelper.GetRandomInt(Program.myGame.MaxLevels) + 1;
                    // The level state is reset before the chosen id is loaded into ActiveLevel.
                    Program.myGame.LevelReInit();
                    Program.myGame.ActiveLevel.ReInit(DemoLevelId);
                    // The demo always plays on Easy with the training cursors on their first
                    // entries. The following lines clear the new-level, pause and game-over flags
                    // and player 1's score, so the demo starts as a fresh game.
                    Program.myGame.Difficulty = BlockBUSTERGame.DifficultyLevels.Easy;
                    trainingdifficultyitem = BlockBUSTERGame.DifficultyLevels.Easy;
                    trainingmissionitem = TrainingMissions.One; 
                    Program.myGame.NewLevel = false;
                    Program.myGame.Pause = false;
                    Program.myGame.GameOver = false;
                    Program.myGame.Player1Score = 0;

                    // True tells a caller a demo began this frame; Update does not use the result.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Main menu input. Up and Down move the cursor with wrap-around, and Select acts on the
        /// highlighted entry. It returns at once while a demo or the intro runs, so input in those
        /// states never changes the menu.
        /// </summary>
        public void UpdateMainMenu(GameTime gameTime)
        {
            // Runs the base component update before the early-return checks. Every handler below
            // starts the same way.
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || Program.myGame.bShowIntro == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                // Wrap: Up from Training goes to ExitGame; otherwise -- moves one row up. Example:
                // Campaign (1) becomes Training (0).
                if (MainMenuSelectionItem == MainMenuItems.Training)
                {
                    MainMenuSelectionItem = MainMenuItems.ExitGame;
                }
                else
                {
                    MainMenuSelectionItem--;
                }

                // Any navigation restarts the 30-second idle wait.
                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                // Wrap: Down from ExitGame returns to Training; otherwise ++ moves one row down.
                if (MainMenuSelectionItem == MainMenuItems.ExitGame)
                {
                    MainMenuSelectionItem = MainMenuItems.Training;
                }
                else
                {
                    MainMenuSelectionItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            
            // This is not else-if with the moves, so a move and a select in the same frame both
            // apply. Select then acts on the entry just moved to.
            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                iCountDownToDemo = iDelayTimeBeforeDemo;
                switch (MainMenuSelectionItem)
                {
                    case MainMenuItems.Training:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        CurrentMenu = Menus.Training;
                        // Training opens with Easy and the first mission highlighted, whatever was
                        // chosen last time.
                        trainingdifficultyitem = BlockBUSTERGame.DifficultyLevels.Easy;
                        trainingmissionitem = TrainingMissions.One; 
                        break;

                    case MainMenuItems.Campaign:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // Trial copies get the trial notice instead of the difficulty list, so
                        // Campaign cannot start from here in trial mode.
                        if (Guide.IsTrialMode == true)
                        {
                            CurrentMenu = Menus.TrialMode;
                        }
                        else
                        {
                            CurrentMenu = Menus.Difficulty;
                        }
                        break;

                    case MainMenuItems.About:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // prevmenu lets Back on About return here. The pause menu stores its own
                        // value on the same path.
                        prevmenu = Menus.MainMenu;
                        CurrentMenu = Menus.About;
                        aboutmenuitem = AboutItems.Story;
                        break;

                    case MainMenuItems.Options:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        CurrentMenu = Menus.Options;
                        // Written for the sub-screens, although Back on Options itself checks
                        // GameOver to choose between main and pause menu.
                        prevmenu = Menus.MainMenu;
                        optionsitem = OptionsSelections.Controls;
                        break;

                    case MainMenuItems.HighScores:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // High scores needs no prevmenu, because its handler always returns to the
                        // main menu.
                        CurrentMenu = Menus.HighScores;
                        break;

                    case MainMenuItems.Credits:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        CurrentMenu = Menus.Credits;
                        break;

                    case MainMenuItems.ExitGame:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // Quit is signalled as MenuSelected with GameType None. This class does
                        // not end the program itself; the flag is left for the game to act on.
                        MenuSelected = true;
                        gametype = GameTypes.None;
                        break;

                    // Unreachable for the seven defined entries; the beep marks any other value.
                    default:
                        {
                            Sounds.Sound.Play(Sounds.Sound.Sounds.Beep);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Pause menu input, with the same wrap-around cursor as the main menu over four entries.
        /// Back resumes the game like Return to Game, but without the select sound. It does not
        /// check MenuSelected, so it keeps reacting after a choice.
        /// </summary>
        public void UpdateInGameMenu(GameTime gameTime)
        {
            base.Update(gameTime);
            
            if (ShowMenu == false || RunningDemo == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (MenuSelectionItem == InGameItems.ReturnToGame)
                {
                    MenuSelectionItem = InGameItems.EndGameBackToMainMenu;
                }
                else
                {
                    MenuSelectionItem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (MenuSelectionItem == InGameItems.EndGameBackToMainMenu)
                {
                    MenuSelectionItem = InGameItems.ReturnToGame;
                }
                else
                {
                    MenuSelectionItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                iCountDownToDemo = iDelayTimeBeforeDemo;
                switch (MenuSelectionItem)
                {
                    case InGameItems.ReturnToGame:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // Resuming only raises MenuSelected; CurrentMenu stays InGameMenu for the
                        // next pause.
                        MenuSelected = true;
                        break;

                    case InGameItems.EndGameBackToMainMenu:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // Hands ending the game to the game object. CurrentMenu is left as it is
                        // here, so the screen shown next depends on that method.
                        Program.myGame.EndGame();
                        break;

                    case InGameItems.Options:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // Sub-screens opened from here store InGameMenu, so Back from About brings
                        // the player to the pause menu, not the main menu.
                        prevmenu = Menus.InGameMenu;
                        CurrentMenu = Menus.Options;
                        optionsitem = OptionsSelections.Controls;
                        break;

                    case InGameItems.About:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        prevmenu = Menus.InGameMenu;
                        CurrentMenu = Menus.About;
                        aboutmenuitem = AboutItems.Story;
                        break;

                    default:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.Beep);
                        break;
                }
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                // Back closes the pause menu by raising MenuSelected, the same signal Return to
                // Game sends.
                iCountDownToDemo = iDelayTimeBeforeDemo;
                MenuSelected = true;
            }
        }

        /// <summary>
        /// Campaign difficulty list. Select starts the campaign: it raises MenuSelected with
        /// GameType Campaign, copies the chosen difficulty to the game and prepares the pause menu
        /// for later. Back returns to the main menu. The cursor is not reset on entry, so it keeps
        /// the last choice.
        /// </summary>
        public void UpdateDifficultyMenu(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                // The wrap assumes Easy and Hard are the two ends of the difficulty range, with
                // Normal between them as drawn.
                if (DifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy)
                {
                    DifficultyItem = BlockBUSTERGame.DifficultyLevels.Hard;
                }
                else
                {
                    DifficultyItem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (DifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard)
                {
                    DifficultyItem = BlockBUSTERGame.DifficultyLevels.Easy;
                }
                else
                {
                    DifficultyItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                // Select and Back are else-if, so only one of them can act in a frame.
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                iCountDownToDemo = iDelayTimeBeforeDemo;
                MenuSelected = true;
                gametype = GameTypes.Campaign;
                // Switching to InGameMenu now means that the next time the menu is shown during
                // this game, it is the pause menu, opening on Return to Game.
                CurrentMenu = Menus.InGameMenu;
                MenuSelectionItem = InGameItems.ReturnToGame;
                // The difficulty reaches the game only here, on confirmation; scrolling the list
                // changes nothing in the game.
                Program.myGame.Difficulty = DifficultyItem;
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                iCountDownToDemo = iDelayTimeBeforeDemo;
                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// Network session list. Each session entry only raises MenuSelected and switches to the
        /// pause menu. None of them sets GameType, which keeps its previous value. Exit resets the
        /// cursor to None and goes to the main menu.
        /// </summary>
        public void UpdateNetworkSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            // Also stops once MenuSelected is set, so a choice made here takes no further input on
            // this screen in later frames.
            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (NetworkSelectionItem == NetworkSelectionItems.CreateXboxLiveSession)
                {
                    NetworkSelectionItem = NetworkSelectionItems.ExitMenuBackToMainMenu;
                }
                else
                {
                    NetworkSelectionItem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                // Down from Exit wraps to the first session entry.
                if (NetworkSelectionItem == NetworkSelectionItems.ExitMenuBackToMainMenu)
                {
                    NetworkSelectionItem = NetworkSelectionItems.CreateXboxLiveSession;
                }
                else
                {
                    NetworkSelectionItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }

            // Select with the cursor on None reaches the default case and does nothing.
            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                iCountDownToDemo = iDelayTimeBeforeDemo;
                switch (NetworkSelectionItem)
                {
                    case NetworkSelectionItems.CreateXboxLiveSession:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        MenuSelected = true;
                        CurrentMenu = Menus.InGameMenu;
                        break;

                    case NetworkSelectionItems.JoinXboxLiveSession:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        MenuSelected = true;
                        CurrentMenu = Menus.InGameMenu;
                        break;
                    
						case NetworkSelectionItems.CreateSystemLinkLANSession:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        MenuSelected = true;
                        CurrentMenu = Menus.InGameMenu;
                        break;

                    case NetworkSelectionItems.JoinSystemLinkLANSession:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        MenuSelected = true;
                        CurrentMenu = Menus.InGameMenu;
                        break;

                    case NetworkSelectionItems.ExitMenuBackToMainMenu:
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                        // Set back to None, so the next visit starts with nothing highlighted.
                        NetworkSelectionItem = NetworkSelectionItems.None;
                        CurrentMenu = Menus.MainMenu;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Coming-soon screen: Select or Back returns to whatever prevmenu holds.
        /// </summary>
        public void UpdateComingSoonSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true || Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                CurrentMenu = prevmenu;
            }
        }

        /// <summary>
        /// About hub with a cursor over Story, Gameplay and Power-ups, moved by up/down or
        /// left/right with wrap-around. Select opens the section on its first page. Back returns to
        /// prevmenu, which is the main or pause menu that opened About.
        /// </summary>
        public void UpdateAboutSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuUpOrSideJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                // Wrap from Story to Powerups on a backward press; the forward case below mirrors
                // it.
                if (aboutmenuitem == AboutItems.Story)
                {
                    aboutmenuitem = AboutItems.Powerups;
                }
                else
                {
                    aboutmenuitem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownOrSideJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (aboutmenuitem == AboutItems.Powerups)
                {
                    aboutmenuitem = AboutItems.Story;
                }
                else
                {
                    aboutmenuitem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            
            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                // The select sound plays before the switch, so it sounds even for a value that
                // matches no case.
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                // Each section starts at page 1 on entry, so leaving partway and coming back
                // restarts it.
                switch (aboutmenuitem)
                {
                    case AboutItems.Story:
                        CurrentMenu = Menus.Story;
                        StoryPageShown = 1;
                        break;
                    case AboutItems.Gameplay:
                        CurrentMenu = Menus.Gameplay;
                        GameplayPageShown = 1;
                        break;
                    case AboutItems.Powerups:
                        CurrentMenu = Menus.Powerups;
                        PowerUpPageShown = 1;
                        break;
                    default:
                        break;
                }

            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                // The sections return to Menus.About directly and never write prevmenu. It
                // therefore still holds the main or pause menu set when About was entered.
                CurrentMenu = prevmenu;
            }
        }

        /// <summary>
        /// Story pager. Select turns the page, and on the last page (MaxStoryPg, 3) returns to
        /// About. Back returns at once. Example: pages go 1 → 2 → 3, and the third Select goes
        /// back.
        /// </summary>
        public void UpdateStorySelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                // The == test means pages run 1 to MaxStoryPg, and the page number never passes
                // the last one.
                if (StoryPageShown == MaxStoryPg)
                {
                    CurrentMenu = Menus.About;
                }
                else
                {
                    StoryPageShown++;
                }
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                CurrentMenu = Menus.About;
            }
        }

        /// <summary>
        /// Gameplay pager, built the same way as the story pager but using MaxGameplayPg pages.
        /// </summary>
        public void UpdateGameplaySelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                if (GameplayPageShown == MaxGameplayPg)
                {
                    CurrentMenu = Menus.About;
                }
                else
                {
                    GameplayPageShown++;
                }
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                CurrentMenu = Menus.About;
            }
        }

        /// <summary>
        /// Credits show one picture; Select or Back returns to the main menu.
        /// </summary>
        public void UpdateCreditsSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true || Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// Training difficulty list. Select writes the difficulty straight into the game and moves
        /// to the mission list with Boot Camp highlighted. Back resets the cursor to Easy and
        /// returns to the main menu.
        /// </summary>
        public void UpdateTrainingSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy)
                {
                    TrainingDifficultyItem = BlockBUSTERGame.DifficultyLevels.Hard;
                }
                else
                {
                    TrainingDifficultyItem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard)
                {
                    TrainingDifficultyItem = BlockBUSTERGame.DifficultyLevels.Easy;
                }
                else
                {
                    TrainingDifficultyItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }

            // Select and Back are separate checks here, not else-if. If both fire in one frame,
            // Back runs last and the main menu wins.
            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                CurrentMenu = Menus.TrainingMission;
                Program.myGame.Difficulty = TrainingDifficultyItem;
                TrainingMissionItem = TrainingMissions.One; 
            }

            if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                TrainingDifficultyItem = BlockBUSTERGame.DifficultyLevels.Easy;
                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// Training mission list. Select starts training by raising MenuSelected, setting GameType
        /// Training and preparing the pause menu, the same way the campaign starts. Back resets
        /// both training cursors and goes to the main menu, not the difficulty list.
        /// </summary>
        public void UpdateTrainingMissionSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (TrainingMissionItem == TrainingMissions.One)
                {
                    TrainingMissionItem = TrainingMissions.Three;
                }
                else
                {
                    TrainingMissionItem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (TrainingMissionItem == TrainingMissions.Three)
                {
                    TrainingMissionItem = TrainingMissions.One;
                }
                else
                {
                    TrainingMissionItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                // The previous screen already sent the difficulty to the game. The mission stays
                // in TrainingMissionItem for other code to read.
                MenuSelected = true;
                gametype = GameTypes.Training;
                CurrentMenu = Menus.InGameMenu;
                MenuSelectionItem = InGameItems.ReturnToGame;
            }

            if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                TrainingDifficultyItem = BlockBUSTERGame.DifficultyLevels.Easy;
                TrainingMissionItem = TrainingMissions.One;
                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// High score pages 1 to 3 show Easy, Normal and Hard. Select moves to the next page, and
        /// after the third it returns to the main menu with the page reset to 1.
        /// </summary>
        public void UpdateHighScoresSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true || Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                // Example: on page 3, Select makes it 4, which is past 3, so the page resets to 1
                // and the main menu opens.
                ScoresPageShown++;

                if (ScoresPageShown > 3)
                {
                    ScoresPageShown = 1;
                    CurrentMenu = Menus.MainMenu;
                }
            }
            
            // Back also satisfies the first check, so that block runs too. This block then sets
            // page 1 and the main menu regardless, so Back always leaves, from any page.
            if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                ScoresPageShown = 1;
                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// Options list with Controls and Settings. Select records Options in prevmenu so both
        /// sub-screens come back here, and Settings also copies the live settings into the working
        /// copy. Back goes to the main menu when no game is running, else to the pause menu.
        /// </summary>
        public void UpdateOptionsSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (OptionsItem == OptionsSelections.Controls)
                {
                    OptionsItem = OptionsSelections.Settings;
                }
                else
                {
                    OptionsItem--;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                if (OptionsItem == OptionsSelections.Settings)
                {
                    OptionsItem = OptionsSelections.Controls;
                }
                else
                {
                    OptionsItem++;
                }

                iCountDownToDemo = iDelayTimeBeforeDemo;
            }

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                // Set before the switch so that Controls and Settings both return to Options.
                prevmenu = Menus.Options;
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                
                switch (OptionsItem)
                {
                    case OptionsSelections.Controls:
                        CurrentMenu = Menus.Controls;
                        break;
                    case OptionsSelections.Settings:
                        CurrentMenu = Menus.Settings;
                        // The cursor starts on the first row, SoundFX.
                        OptionsSettingsMenuItem = 1;
                        
                        // Save the settings, so we can use them if we cancel the options screen
                        newgamesettings.InvertedCameraPitch = Program.myGame.gamesettings.InvertedCameraPitch;
                        // The working copy mirrors all six fields that the settings screen edits,
                        // so every field starts from the current saved value.
                        newgamesettings.InvertedCameraYaw = Program.myGame.gamesettings.InvertedCameraYaw;
                        newgamesettings.InvertedPaddle = Program.myGame.gamesettings.InvertedPaddle;
                        newgamesettings.Music = Program.myGame.gamesettings.Music;
                        newgamesettings.Volume = Program.myGame.gamesettings.Volume;
                        newgamesettings.VibrateOff = Program.myGame.gamesettings.VibrateOff;
                        break;
                    default:
                        break;                    
                }
            }
            
            // Options cannot use prevmenu for Back, since prevmenu now holds Options. GameOver
            // tells whether the player came from the main menu or from a paused game.
            if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                // Leaving Options also resets the training cursors to Easy and the first mission.
                TrainingDifficultyItem = BlockBUSTERGame.DifficultyLevels.Easy;
                TrainingMissionItem = TrainingMissions.One;

                if (Program.myGame.GameOver == true)
                {
                    CurrentMenu = Menus.MainMenu;
                }
                else
                {
                    CurrentMenu = Menus.InGameMenu;
                }
            }
        }

        /// <summary>
        /// Controller picture. Select or Back returns to prevmenu, which Options set to itself.
        /// </summary>
        public void UpdateControlsSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                CurrentMenu = prevmenu;
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                CurrentMenu = prevmenu;
            }
        }

        /// <summary>
        /// Settings editor over six rows. Up and Down move the row with wrap-around, and Right and
        /// Left change the row's value in newgamesettings. Volume changes are heard at once, so
        /// Back must restore the saved volumes. Select copies everything into the game's settings
        /// and saves. Both return to prevmenu, which is Options.
        /// </summary>
        public void UpdateSettingsSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuUpJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);
                
                // Wraps through 0: Up on row 1 goes to 0, which is replaced by 6.
                OptionsSettingsMenuItem--;

                if (OptionsSettingsMenuItem == 0)
                {
                    OptionsSettingsMenuItem = 6;
                }
            }
            else if (Program.myGame.InputManager.MenuDownJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuScroll);

                OptionsSettingsMenuItem++;

                // Down past 6 reaches 7 and wraps to 1.
                if (OptionsSettingsMenuItem == 7)
                {
                    OptionsSettingsMenuItem = 1;
                }
            }

            // Right raises or toggles, and Left is its mirror. They are else-if, so only Right
            // counts when both are pressed.
            if (Program.myGame.InputManager.MenuRightJustPressed == true)
            {
                switch (OptionsSettingsMenuItem)
                {
                    case 1: // Volume
                        // Raises the volume in steps of 0.5, clamped to
                        // Sounds.Sound.maxaffectsvolume. Example: from 1.0, two presses give 2.0,
                        // unless that passes the maximum, in which case the maximum is used.
                        newgamesettings.Volume += 0.5f;

                        if (newgamesettings.Volume > Sounds.Sound.maxaffectsvolume)
                        {
                            newgamesettings.Volume = Sounds.Sound.maxaffectsvolume;
                        }

                        // Applied live, and a sample effect plays, so the player hears the new
                        // level before deciding to keep it.
                        Sounds.Sound.AffectsVolume = newgamesettings.Volume;
                        Sounds.Sound.Play(Sounds.Sound.Sounds.EnemyShoot);
                        break;
                    case 2: // Music
                        newgamesettings.Music += 0.5f;

                        if (newgamesettings.Music > Sounds.Sound.maxmusicvolume)
                        {
                            newgamesettings.Music = Sounds.Sound.maxmusicvolume;
                        }

                        // Music volume is applied live too. No sample plays, since the music
                        // itself is heard.
                        Sounds.Sound.MusicVolume = newgamesettings.Music;
                        break;
                    case 3: // Paddle Vibrate
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        // Right and Left both flip the toggle flags, so either direction changes
                        // them. Right plays the select sound; Left does not.
                        newgamesettings.VibrateOff = !newgamesettings.VibrateOff;
                        break;
                    case 4: // Paddle Pitch
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        newgamesettings.InvertedPaddle = !newgamesettings.InvertedPaddle;
                        break;
                    case 5: // Reverse Camera Pitch
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        newgamesettings.InvertedCameraPitch = !newgamesettings.InvertedCameraPitch;
                        break;
                    case 6: // Reverse Camera Yaw
                        Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                        newgamesettings.InvertedCameraYaw = !newgamesettings.InvertedCameraYaw;
                        break;
                    default:
                        break;
                }
            }
            else if (Program.myGame.InputManager.MenuLeftJustPressed == true)
            {
                switch (OptionsSettingsMenuItem)
                {
                    case 1: // Volume
                        // Lowers the volume in steps of 0.5, never below 0.
                        newgamesettings.Volume -= 0.5f;

                        if (newgamesettings.Volume < 0.0f)
                        {
                            newgamesettings.Volume = 0.0f;
                        }

                        Sounds.Sound.AffectsVolume = newgamesettings.Volume;
                        Sounds.Sound.Play(Sounds.Sound.Sounds.EnemyShoot);
                        break;
                    case 2: // Music
                        newgamesettings.Music -= 0.5f;

                        if (newgamesettings.Music < 0.0f)
                        {
                            newgamesettings.Music = 0.0f;
                        }

                        Sounds.Sound.MusicVolume = newgamesettings.Music;
                        break;
                    case 3: // Paddle Vibrate
                        newgamesettings.VibrateOff = !newgamesettings.VibrateOff;
                        break;
                    case 4: // Paddle Pitch
                        newgamesettings.InvertedPaddle = !newgamesettings.InvertedPaddle;
                        break;
                    case 5: // Reverse Camera Pitch
                        newgamesettings.InvertedCameraPitch = !newgamesettings.InvertedCameraPitch;
                        break;
                    case 6: // Reverse Camera Yaw
                        newgamesettings.InvertedCameraYaw = !newgamesettings.InvertedCameraYaw;
                        break;
                    default:
                        break;
                }
            }

            // Commit: every field of the working copy goes to the game's settings, the live
            // volumes are set from it and the settings are saved.
            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Program.myGame.gamesettings.Volume = newgamesettings.Volume;
                Program.myGame.gamesettings.Music = newgamesettings.Music;
                Program.myGame.gamesettings.VibrateOff = newgamesettings.VibrateOff;
                Program.myGame.gamesettings.InvertedPaddle = newgamesettings.InvertedPaddle;
                Program.myGame.gamesettings.InvertedCameraPitch = newgamesettings.InvertedCameraPitch;
                Program.myGame.gamesettings.InvertedCameraYaw = newgamesettings.InvertedCameraYaw;
                Sounds.Sound.MusicVolume = newgamesettings.Music;
                Sounds.Sound.AffectsVolume = newgamesettings.Volume;
                Program.myGame.gamesettings.Save();

                // Returns to Options; the select sound plays after the switch with the committed
                // effects volume.
                CurrentMenu = prevmenu;

                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                // Cancel: the live volumes go back to the saved values, undoing the preview. The
                // working copy keeps the edits, but it is refilled from the game's settings the
                // next time Settings opens.
                Sounds.Sound.MusicVolume = Program.myGame.gamesettings.Music;
                Sounds.Sound.AffectsVolume = Program.myGame.gamesettings.Volume;

                CurrentMenu = prevmenu;

                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
            }
        }

        /// <summary>
        /// Power-up pager using MaxPowerUpPg pages. Select increments first and leaves once the
        /// page passes the maximum: page 2 becomes 3, which is greater than 2, so it returns to
        /// About. Back returns at once.
        /// </summary>
        public void UpdateAboutPowerUpsSelection(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                PowerUpPageShown++;

                if (PowerUpPageShown > MaxPowerUpPg)
                {
                    CurrentMenu = Menus.About;
                }
            }

            // A separate check rather than else-if, so Back still returns if Select fired in the
            // same frame.
            if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                CurrentMenu = Menus.About;
            }
        }
        
        /// <summary>
        /// Trial notice, shown in trial mode in place of Campaign. Select checks whether the player
        /// on the controller InputManager gives for _1stController may buy. If so, the marketplace
        /// opens for that controller; if not, the login explanation screen follows. Back returns to
        /// the main menu.
        /// </summary>
        public void UpdateTrialMode(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;

            if (Program.myGame.InputManager.MenuSelectJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                // Set first so the marketplace path ends on the main menu; the else branch below
                // overwrites it.
                CurrentMenu = Menus.MainMenu;

                // trial mode, determine if we can show the marketplace
                if (AllowedToPurchase(Program.myGame.InputManager.GetIndexForPlayerPadle(Program.myGame.InputManager._1stController)))
                {
                    Guide.ShowMarketplace(Program.myGame.InputManager.GetIndexForPlayerPadle(Program.myGame.InputManager._1stController));
                }
                else
                {
                    // No Live profile with purchase rights on this controller, so the screen that
                    // explains sign-in and offers another controller opens.
                    CurrentMenu = Menus.ExplainLoginRequirements;
                }
            }

            if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// Explains why purchase failed. If another controller can buy (alt from 1 to 4), the
        /// alternate button opens the marketplace for that controller. Select opens the sign-in UI,
        /// and Back returns to the main menu. Each path leaves for the main menu.
        /// </summary>
        public void UpdateExplainLoginRequirements(GameTime gameTime)
        {
            base.Update(gameTime);

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true) return;
                        
            // trial mode, determine if we can show the marketplace (via an alt controller)
            int alt = GetAllowedToPurchasePlayer();
            // alt is 0 when no controller qualifies, which disables this path. The draw routine
            // shows its hint only in the same case.
            if (Program.myGame.InputManager.MenuAlternateJustPressed == true && alt != 0)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                CurrentMenu = Menus.MainMenu;

                PlayerIndex altpi = ConvertToPlayerIndex(alt);
                Guide.ShowMarketplace(altpi);
            }
            else if (Program.myGame.InputManager.MenuSelectJustPressed == true) // brings up the 'select a user to play the game' that is std. for xbox 1.0
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);

                CurrentMenu = Menus.MainMenu;
                // Opens Guide.ShowSignIn with one pane and online profiles only, since buying
                // needs a Live sign-in.
                Guide.ShowSignIn(1, true);
            }
            else if (Program.myGame.InputManager.MenuBackJustPressed == true)
            {
                Sounds.Sound.Play(Sounds.Sound.Sounds.MenuSelect);
                CurrentMenu = Menus.MainMenu;
            }
        }

        /// <summary>
        /// Maps the 1-based number from GetAllowedToPurchasePlayer to a PlayerIndex. Any value
        /// other than 1 to 4, including 0, becomes PlayerIndex.One.
        /// </summary>
        private PlayerIndex ConvertToPlayerIndex(int id)
        {
            PlayerIndex rt = PlayerIndex.One;
            switch (id)
            {
                case 1:
                    rt = PlayerIndex.One;
                    break;
                case 2:
                    rt = PlayerIndex.Two;
                    break;
                case 3:
                    rt = PlayerIndex.Three;
                    break;
                case 4:
                    rt = PlayerIndex.Four;
                    break;
                default:
                    rt = PlayerIndex.One;
                    break;
            }
            return rt;
        }

        /// <summary>
        /// Returns the number, 1 to 4, of the lowest controller whose player may buy, or 0 if none
        /// may. Example: if only controller 3 is signed in to Live with purchase rights, the loop
        /// fails One and Two and returns 3.
        /// </summary>
        private int GetAllowedToPurchasePlayer()
        {
            int alt = 0;
            for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
            {
                if (AllowedToPurchase(pi) == true)
                {
                    switch (pi)
                    {
                        case PlayerIndex.One:
                            alt = 1;
                            break;
                        case PlayerIndex.Two:
                            alt = 2;
                            break;
                        case PlayerIndex.Three:
                            alt = 3;
                            break;
                        case PlayerIndex.Four:
                            alt = 4;
                            break;
                        default:
                            break;
                    }
                    // Leaves the for loop at the first match; the break inside the switch only
                    // leaves the switch.
                    break;
                }
            }
            return alt;
        }

        /// <summary>
        /// True only when a profile is signed in on that controller, is signed in to Live and has
        /// the privilege to buy content. SignedInGamers gives null for a controller with no
        /// profile, which the next line handles.
        /// </summary>
        private bool AllowedToPurchase(PlayerIndex pidx)
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[pidx];
            if (gamer == null) return false;
            if (!gamer.IsSignedInToLive) return false;
            return gamer.Privileges.AllowPurchaseContent;
        }

       /// <summary>
       /// Draws the current screen unless exit ads are showing, the menu is hidden, a demo or the
       /// intro is running, or MenuSelected is set. Unlike Update it does not test Guide.IsVisible,
       /// so the menu stays on screen under the overlay.
       /// </summary>
       public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (Program.myGame.ShowingExitAds == true) return;

            if (ShowMenu == false || RunningDemo == true || MenuSelected == true || Program.myGame.bShowIntro == true) return;

            switch (CurrentMenu)
            {
                case Menus.MainMenu:
                    {
                        DrawMainMenu(); 
                        break; 
                    }
                case Menus.InGameMenu:
                    {
                        DrawInGameMenu(); 
                        break;
                    }
                
                case Menus.Difficulty:
                    {
                        DrawDifficultyMenu();
                        break;
                    }
                
                case Menus.NetworkSelection:
                    {
                        DrawNetworkSelection(); 
                        break;
                    }
                case Menus.Comingsoon:
                    {
                        DrawComingSoonSelection();
                        break;
                    }
                case Menus.About:
                    {
                        DrawAboutSelection();
                        break;
                    }
                case Menus.TrialMode:
                    {
                        DrawTrialMode();
                        break;
                    }
                case Menus.ExplainLoginRequirements:
                    {
                        DrawExplainLoginRequirements();
                        break;
                    }
          
                case Menus.Story:
                    {
                        DrawStorySelection();
                        break;
                    }
                case Menus.Gameplay:
                    {
                        DrawGameplaySelection();
                        break;
                    }
                case Menus.Powerups:
                    {
                        DrawAboutPowerUpsSelection();
                        break;
                    }

                case Menus.Credits:
                    {
                        DrawCreditsPg1Selection();
                        break;
                    }
                case Menus.Training:
                    {
                        DrawTrainingSelection();
                        break;
                    }
                case Menus.TrainingMission:
                    {
                        DrawTrainingMissionSelection();
                        break;
                    }
                case Menus.HighScores:
                    {
                        DrawHighScoresSelection();
                        break;
                    }
                case Menus.Options:
                    {
                        DrawOptionsSelection();
                        break;
                    }
                case Menus.Controls:
                    {
                        DrawOptionsBasicControllerSelection();
                        break;
                    }
                case Menus.Settings:
                    {
                        DrawGameSettings();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Main menu: a 6 × 4 panel billboard placed with the player camera's matrix, then seven
        /// text rows 35 layout units apart from y 180. The selected row is drawn in the selection
        /// color, 1.5 times larger and 4 units higher.
        /// </summary>
        private void DrawMainMenu()
        {
            // Text scale from screen width. Below aspect 1.4 the width is divided by 1024,
            // otherwise by 1300. Example: 800 × 600 gives 0.78, and 1280 × 720 gives about 0.98.
            // The starting value 1000 is always overwritten.
            float fx=1000;
            if (BaseGame.aspectRatio < 1.4f)
            { fx = (float)BaseGame.Width / 1024.0f;  }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  fx = (float)BaseGame.Width / 1300.0f; }
            else 
            { fx = (float)BaseGame.Width / 1300.0f;  	}

            // The billboard follows the camera matrix, so the panel stays in front of the view as
            // the camera rotates.
            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                tMainMenu.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                6.0f,
                4.0f,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            // Text positions are layout units converted by XToRes800 and YToRes600. Only the scale
            // varies with aspect ratio.
            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.Training) ? 176 : 180),
                "Training",
                (MainMenuSelectionItem == MainMenuItems.Training) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.Training) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.Campaign) ? 211 : 215),
                 "Campaign",
                (MainMenuSelectionItem == MainMenuItems.Campaign) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.Campaign) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.HighScores) ? 246 : 250),
                "High Scores",
                (MainMenuSelectionItem == MainMenuItems.HighScores) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.HighScores) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.Options) ? 281 : 285),
                "Options",
                (MainMenuSelectionItem == MainMenuItems.Options) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.Options) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.About) ? 316 : 320),
                "About",
                (MainMenuSelectionItem == MainMenuItems.About) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.About) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.Credits) ? 351 : 355),
                "Credits",
                (MainMenuSelectionItem == MainMenuItems.Credits) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.Credits) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(300),
                BaseGame.YToRes600((MainMenuSelectionItem == MainMenuItems.ExitGame) ? 386 : 390),
                "Exit Game",
                (MainMenuSelectionItem == MainMenuItems.ExitGame) ? MenuSelectionColor : MenuItemColor,
                fx * ((MainMenuSelectionItem == MainMenuItems.ExitGame) ? 1.5f : 1.0f));
        }

        /// <summary>
        /// Pause menu: the same panel as the main menu, with four rows 30 units apart from y 220 at
        /// x 280.
        /// </summary>
        private void DrawInGameMenu()
        {
            float fx=1000;
            if (BaseGame.aspectRatio < 1.4f) 
            { fx = (float)BaseGame.Width / 1024.0f;  }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  fx = (float)BaseGame.Width / 1300.0f; }
            else 
            { fx = (float)BaseGame.Width / 1300.0f;  	}

            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                tMainMenu.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                6.0f,
                4.0f,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((MenuSelectionItem == InGameItems.ReturnToGame) ? 216 : 220),
                "Return to Game",
               (MenuSelectionItem == InGameItems.ReturnToGame) ? MenuSelectionColor : MenuItemColor,
               fx * ((MenuSelectionItem == InGameItems.ReturnToGame) ? 1.5f : 1.0f));
            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((MenuSelectionItem == InGameItems.Options) ? 246 : 250),
                "Options",
               (MenuSelectionItem == InGameItems.Options) ? MenuSelectionColor : MenuItemColor,
               fx * ((MenuSelectionItem == InGameItems.Options) ? 1.5f : 1.0f));
            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((MenuSelectionItem == InGameItems.About) ? 276 : 280),
                "About",
                (MenuSelectionItem == InGameItems.About) ? MenuSelectionColor : MenuItemColor,
                fx * ((MenuSelectionItem == InGameItems.About) ? 1.5f : 1.0f));
            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((MenuSelectionItem == InGameItems.EndGameBackToMainMenu) ? 306 : 310),
                "Exit to Main Menu",
                (MenuSelectionItem == InGameItems.EndGameBackToMainMenu) ? MenuSelectionColor : MenuItemColor,
                fx * ((MenuSelectionItem == InGameItems.EndGameBackToMainMenu) ? 1.5f : 1.0f));
        }

        /// <summary>
        /// Campaign difficulty screen: a panel with a select hint, a heading at y 200 and three
        /// rows 40 units apart. The panel texture is created on each call.
        /// </summary>
        private void DrawDifficultyMenu()
        {
            Graphics.Texture t;
            float fx=1000;
            if (BaseGame.aspectRatio < 1.4f) 
            { fx = (float)BaseGame.Width / 1024.0f;  }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  fx = (float)BaseGame.Width / 1300.0f; }
            else 
            { fx = (float)BaseGame.Width / 1300.0f;  	}

            t = new Graphics.Texture("Menus\\blank_info_panel_with_select");

            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                6.0f,
                4.0f,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600(200),
                "Select your Difficulty Level",
               MenuItemColor,
               fx * 1.0f);

            // The selected row rises 4 units and grows 1.5 times, like the main menu rows.
            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((DifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy) ? 246 : 250),
                "Easy",
               (DifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy) ? MenuSelectionColor : MenuItemColor,
               fx * ((DifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((DifficultyItem == BlockBUSTERGame.DifficultyLevels.Normal) ? 286 : 290),
                "Normal",
                (DifficultyItem == BlockBUSTERGame.DifficultyLevels.Normal) ? MenuSelectionColor : MenuItemColor,
                fx * ((DifficultyItem == BlockBUSTERGame.DifficultyLevels.Normal) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((DifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard) ? 326 : 330),
                "Hard",
                (DifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard) ? MenuSelectionColor : MenuItemColor,
                fx * ((DifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard) ? 1.5f : 1.0f));
        }

        /// <summary>
        /// Network list: text only, with no panel. Each row's y is the same whether selected or
        /// not, and the scale stays fx, so only the color marks the cursor.
        /// </summary>
        private void DrawNetworkSelection()
        {
            float fx=1000;
            if (BaseGame.aspectRatio < 1.4f) 
            { fx = (float)BaseGame.Width / 1024.0f;  }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  fx = (float)BaseGame.Width / 1300.0f; }
            else 
            { fx = (float)BaseGame.Width / 1300.0f;  	}

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600((NetworkSelectionItem == NetworkSelectionItems.CreateXboxLiveSession) ? 260 : 260),
                "Create Xbox LIVE Session",
                (NetworkSelectionItem == NetworkSelectionItems.CreateXboxLiveSession) ? MenuSelectionColor : MenuItemColor,
                fx);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600((NetworkSelectionItem == NetworkSelectionItems.JoinXboxLiveSession) ? 290 : 290),
                "Join Xbox LIVE Session",
                (NetworkSelectionItem == NetworkSelectionItems.JoinXboxLiveSession) ? MenuSelectionColor : MenuItemColor,
                fx);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600((NetworkSelectionItem == NetworkSelectionItems.CreateSystemLinkLANSession) ? 320 : 320),
                "Create System Link (LAN) Session",
                (NetworkSelectionItem == NetworkSelectionItems.CreateSystemLinkLANSession) ? MenuSelectionColor : MenuItemColor,
                fx);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600((NetworkSelectionItem == NetworkSelectionItems.JoinSystemLinkLANSession) ? 350 : 350),
                "Join System Link (LAN) Session",
                (NetworkSelectionItem == NetworkSelectionItems.JoinSystemLinkLANSession) ? MenuSelectionColor : MenuItemColor,
                fx);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600((NetworkSelectionItem == NetworkSelectionItems.ExitMenuBackToMainMenu) ? 380 : 380),
                "Exit to Main Menu",
                (NetworkSelectionItem == NetworkSelectionItems.ExitMenuBackToMainMenu) ? MenuSelectionColor : MenuItemColor,
                fx);
        }

        /// <summary>
        /// Coming soon: a label and one Exit row, which is always highlighted because
        /// ComingsoonItems has a single value.
        /// </summary>
        private void DrawComingSoonSelection()
        {
            float fx=1000;
            if (BaseGame.aspectRatio < 1.4f) 
            { fx = (float)BaseGame.Width / 1024.0f;  }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  fx = (float)BaseGame.Width / 1300.0f; }
            else 
            { fx = (float)BaseGame.Width / 1300.0f;  	}

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600(260),
                "Coming Soon",
                MenuItemColor,
                fx);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(160),
                BaseGame.YToRes600((ComingsoonMenuItem == ComingsoonItems.ExitMenuBackToMainMenu) ? 380 : 380),
                "Exit to Main Menu",
                (ComingsoonMenuItem == ComingsoonItems.ExitMenuBackToMainMenu) ? MenuSelectionColor : MenuItemColor,
                fx);
        }

        /// <summary>
        /// About hub: a panel, the section picture and the three section names on one row at y 430.
        /// The selected name is drawn at its x and y at 1.5 times size. The others are shifted 10
        /// units right and 4 down at normal size.
        /// </summary>
        private void DrawAboutSelection()
        {
            Graphics.Texture t;
            int y = 0;
            int y2 = 0;
            int x1 = 0;
            int x2 = 0;
            int x3 = 0;
            int shadow = 0;
            float fx;
            // 4:3 divides the width by 1300, the rest by 1700. Example: 1280 × 720 gives about
            // 0.75, and 1.13 for the selected name. 4:3 also spreads the names from 240 to 480
            // instead of 280 to 440.
            if (BaseGame.aspectRatio < 1.4f) 
            { 
                fx = (float)BaseGame.Width / 1300.0f; 
                y = 430;
                x1 = 240;
                x2 = 340;
                x3 = 480;
                y2 = 4;
                shadow = 10;
            }
            else if (BaseGame.aspectRatio < 1.7f)
            {
                fx = (float)BaseGame.Width / 1700.0f; 
                y = 430;
                x1 = 280;
                x2 = 340;
                x3 = 440;
                y2 = 4;
                shadow = 10;
            }
            else 
            { 
                fx = (float)BaseGame.Width / 1700.0f;
                y = 430;
                x1 = 280;
                x2 = 340;
                x3 = 440;
                y2 = 4;
                shadow = 10;
            }

            t = new Graphics.Texture("Menus\\blank_info_panel_with_select");

            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            // The picture is drawn over the panel at the smaller insert size, so the panel shows
            // around its edges.
            t = new Graphics.Texture("Menus\\about_pg1");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800((aboutmenuitem == AboutItems.Story) ? x1 : x1 + shadow),
                BaseGame.YToRes600((aboutmenuitem == AboutItems.Story) ? y : y+ y2),
                "Story",
                (aboutmenuitem == AboutItems.Story) ? MenuSelectionColor : MenuItemColor,
                fx * ((aboutmenuitem == AboutItems.Story) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800((aboutmenuitem == AboutItems.Gameplay) ? x2 : x2 + shadow),
                BaseGame.YToRes600((aboutmenuitem == AboutItems.Gameplay) ? y : y + y2),
                "Gameplay",
                (aboutmenuitem == AboutItems.Gameplay) ? MenuSelectionColor : MenuItemColor,
                fx * ((aboutmenuitem == AboutItems.Gameplay) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800((aboutmenuitem == AboutItems.Powerups) ? x3 : x3 + shadow),
                BaseGame.YToRes600((aboutmenuitem == AboutItems.Powerups) ? y : y + y2),
                "Power-ups",
                (aboutmenuitem == AboutItems.Powerups) ? MenuSelectionColor : MenuItemColor,
                fx * ((aboutmenuitem == AboutItems.Powerups) ? 1.5f : 1.0f));
        }

        /// <summary>
        /// Trial notice: a panel with a next hint and the trialmode picture; all the wording is in
        /// the image.
        /// </summary>
        private void DrawTrialMode()
        {
            Graphics.Texture trialmode = new Graphics.Texture("Menus\\blank_info_panel_with_next");
            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                trialmode.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            trialmode = new Graphics.Texture("Menus\\trialmode");

            Graphics.Billboard.Render(
                trialmode.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);
        }

        /// <summary>
        /// Login explanation: a panel and picture, plus three yellow lines naming the other
        /// controller when GetAllowedToPurchasePlayer finds one.
        /// </summary>
        private void DrawExplainLoginRequirements()
        {
            Graphics.Texture trialmode = new Graphics.Texture("Menus\\blank_info_panel_with_login_alt");
            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                trialmode.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            trialmode = new Graphics.Texture("Menus\\explainloginrequirements");

            Graphics.Billboard.Render(
                trialmode.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            // Recomputed every frame, as the handler does, so the hint appears or vanishes as
            // profiles sign in or out.
            int altplayer = GetAllowedToPurchasePlayer();
            if (altplayer != 0)
            {
                int posx = 0;
                int posy = 0;
                float fx;
                if ((float)BaseGame.aspectRatio < 1.4f) 
                { 
                    fx = (float)BaseGame.Width / 1500.0f;  
                    posx = 200;
                    posy = 380;
                }
                else if ((float)BaseGame.aspectRatio < 1.7f)
                {
                    fx = (float)BaseGame.Width / 1900.0f;
                    posx = 240;
                    posy = 380;
                }
                else 
                { 
                    fx = (float)BaseGame.Width / 1900.0f;
                    posx = 240;
                    posy = 380;
                }
                // Lines are 20 units apart from y 380. The number shown is 1-based, matching how
                // controllers are numbered to the player.
                Graphics.TextureFont.WriteText(
                    BaseGame.XToRes800(posx),
                    BaseGame.YToRes600(posy),
                    "Alternatively, controller (" + altplayer.ToString() + ") is logged in and can be used.",
                    Color.Yellow,
                    fx*1.0f);
                Graphics.TextureFont.WriteText(
                    BaseGame.XToRes800(posx),
                    BaseGame.YToRes600(posy + 20),
                    "Press \"X\" to purchase using controller (" + altplayer.ToString() + "), then return to",
                    Color.Yellow,
                    fx*1.0f);
                Graphics.TextureFont.WriteText(
                    BaseGame.XToRes800(posx),
                    BaseGame.YToRes600(posy + 40),
                    "this controller to continue playing.",
                    Color.Yellow,
                    fx * 1.0f);
            }
        }

        private void DrawAboutSelectionold()
        {
        }

        /// <summary>
        /// Story page: the texture name is built from the page, so page 2 loads Menus\story_pg2.
        /// </summary>
        private void DrawStorySelection()
        {
            Graphics.Texture t;
            
            Matrix player1view = Program.myGame.rotCamera.Player;
            t = new Graphics.Texture("Menus\\blank_info_panel_with_next");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            t = new Graphics.Texture("Menus\\story_pg" + StoryPageShown.ToString());

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);
        }

        /// <summary>
        /// Gameplay page: Menus\Gameplay_pg plus the page number, from 1 to MaxGameplayPg.
        /// </summary>
        private void DrawGameplaySelection()
        {
            Graphics.Texture t;

            Matrix player1view = Program.myGame.rotCamera.Player;
            t = new Graphics.Texture("Menus\\blank_info_panel_with_next");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            t = new Graphics.Texture("Menus\\Gameplay_pg" + GameplayPageShown.ToString()); 

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);
        }
        
        /// <summary>
        /// Credits: a plain panel plus the credits picture.
        /// </summary>
        private void DrawCreditsPg1Selection()
        {
            Graphics.Texture t;

            Matrix player1view = Program.myGame.rotCamera.Player;
            t = new Graphics.Texture("Menus\\blank_info_panel_b");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            t = new Graphics.Texture("Menus\\Credits");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);
        }

        /// <summary>
        /// Training difficulty: the same layout as the campaign list, but reading
        /// TrainingDifficultyItem. Only the heading moves with posx, 250 on 4:3 and 280 otherwise;
        /// the rows stay at 280.
        /// </summary>
        private void DrawTrainingSelection()
        {
            Graphics.Texture t;
            int posx = 0;
            float fx;
            if (BaseGame.aspectRatio < 1.4f)
            {
                fx = (float)BaseGame.Width / 1024.0f;
                posx = 250;
            }
            else if (BaseGame.aspectRatio < 1.7f)
            {
                fx = (float)BaseGame.Width / 1300.0f;
                posx = 280;
            }
            else
            {
                fx = (float)BaseGame.Width / 1300.0f;
                posx = 280;
            }

            t = new Graphics.Texture("Menus\\blank_info_panel_with_select");

            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                6.0f,
                4.0f,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(posx),
                BaseGame.YToRes600(200),
                "Select your Difficulty Level",
               MenuItemColor,
               fx * 1.0f);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy) ? 246 : 250),
                "Easy",
               (TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy) ? MenuSelectionColor : MenuItemColor,
               fx * ((TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Easy) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Normal) ? 286 : 290),
                "Normal",
                (TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Normal) ? MenuSelectionColor : MenuItemColor,
                fx * ((TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Normal) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard) ? 326 : 330),
                "Hard",
                (TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard) ? MenuSelectionColor : MenuItemColor,
                fx * ((TrainingDifficultyItem == BlockBUSTERGame.DifficultyLevels.Hard) ? 1.5f : 1.0f));
        }

        /// <summary>
        /// Training missions: a heading plus three mission names 40 units apart, highlighted like
        /// the difficulty rows.
        /// </summary>
        private void DrawTrainingMissionSelection()
        {
            Graphics.Texture t;
            int posx = 0;
            float fx; 
            if (BaseGame.aspectRatio < 1.4f) 
            { 
                fx = (float)BaseGame.Width / 1024.0f;  
                posx = 250;
            }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  
                fx = (float)BaseGame.Width / 1300.0f; 
                posx = 280;
            }
            else 
            { 
                fx = (float)BaseGame.Width / 1300.0f;  	
                posx = 280;
            }

            t = new Graphics.Texture("Menus\\blank_info_panel_with_select");

            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                6.0f,
                4.0f,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(posx),
                BaseGame.YToRes600(200),
                "Select your Starting Mission",
               MenuItemColor,
               fx * 1.0f);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((TrainingMissionItem == TrainingMissions.One) ? 246 : 250),
                "Boot Camp",
               (TrainingMissionItem == TrainingMissions.One) ? MenuSelectionColor : MenuItemColor,
               fx * ((TrainingMissionItem == TrainingMissions.One) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((TrainingMissionItem == TrainingMissions.Two) ? 286 : 290),
                "Special Forces",
                (TrainingMissionItem == TrainingMissions.Two) ? MenuSelectionColor : MenuItemColor,
                fx * ((TrainingMissionItem == TrainingMissions.Two) ? 1.5f : 1.0f));

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((TrainingMissionItem == TrainingMissions.Three) ? 326 : 330),
                "Tactical Warfare",
                (TrainingMissionItem == TrainingMissions.Three) ? MenuSelectionColor : MenuItemColor,
                fx * ((TrainingMissionItem == TrainingMissions.Three) ? 1.5f : 1.0f));
        }

        /// <summary>
        /// High scores: a title with the difficulty of the current page, then ten rows of name and
        /// score. Scale is width / 1000 on 4:3 and width / 1300 otherwise. The title is drawn 1.1
        /// times larger.
        /// </summary>
        private void DrawHighScoresSelection()
        {
            Graphics.Texture t;
            float fx,fx2,fx3;
            string difficultyname = "Easy";
            fx2 = 1.0f;
            fx3 = 1.0f;
            int posx = 0;
            int posy = 0;
            int posx2 = 0;
            int posy2 = 0;
            int spacery = 0;
            if (BaseGame.aspectRatio < 1.4f)
            {
                fx = (float)BaseGame.Width / 1000.0f;
                fx2 = 1.1f;
                fx3 = 1.0f;
                posx = 280;
                posy = 150;
                posx2 = 240;
                posy2 = 190;
                spacery = 25;
            }
            else
            {
                fx2 = 1.1f;
                fx3 = 1.0f;
                posx = 300;
                posy = 150;
                posx2 = 260;
                posy2 = 190;
                spacery = 25;
                if (BaseGame.aspectRatio < 1.7f)
                {
                    fx = (float)BaseGame.Width / 1300.0f;
                }
                else
                {
                    fx = (float)BaseGame.Width / 1300.0f; 
                }
            }

            // Loads the table on demand: any state other than Loaded is reset to NotLoaded and
            // HighScoresLoad is called. If that does not leave it Loaded, only the title is drawn
            // this frame, and loading is tried again on the next.
            if (Program.myGame.highscoresloaded != BlockBUSTERGame.eXMLFileLoaded.Loaded)
            {
                Program.myGame.highscoresloaded = BlockBUSTERGame.eXMLFileLoaded.NotLoaded;
                Program.myGame.HighScoresLoad();
            }

            Matrix player1view = Program.myGame.rotCamera.Player;
            t = new Graphics.Texture("Menus\\blank_info_panel_with_next");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            // Page 1 is Easy, 2 Normal and 3 Hard; any other value shows Easy.
            switch (ScoresPageShown)
            {
                case 1:
                    difficultyname = "Easy";
                    break;
                case 2:
                    difficultyname = "Normal";
                    break;
                case 3:
                    difficultyname = "Hard";
                    break;
                 default:
                    difficultyname = "Easy";
                    break;
            }

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(posx),
                BaseGame.YToRes600(posy),
                "High Scores - " + difficultyname,
                Color.Red,
                fx * fx2);

            if (Program.myGame.highscoresloaded != BlockBUSTERGame.eXMLFileLoaded.Loaded) 
            { return; }
            // Ten entries per page: page 1 reads indices 0–9, page 2 10–19 and page 3 20–29, so
            // the score list must hold at least 30 entries.
            int beginindex = (ScoresPageShown - 1) * 10;
            int yy = 0;
            for (int i = beginindex; i < beginindex + 10; i++)
            {
                Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(posx2),
                BaseGame.YToRes600(posy2 + spacery * yy),
                Program.myGame.HighScoresManager.scores[i].username,
                Color.Red,
                fx*fx3);

                // The score sits 250 units right of the name. Rows are 25 apart from y 190.
                Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(posx2 + 250),
                BaseGame.YToRes600(posy2 + spacery * yy),
                Program.myGame.HighScoresManager.scores[i].score.ToString(),
                Color.Red,
                fx * fx3);

                yy ++;
            }
        }

        /// <summary>
        /// Options list: a heading at 1.5 times size at y 200, and two rows at 280 and 330 that
        /// grow to 1.25 and rise 4 units when selected.
        /// </summary>
        private void DrawOptionsSelection()
        {
            Graphics.Texture t;
            int posx = 0;
            float fx; 
            if (BaseGame.aspectRatio < 1.4f) 
            { 
                fx = (float)BaseGame.Width / 1024.0f;  
                posx = 300;
            }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  
                fx = (float)BaseGame.Width / 1300.0f; 
                posx = 300;
            }
            else 
            { 
                fx = (float)BaseGame.Width / 1300.0f;  	
                posx = 300;
            }

            t = new Graphics.Texture("Menus\\blank_info_panel_with_select");

            Matrix player1view = Program.myGame.rotCamera.Player;
            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                6.0f,
                4.0f,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(posx),
                BaseGame.YToRes600(200),
                "Options Menu",
               MenuItemColor,
               fx * 1.5f);

            Graphics.TextureFont.WriteText(
                BaseGame.XToRes800(280),
                BaseGame.YToRes600((optionsitem == OptionsSelections.Controls) ? 276 : 280),
                "View Controller",
               (optionsitem == OptionsSelections.Controls) ? MenuSelectionColor : MenuItemColor,
               fx * ((optionsitem == OptionsSelections.Controls) ? 1.25f : 1.0f));

            Graphics.TextureFont.WriteText(
               BaseGame.XToRes800(280),
                BaseGame.YToRes600((optionsitem == OptionsSelections.Settings) ? 326 : 330),
                "Change Settings",
               (optionsitem == OptionsSelections.Settings) ? MenuSelectionColor : MenuItemColor,
               fx * ((optionsitem == OptionsSelections.Settings) ? 1.25f : 1.0f));
        }

        /// <summary>
        /// Controller help: a plain panel plus the Controls picture.
        /// </summary>
        private void DrawOptionsBasicControllerSelection()
        {
            Graphics.Texture t;

            Matrix player1view = Program.myGame.rotCamera.Player;
            t = new Graphics.Texture("Menus\\blank_info_panel_b");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            t = new Graphics.Texture("Menus\\Controls");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);
        }

        /// <summary>
        /// Settings screen: two volume bars and four toggles, each with a left and a right arrow.
        /// The selected row is red and larger; the others are RoyalBlue. Values come from
        /// newgamesettings, so the player sees the unsaved edits.
        /// </summary>
        private void DrawGameSettings()
        {
            Graphics.Texture tInfopanel, tleftarrow, trightarrow;
            float fx;
            int x2 = 0;
            int posx = 0;
            int posx2 = 0;
            int posx3 = 0;
            int posx5 = 0;
            tleftarrow = new Graphics.Texture("Menus\\leftarrow2y");
            trightarrow = new Graphics.Texture("Menus\\rightarrow2y");
            
            // Layout by display: 4:3 first, then any width up to 640, then the rest. posx and
            // posx2 are the x of the bar frame and its fill; posx3 and posx5 are their widths, 154
            // and 140 on 4:3 and 124 and 110 otherwise.
            if (BaseGame.aspectRatio < 1.4f) 
            { 
                fx = (float)BaseGame.Width / 1200.0f;
                posx = 410;
                posx2 = 416;
                posx3 = 154;
                posx5 = 140;
            }
            else if (BaseGame.Width <= 640) 
            { 
                fx = (float)BaseGame.Width / 1200.0f;
                posx = 410;
                posx2 = 416;
                posx3 = 124;
                posx5 = 110;
            }
            else if (BaseGame.aspectRatio < 1.7f) 
            {  fx = (float)BaseGame.Width / 1700.0f;
                posx = 410;
                posx2 = 416;
                posx3 = 124;
                posx5 = 110;
            }
            else 
            { 
                fx = (float)BaseGame.Width / 1700.0f;
                posx = 410;
                posx2 = 416;
                posx3 = 124;
                posx5 = 110;
            }

            Matrix player1view = Program.myGame.rotCamera.Player;

            tInfopanel = new Graphics.Texture("Menus\\blank_info_panel_with_save");

            Graphics.Billboard.Render(
                tInfopanel.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            if (OptionsSettingsMenuItem == 1)
            {
                Graphics.TextureFont.WriteText(
                    (BaseGame.aspectRatio < 1.4f) ? BaseGame.XToRes800(185) : BaseGame.XToRes800(250),
                    (BaseGame.aspectRatio < 1.4f) ? BaseGame.YToRes600(posx3) : BaseGame.YToRes600(157),
                    "SoundFX: ",
                    Color.Red,
                    fx * 1.25f);
            }
            else
            {
                Graphics.TextureFont.WriteText(
                    (BaseGame.aspectRatio < 1.4f) ? BaseGame.XToRes800(194) : BaseGame.XToRes800(250),
                    (BaseGame.aspectRatio < 1.4f) ? BaseGame.YToRes600(156) : BaseGame.YToRes600(157),
                    "SoundFX: ",
                    Color.RoyalBlue,
                    fx);
            }

            // The frame box is 31 units high at y 147. The fill sits 6 units in and 5 down, and is
            // 20 high.
            Rectangle rectBMenuArea = new Rectangle(BaseGame.XToRes800(posx), BaseGame.YToRes600(147), BaseGame.XToRes800(posx3), BaseGame.YToRes600(31));
            Rectangle rectsettingsbar = new Rectangle(BaseGame.XToRes800(posx2), BaseGame.YToRes600(152), BaseGame.XToRes800(posx5), BaseGame.YToRes600(20));
            Program.myGame.tSettingsBarFrame.RenderOnScreen(rectBMenuArea);
            // Fill width is the bar width times Volume / maxaffectsvolume: at half the maximum,
            // half the bar fills; at 0, none does.
            Rectangle rectsettings = new Rectangle(rectsettingsbar.X, rectsettingsbar.Y, (int)(((float)rectsettingsbar.Width) * (newgamesettings.Volume / Sounds.Sound.maxaffectsvolume)), rectsettingsbar.Height);
            Program.myGame.tSettingsBar.RenderOnScreen(rectsettings);
            // The arrows are squares as tall as the frame, placed just left and right of it. x2 is
            // 0, so there is no gap.
            Rectangle rectBlank = new Microsoft.Xna.Framework.Rectangle(rectBMenuArea.X - (rectBMenuArea.Height + x2), rectBMenuArea.Y, rectBMenuArea.Height, rectBMenuArea.Height);
            tleftarrow.RenderOnScreen(rectBlank);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectBMenuArea.X + rectBMenuArea.Width + x2, rectBMenuArea.Y, rectBMenuArea.Height, rectBMenuArea.Height);
            trightarrow.RenderOnScreen(rectBlank);

            // The music row is the same label, frame, fill and arrows 60 units lower, with the
            // fill scaled by Music / maxmusicvolume.
            Graphics.TextureFont.WriteText(
                (BaseGame.aspectRatio < 1.4f) ? BaseGame.XToRes800(195) : BaseGame.XToRes800(250),
                BaseGame.YToRes600(217),
                "Music: ",
                (OptionsSettingsMenuItem == 2) ? Color.Red : Color.RoyalBlue,
                (OptionsSettingsMenuItem == 2) ? fx * 1.25f : fx);

            Rectangle rectLMenuArea = new Rectangle(BaseGame.XToRes800(posx), BaseGame.YToRes600(207), BaseGame.XToRes800(posx3), BaseGame.YToRes600(31));
            Rectangle rectsettingsbar2 = new Rectangle(BaseGame.XToRes800(posx2), BaseGame.YToRes600(212), BaseGame.XToRes800(posx5), BaseGame.YToRes600(20));
            Program.myGame.tSettingsBarFrame.RenderOnScreen(rectLMenuArea);
            Rectangle rectsettings2 = new Rectangle(rectsettingsbar2.X, rectsettingsbar2.Y, (int)(((float)rectsettingsbar2.Width) * (newgamesettings.Music / Sounds.Sound.maxmusicvolume)), rectsettingsbar2.Height);
            Program.myGame.tSettingsBar.RenderOnScreen(rectsettings2);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X - (rectLMenuArea.Height + x2), rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            tleftarrow.RenderOnScreen(rectBlank);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X + rectLMenuArea.Width + x2, rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            trightarrow.RenderOnScreen(rectBlank);

            // x places the value text in screen pixels from the frame's left edge. The offsets are
            // not passed through XToRes800, so each display branch sets its own. The selected
            // value starts a little further left because it is drawn 1.25 times larger.
            int x = 0;
            if (BaseGame.aspectRatio < 1.4f) 
            {
                // rectLMenuArea still holds the music row here. Only its X is read, and every row
                // shares that X.
                if (OptionsSettingsMenuItem == 3)
                { x = rectLMenuArea.X + 46; }
                else
                { x = rectLMenuArea.X + 50; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(195),
                    BaseGame.YToRes600(287),
                    "Paddle Vibrate",
                   (OptionsSettingsMenuItem == 3) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 3) ? fx * 1.25f : fx);
            }
            else if (BaseGame.Width <= 640)
            {
                if (OptionsSettingsMenuItem == 3)
                { x = rectLMenuArea.X + 30; }
                else
                { x = rectLMenuArea.X + 34; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800((OptionsSettingsMenuItem == 3) ? 230 : 250),
                    BaseGame.YToRes600(287),
                    "Paddle Vibrate",
                   (OptionsSettingsMenuItem == 3) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 3) ? fx * 1.25f : fx);
            }
            else if (BaseGame.Height == 1080)
            {
                // The 1080-high display has its own, larger offsets, because pixel offsets are not
                // scaled.
                if (OptionsSettingsMenuItem == 3)
                { x = rectLMenuArea.X + 105; }
                else
                { x = rectLMenuArea.X + 115; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(287),
                    "Paddle Vibrate",
                   (OptionsSettingsMenuItem == 3) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 3) ? fx * 1.25f : fx);
            }
            else
            {
                if (OptionsSettingsMenuItem == 3)
                { x = rectLMenuArea.X + 80; }
                else
                { x = rectLMenuArea.X + 82; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(287),
                    "Paddle Vibrate",
                   (OptionsSettingsMenuItem == 3) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 3) ? fx * 1.25f : fx);
            }
            // Shows ON when VibrateOff is false.
            Graphics.TextureFont.WriteText(
                x,
                BaseGame.YToRes600(287),
                (newgamesettings.VibrateOff == false) ? "ON" : "OFF",
                (OptionsSettingsMenuItem == 3) ? Color.Red : Color.RoyalBlue,
                (OptionsSettingsMenuItem == 3) ? fx * 1.25f : fx);

            // Frame area for this row's arrows. Toggle rows draw no bar, only the arrows.
            rectLMenuArea = new Rectangle(BaseGame.XToRes800(posx), BaseGame.YToRes600(280), BaseGame.XToRes800(posx3), BaseGame.YToRes600(31));
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X - (rectLMenuArea.Height + x2), rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            tleftarrow.RenderOnScreen(rectBlank);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X + rectLMenuArea.Width + x2, rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            trightarrow.RenderOnScreen(rectBlank);

            x = 0;
            if (BaseGame.aspectRatio < 1.4f)  
            {
                if (OptionsSettingsMenuItem == 4)
                { x = rectLMenuArea.X + 18; }
                else
                { x = rectLMenuArea.X + 28; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(195),
                    BaseGame.YToRes600(333),
                    "Paddle Pitch",
                   (OptionsSettingsMenuItem == 4) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 4) ? fx * 1.25f : fx);
            }
            else if (BaseGame.Width <= 640)
            {
                if (OptionsSettingsMenuItem == 4)
                { x = rectLMenuArea.X + 10; }
                else
                { x = rectLMenuArea.X + 12; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800((OptionsSettingsMenuItem == 4) ? 230 : 250),
                    BaseGame.YToRes600(333),
                    "Paddle Pitch",
                   (OptionsSettingsMenuItem == 4) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 4) ? fx * 1.25f : fx);
            }
            else if (BaseGame.Height == 1080)
            {
                if (OptionsSettingsMenuItem == 4)
                { x = rectLMenuArea.X + 60; }
                else
                { x = rectLMenuArea.X + 68; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(333),
                    "Paddle Pitch",
                   (OptionsSettingsMenuItem == 4) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 4) ? fx * 1.25f : fx);
            }
            else
            {
                if (OptionsSettingsMenuItem == 4)
                { x = rectLMenuArea.X + 50; }
                else
                { x = rectLMenuArea.X + 52; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(333),
                    "Paddle Pitch",
                   (OptionsSettingsMenuItem == 4) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 4) ? fx * 1.25f : fx);
            }
            // Shows Inverted or Standard from the working copy.
            Graphics.TextureFont.WriteText(
                x,
                BaseGame.YToRes600(333),
                (newgamesettings.InvertedPaddle == true) ? "Inverted" : "Standard",
                (OptionsSettingsMenuItem == 4) ? Color.Red : Color.RoyalBlue,
                (OptionsSettingsMenuItem == 4) ? fx * 1.25f : fx);

            rectLMenuArea = new Rectangle(BaseGame.XToRes800(posx), BaseGame.YToRes600(326), BaseGame.XToRes800(posx3), BaseGame.YToRes600(31));
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X - (rectLMenuArea.Height + x2), rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            tleftarrow.RenderOnScreen(rectBlank);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X + rectLMenuArea.Width + x2, rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            trightarrow.RenderOnScreen(rectBlank);

            x = 0;
            // The camera rows grow to 1.15 times when selected, not 1.25.
            if (BaseGame.aspectRatio < 1.4f) 
            {
                if (OptionsSettingsMenuItem == 5)
                { x = rectLMenuArea.X + 18; }
                else
                { x = rectLMenuArea.X + 28; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(195),
                    BaseGame.YToRes600(379),
                    "Camera Pitch",
                   (OptionsSettingsMenuItem == 5) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 5) ? fx * 1.15f : fx);
            }
            else if (BaseGame.Width <= 640)
            {
                if (OptionsSettingsMenuItem == 5)
                { x = rectLMenuArea.X + 10; }
                else
                { x = rectLMenuArea.X + 12; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800((OptionsSettingsMenuItem == 5) ? 230 : 250),
                    BaseGame.YToRes600(379),
                    "Camera Pitch",
                   (OptionsSettingsMenuItem == 5) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 5) ? fx * 1.15f : fx);
            }
            else if (BaseGame.Height == 1080)
            {
                if (OptionsSettingsMenuItem == 5)
                { x = rectLMenuArea.X + 60; }
                else
                { x = rectLMenuArea.X + 68; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(379),
                    "Camera Pitch",
                   (OptionsSettingsMenuItem == 5) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 5) ? fx * 1.15f : fx);
            }
            else
            {
                if (OptionsSettingsMenuItem == 5)
                { x = rectLMenuArea.X + 50; }
                else
                { x = rectLMenuArea.X + 52; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(379),
                    "Camera Pitch",
                   (OptionsSettingsMenuItem == 5) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 5) ? fx * 1.15f : fx);
            }
            Graphics.TextureFont.WriteText(
                x,
                BaseGame.YToRes600(379),
                (newgamesettings.InvertedCameraPitch == true) ? "Inverted" : "Standard",
                (OptionsSettingsMenuItem == 5) ? Color.Red : Color.RoyalBlue,
                (OptionsSettingsMenuItem == 5) ? fx * 1.15f : fx);

            rectLMenuArea = new Rectangle(BaseGame.XToRes800(posx), BaseGame.YToRes600(372), BaseGame.XToRes800(posx3), BaseGame.YToRes600(31));
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X - (rectLMenuArea.Height + x2), rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            tleftarrow.RenderOnScreen(rectBlank);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X + rectLMenuArea.Width + x2, rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            trightarrow.RenderOnScreen(rectBlank);

            x = 0;
            if (BaseGame.aspectRatio < 1.4f) 
            {
                if (OptionsSettingsMenuItem == 6)
                { x = rectLMenuArea.X + 18; }
                else
                { x = rectLMenuArea.X + 28; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(195),
                    BaseGame.YToRes600(425),
                    "Camera Yaw",
                   (OptionsSettingsMenuItem == 6) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 6) ? fx * 1.15f : fx);
            }
            else if (BaseGame.Width <= 640)
            {
                if (OptionsSettingsMenuItem == 6)
                { x = rectLMenuArea.X + 10; }
                else
                { x = rectLMenuArea.X + 12; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800((OptionsSettingsMenuItem == 6) ? 230 : 250),
                    BaseGame.YToRes600(425),
                    "Camera Yaw",
                   (OptionsSettingsMenuItem == 6) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 6) ? fx * 1.15f : fx);
            }
            else if (BaseGame.Height == 1080)
            {
                if (OptionsSettingsMenuItem == 6)
                { x = rectLMenuArea.X + 60; }
                else
                { x = rectLMenuArea.X + 68; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(425),
                    "Camera Yaw",
                   (OptionsSettingsMenuItem == 6) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 6) ? fx * 1.15f : fx);
            }
            else
            {
                if (OptionsSettingsMenuItem == 6)
                { x = rectLMenuArea.X + 50; }
                else
                { x = rectLMenuArea.X + 52; }

                Graphics.TextureFont.WriteText(
                   BaseGame.XToRes800(250),
                    BaseGame.YToRes600(425),
                    "Camera Yaw",
                   (OptionsSettingsMenuItem == 6) ? Color.Red : Color.RoyalBlue,
                   (OptionsSettingsMenuItem == 6) ? fx * 1.15f : fx);
            }
            Graphics.TextureFont.WriteText(
                x,
                BaseGame.YToRes600(425),
                (newgamesettings.InvertedCameraYaw == true) ? "Inverted" : "Standard",
                (OptionsSettingsMenuItem == 6) ? Color.Red : Color.RoyalBlue,
                (OptionsSettingsMenuItem == 6) ? fx * 1.15f : fx);

            // The last row's arrows are at y 418, 46 units below the one before, matching the text
            // rows at 287, 333, 379 and 425.
            rectLMenuArea = new Rectangle(BaseGame.XToRes800(posx), BaseGame.YToRes600(418), BaseGame.XToRes800(posx3), BaseGame.YToRes600(31));
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X - (rectLMenuArea.Height + x2), rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            tleftarrow.RenderOnScreen(rectBlank);
            rectBlank = new Microsoft.Xna.Framework.Rectangle(rectLMenuArea.X + rectLMenuArea.Width + x2, rectLMenuArea.Y, rectLMenuArea.Height, rectLMenuArea.Height);
            trightarrow.RenderOnScreen(rectBlank);
        }



        /// <summary>
        /// Power-ups page: page 1 shows Menus\powerups and page 2 shows powerups_pg2. Any other
        /// value, such as the 3 left after leaving, falls back to the first picture.
        /// </summary>
        private void DrawAboutPowerUpsSelection()
        {
            Graphics.Texture t;

            Matrix player1view = Program.myGame.rotCamera.Player;
            t = new Graphics.Texture("Menus\\blank_info_panel_with_next");

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                SubMenuWidtht,
                SubMenuHeight,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);

            switch (PowerUpPageShown)
            {
                case 1:
                    {
                        t = new Graphics.Texture("Menus\\powerups");
                        break;
                    }
                case 2:
                    {
                        t = new Graphics.Texture("Menus\\powerups_pg2");
                        break;
                    }
                default:
                    {
                        t = new Graphics.Texture("Menus\\powerups");
                        break;
                    }
            }

            Graphics.Billboard.Render(
                t.XnaTexture,
                Graphics.Billboard.BlendMode.NormalAlphaBlending,
                player1view,
                MenuInsertWidth,
                MenuInsertHeigh,
                Color.White,
                false,
                Graphics.Billboard.BBType.Normal);
        }
    }
}
