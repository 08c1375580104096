/*
 * Drives an orbiting third-person camera around the origin and publishes the result as the game's
 * view matrix. Each Update turns input, a random spin, or a slow menu drift into small yaw and
 * pitch angles, applies them to the shared orientation `_3rdPersonMat`, and pushes the scene back
 * along Z by the zoom distance. The inverse orientation becomes `Player`, whose forward direction
 * feeds the game's camera-orientation values. SaveState or Reinit stores the orientation once, and
 * ResumeCamera puts it back.
 */
using System;
using Microsoft.Xna.Framework;
using BlockBUSTER.Helpers;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class RotationCamera : Microsoft.Xna.Framework.GameComponent
    {
        /// <summary>
        /// Distance used while the menu is shown, whatever the player's zoom is, and also the
        /// starting zoom.
        /// </summary>
        private static float initialcameradistance = -17.0f;
        public float CameraDistance
        {
            get
            {
                if (Program.myGame.MenuManager.ShowMenu)
                {
                    return initialcameradistance;
                }

                return cameradistance;
            }
            set
            {                
                // Only values from -45 (far) to -10 (near) are accepted, despite the field names;
                // anything outside is dropped without clamping, so zooming past a limit leaves the
                // distance unchanged.
                if (value >= maxcameradistance && value <= mincameradistance)
                {
                    cameradistance = value;
                }
            }
        }

        private float cameradistance = initialcameradistance;
        private float maxcameradistance = -45.0f;
        private float mincameradistance = -10.0f;

        /// <summary>
        /// Static, so GetRight and GetForward can read the current orientation without an instance;
        /// Update and ResumeCamera are the places that write it.
        /// </summary>
        public static Matrix _3rdPersonMat = Matrix.Identity;
        private Matrix tempMat = Matrix.Identity;
        public Matrix Player;
        public static Matrix newCameraMat = Matrix.Identity;
        public RotationCamera(BaseGame game)
            : base(game)
        {
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        public void Reinit()
        {
            // The flag keeps the first saved orientation until ResumeCamera clears it, so repeated
            // resets can't overwrite it with identity.
            if (!Program.myGame.MenuManager.RunningDemo && !Program.myGame.GameOver && !Orig3rdPersonMatSet)
            {
                Orig3rdPersonMat = _3rdPersonMat;
                Orig3rdPersonMatSet = true;
            }
            _3rdPersonMat = Matrix.Identity;
            newCameraMat = Matrix.Identity;
            BaseGame.ViewMatrix = Matrix.CreateTranslation(new Vector3(0, 0, CameraDistance));
            Program.myGame.CameraOrientationX = 0;
            Program.myGame.CameraOrientationZ = 0;
        }

        bool Orig3rdPersonMatSet = false;
        Matrix Orig3rdPersonMat = Matrix.Identity;
        public void SaveState()
        {
            if (!Orig3rdPersonMatSet)
            {
                Orig3rdPersonMat = _3rdPersonMat;
                Orig3rdPersonMatSet = true;
            }
        }

        public void ResumeCamera()
        {
            _3rdPersonMat = Orig3rdPersonMat;
            newCameraMat = Orig3rdPersonMat;
            Orig3rdPersonMatSet = false;
            BaseGame.ViewMatrix = _3rdPersonMat * Matrix.CreateTranslation(new Vector3(0, 0, CameraDistance));
            // Player is not recomputed here, so these values come from the last Update rather than
            // from the restored matrix.
            Program.myGame.CameraOrientationX = Vector3.Dot(Player.Forward, new Vector3(0, 0, 1));
            Program.myGame.CameraOrientationZ = Vector3.Dot(Player.Forward, new Vector3(1, 0, 0));
        }

        private bool spinnerpu = false;

        /// <summary>
        /// Each time the flag is set, new spin speeds are drawn: (0.5..1.0 + 0.1) * 80 gives 48 to
        /// 88 on each axis.
        /// </summary>
        public bool SpinnerPU { get { return spinnerpu; } set { spinnerpu = value; spinnerX = ((RandomHelper.GetRandomFloat(0.5f, 1.0f) + 0.1f) * 80f); spinnerY = ((RandomHelper.GetRandomFloat(0.5f, 1.0f) + 0.1f) * 80); } }

        private float spinnerX = 0;
        private float spinnerY = 0;

        public static Quaternion myRotation = Quaternion.Identity;

        public static void Rotate3d(Vector3 axis, float angle)
        {
            // The axis is first turned by the current rotation, so angles are taken about the
            // already-rotated frame; normalizing stops drift from repeated products.
            axis = Vector3.Transform(axis, Matrix.CreateFromQuaternion(myRotation));
            myRotation = Quaternion.Normalize(Quaternion.CreateFromAxisAngle(axis, angle) * myRotation);
        }

        private float rotationX;
        private float rotationY;
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (Program.myGame.ShowingExitAds == true)
            {
                return;
            }

            if (Program.myGame.IsActive == false)
            {
                return;
            }

            if (Program.myGame.bShowIntro) { return; }
            // The camera moves while the menu shows and during play, single-player (status None)
            // or network (InGame, LevelChange); it holds still while a network game is set up.
            if (Program.myGame.MenuManager.ShowMenu == false && 
                Program.myGame.GameNetStatus != BlockBUSTERGame.NetStatus.None && Program.myGame.GameNetStatus != BlockBUSTERGame.NetStatus.InGame && 
                Program.myGame.GameNetStatus != BlockBUSTERGame.NetStatus.LevelChange)
            {
                return;
            }
            if (Program.myGame.MenuManager.ShowMenu == false)
            {
                // Both zoom axes add to the distance, e.g. X=1, Y=0 moves -17 to -16.75; the
                // setter rejects steps beyond the limits.
                CameraDistance = CameraDistance + Program.myGame.InputManager.CameraZoom.X * 0.25f + Program.myGame.InputManager.CameraZoom.Y * 0.25f;
            }

            if ((Program.myGame.MenuManager.ShowMenu == false) || (Program.myGame.MenuManager.RunningDemo == true))
            {
                if (SpinnerPU)
                {
                    // Dividing by frames per second keeps the spin rate per second steady: 80 / 60
                    // * 0.25 * 0.05 ≈ 0.017 rad per frame, about 1 rad per second.
                    rotationX = spinnerX / (FpsCounter.Fps) * 0.25f * (Program.myGame.gamesettings.InvertedCameraYaw ? -1.0f : 1.0f);
                    rotationY = spinnerY / (FpsCounter.Fps) * 0.25f * (Program.myGame.gamesettings.InvertedCameraPitch ? -1.0f : 1.0f);
                }
                else
                {
                    rotationX = Program.myGame.InputManager.CameraMove.X * 0.25f * (Program.myGame.gamesettings.InvertedCameraYaw ? -1.0f : 1.0f);
                    rotationY = Program.myGame.InputManager.CameraMove.Y * 0.25f * (Program.myGame.gamesettings.InvertedCameraPitch ? -1.0f : 1.0f);
                }
                rotationX *= 0.05f;
                rotationY *= 0.05f;
            }
            else
            {
                // With the menu up and no demo running, the camera slowly yaws at about 0.05 rad
                // per second.
                rotationX = 0.05f / FpsCounter.Fps;
                rotationY = 0.0f;
            }


            // Apply the camera rotation
            newCameraMat = _3rdPersonMat;
            if (rotationY != 0)
            {
                // In XNA's row-vector order, pitch multiplied on the right turns about the
                // camera's own horizontal axis.
                newCameraMat = newCameraMat * Matrix.CreateRotationX(rotationY);
            }
            // The cosine between the camera's up and world up measures the tilt. Past about 72° in
            // normal play (0.3), or 18° while spinning (0.95), this frame's pitch is thrown away.
            float dot = Vector3.Dot(newCameraMat.Up, new Vector3(0, 1, 0));

            if (SpinnerPU)
            {
                if ( dot <= 0.95f)
                {
                    newCameraMat = _3rdPersonMat;
                    if (SpinnerPU)
                    {
                        // Reversing the pitch speed makes the spin bounce back from the tilt
                        // limit.
                        spinnerY = spinnerY * -1;
                    }
                }
            }
            else
            {
                if (dot <= 0.3f)
                {
                    newCameraMat = _3rdPersonMat;
                }
            }

            
            if (rotationX != 0)
            {
                // Multiplied on the left, yaw turns the world about its vertical axis, which keeps
                // the horizon level.
                newCameraMat = Matrix.CreateRotationY(rotationX) * newCameraMat;
            }
            // The translation comes after the rotation, so the camera sits this distance from the
            // origin along its own view axis.
            tempMat = newCameraMat * Matrix.CreateTranslation(new Vector3(0,0,this.CameraDistance));               
          
            _3rdPersonMat = newCameraMat;
            BaseGame.ViewMatrix = tempMat;
            // Inverting the view orientation gives the camera's world frame; its forward direction
            // projected on world Z and X becomes the two orientation values.
            Player = Matrix.Invert(newCameraMat);
            Program.myGame.CameraOrientationX = Vector3.Dot(Player.Forward, new Vector3(0,  0, 1));
            Program.myGame.CameraOrientationZ = Vector3.Dot(Player.Forward, new Vector3(1, 0 ,0));
        }

        public Matrix GetMat() { return _3rdPersonMat; }
        /// <summary>
        /// These are rows of the view orientation, not the camera's world axes held in `Player`.
        /// </summary>
        public static Vector3 GetRight() { return _3rdPersonMat.Right; }
        public static Vector3 GetForward() { return _3rdPersonMat.Forward; }
    }
}
