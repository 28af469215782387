/*
 * Base class of every screen. The ScreenManager updates, hands input to and draws each screen;
 * Update runs the screen's transition on, off (removing an exiting screen once it is done) and
 * on being covered by another screen.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// </summary>
    abstract class GameScreen
    {
        bool otherScreenHasFocus;

        /// <summary>
        /// A popup does not cover the screens beneath it, so they keep drawing.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully active, 1 when transitioned fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// Set by ExitScreen: the screen transitions off and then removes itself.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// True while the screen has the focus and is transitioning on or active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player whose input this screen takes, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                // Once the transition finishes the screen is gone.
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1)
                    ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1)
                    ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition one frame towards 0 (direction -1) or 1 (direction 1); returns
        /// false once it has arrived.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = 1;
            if (time != TimeSpan.Zero)
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += delta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called only for the top active screen.
        /// </summary>
        public virtual void HandleInput(InputState input, GameTime gameTime) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Tells the screen to go away, after its transition off if it has one.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }
    }
}
