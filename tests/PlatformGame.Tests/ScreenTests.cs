// The screen system as a player goes through it: main menu, level choice, loading, pause, free
// camera, and the ScreenManager rules they rest on.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BHG.GameData;
using BHG.System;
using GameCamera;
using GameStateManagement;
using Xunit;

namespace PlatformGame.Tests
{
    /// <summary>
    /// Shares the one GameFixture with the other classes of the "game" collection, whose tests
    /// xUnit runs one at a time.
    /// </summary>
    [Collection("game")]
    public class ScreenTests
    {
        readonly GameFixture game;

        public ScreenTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheGameStartsFullScreenWithTheSplashAndItsMusicThenTheMainMenu()
        {
            // The running device's presentation parameters give the back buffer size and
            // full-screen flag the game set at start.
            PresentationParameters window = game.Game.GraphicsDevice.PresentationParameters;
            Assert.Equal(new Point(1280, 800), new Point(window.BackBufferWidth, window.BackBufferHeight));
            Assert.True(window.IsFullScreen);
            // FirstScreens and FirstSong hold what the fixture saw at game start; the screens are
            // in manager order, bottom first, so the splash is on top.
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen), typeof(SplashScreen) },
                         game.FirstScreens.Select(s => s.GetType()));
            Assert.Equal("02 Impending 118 Master", game.FirstSong);

            // The splash goes once it has been shown a second, uncovering the main menu.
            foreach (GameScreen screen in game.Manager.GetScreens())
                game.Manager.RemoveScreen(screen);
            // Clearing the manager and re-adding the first screens in their recorded order
            // rebuilds the start state, splash on top again, for this test alone.
            foreach (GameScreen screen in game.FirstScreens)
                game.Manager.AddScreen(screen, null);
            // Index 2 is the splash and index 1 the main menu; the wait ends once the splash has
            // removed itself and the menu is active.
            game.FramesUntil(() => !game.Manager.GetScreens().Contains(game.FirstScreens[2]) && game.FirstScreens[1].IsActive);
            // The background at index 0 stays active under the menu.
            Assert.Equal(ScreenState.Active, game.FirstScreens[0].ScreenState);
        }

        [Fact]
        public void MainMenuOpensTheLevelChoiceAndExitsTheGame()
        {
            MainMenuScreen menu = game.StartMenu();

            // Enter on the first entry opens LevelChoiceScreen within the same HandleInput call.
            menu.HandleInput(GameFixture.Press(Keys.Enter), game.Time());
            LevelChoiceScreen choice = game.Top<LevelChoiceScreen>();
            Assert.NotNull(choice);

            // Escape on the level choice goes back to the main menu.
            game.Frames(40);
            choice.HandleInput(GameFixture.Press(Keys.Escape), game.Time());
            // Back on the main menu once the choice screen has left and the menu is active again.
            game.FramesUntil(() => game.Top<LevelChoiceScreen>() == null && menu.IsActive);

            // Down wraps from Exit back to Play Game, Up wraps to Exit.
            FieldInfo exiting = typeof(Game).GetField("_shouldExit", BindingFlags.Instance | BindingFlags.NonPublic);
            // Starting on Play Game, Down, Down, Up ends on Exit, which the Enter below chooses.
            menu.HandleInput(GameFixture.Press(Keys.Down), game.Time());
            menu.HandleInput(GameFixture.Press(Keys.Down), game.Time());
            menu.HandleInput(GameFixture.Press(Keys.Up), game.Time());
            // Moving the selection alone does not exit.
            Assert.False((bool)exiting.GetValue(game.Game));
            menu.HandleInput(GameFixture.Press(Keys.Enter), game.Time());
            // Choosing Exit sets the Game's private _shouldExit flag, read here through
            // reflection.
            Assert.True((bool)exiting.GetValue(game.Game));
            // The flag is set back to false so the shared game keeps running for the tests that
            // follow.
            exiting.SetValue(game.Game, false);

            // Escape on the main menu leaves the game too.
            menu.HandleInput(GameFixture.Press(Keys.Escape), game.Time());
            Assert.True((bool)exiting.GetValue(game.Game));
            // Reset again, for the same reason.
            exiting.SetValue(game.Game, false);
        }

        [Fact]
        public void LevelChoiceLoadsTheChosenLevelForTheSelectingPlayer()
        {
            MainMenuScreen menu = game.StartMenu();
            // Player Two's Enter opens the choice, which then belongs to that player.
            menu.HandleInput(GameFixture.Press(PlayerIndex.Two, Keys.Enter), game.Time());
            LevelChoiceScreen choice = game.Top<LevelChoiceScreen>();
            Assert.Equal(PlayerIndex.Two, choice.ControllingPlayer);
            game.Frames(40);

            // The choice takes input from its player only; Up wraps from Level 01 to Credits.
            choice.HandleInput(GameFixture.Press(PlayerIndex.One, Keys.Enter), game.Time());
            // Player One's Enter is ignored, so no loading screen appears.
            Assert.Null(game.Top<LoadingScreen>());
            choice.HandleInput(GameFixture.Press(PlayerIndex.Two, Keys.Up), game.Time());
            choice.HandleInput(GameFixture.Press(PlayerIndex.Two, Keys.Enter), game.Time());
            // Player Two's Up and Enter start loading the credits.
            Assert.NotNull(game.Top<LoadingScreen>());

            game.FramesUntil(() => game.Top<Credits>() != null);
            Credits credits = game.Top<Credits>();
            // The controlling player passes from the choice through the loading to the credits.
            Assert.Equal(PlayerIndex.Two, credits.ControllingPlayer);
            // The loading leaves nothing but the credits behind.
            Assert.Single(game.Manager.GetScreens());
        }

        [Fact]
        public void EscapePausesTheLevelAndThePauseMenuResumesOrQuits()
        {
            Level04 level = game.Start(new Level04());
            GamePlayer player = GameFixture.Field<GamePlayer>(level, "player");

            // Escape in a level pushes PauseMenuScreen at once.
            level.HandleInput(GameFixture.Press(Keys.Escape), game.Time());
            PauseMenuScreen pause = game.Top<PauseMenuScreen>();
            Assert.NotNull(pause);

            // The level stays drawn under the popup but stops.
            Vector2 position = player.Position;
            game.Frames(30);
            // IsActive is false while ScreenState stays Active: the popup does not cover the
            // level, it takes its input and stops its updates, so the player keeps his position.
            Assert.False(level.IsActive);
            Assert.Equal(ScreenState.Active, level.ScreenState);
            Assert.Equal(position, player.Position);

            // Enter on the first pause entry resumes.
            pause.HandleInput(GameFixture.Press(Keys.Enter), game.Time());
            game.FramesUntil(() => game.Top<PauseMenuScreen>() == null);
            // Five frames after the popup has gone, the level runs again and the player has moved.
            game.Frames(5);
            Assert.True(level.IsActive);
            Assert.NotEqual(position, player.Position);

            level.HandleInput(GameFixture.Press(Keys.Escape), game.Time());
            pause = game.Top<PauseMenuScreen>();
            // Down then Enter picks the second entry, which quits to the main menu.
            pause.HandleInput(GameFixture.Press(Keys.Down), game.Time());
            pause.HandleInput(GameFixture.Press(Keys.Enter), game.Time());
            game.FramesUntil(() => game.Top<MainMenuScreen>() != null);
            // The quit leaves only the background and the main menu; the level and the pause menu
            // are gone.
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                         game.Manager.GetScreens().Select(s => s.GetType()));
        }

        [Fact]
        public void MTogglesTheFreeCameraWhoseKeysMoveTheCameraNotThePlayer()
        {
            Level04 level = game.Start(new Level04());
            GamePlayer player = GameFixture.Field<GamePlayer>(level, "player");
            Camera camera = GameFixture.Field<Camera>(level, "camera");
            // Waits until the player stands, so the velocities compared below start from a landed
            // player.
            game.FramesUntil(() => player.CanJump());

            level.HandleInput(GameFixture.Press(Keys.M), game.Time());
            Vector3 lookAt = camera.lookAt;
            float velocity = player.body.LinearVelocity.X;
            // With the free camera on, Left pans the camera's lookAt and leaves the player's
            // velocity untouched.
            level.HandleInput(GameFixture.Press(Keys.Left), game.Time());
            Assert.Equal(velocity, player.body.LinearVelocity.X);
            Assert.NotEqual(lookAt, camera.lookAt);

            float yaw = camera.yaw;
            // NumPad4 turns the yaw; R sets it back to the value it had before.
            level.HandleInput(GameFixture.Press(Keys.NumPad4), game.Time());
            Assert.NotEqual(yaw, camera.yaw);
            level.HandleInput(GameFixture.Press(Keys.R), game.Time());
            Assert.Equal(yaw, camera.yaw);

            // M again: the arrows walk the player and the camera follows him.
            level.HandleInput(GameFixture.Press(Keys.M), game.Time());
            level.HandleInput(GameFixture.Press(Keys.Left), game.Time());
            // Left now lowers the player's X velocity, and within the same input call the camera's
            // lookAt is set to his position at depth 0.
            Assert.True(player.body.LinearVelocity.X < velocity);
            Assert.Equal(new Vector3(player.Position, 0), camera.lookAt);
        }

        /// <summary>
        /// A screen that counts the input it gets.
        /// </summary>
        class CountingScreen : GameScreen
        {
            /// <summary>
            /// Counts HandleInput calls; tests reset it to compare what each screen gets.
            /// </summary>
            public int Inputs;

            public CountingScreen(bool popup)
            {
                IsPopup = popup;
                // Half a second on and off; the test's frame counts are set around it: 15 frames
                // in, a screen is still transitioning, and by 35 or 40 it has finished.
                TransitionOnTime = TimeSpan.FromSeconds(0.5);
                TransitionOffTime = TimeSpan.FromSeconds(0.5);
            }

            public override void HandleInput(InputState input, GameTime gameTime)
            {
                Inputs++;
            }
        }

        [Fact]
        public void OnlyTheTopActiveScreenGetsInputAndCoveredOrExitingScreensGo()
        {
            CountingScreen bottom = game.Start(new CountingScreen(false));
            CountingScreen popup = new CountingScreen(true);
            game.Manager.AddScreen(popup, null);
            // Input from before the popup arrived is dropped from the count.
            bottom.Inputs = 0;
            game.Frames(40);
            // Each of the 40 frames hands input to the popup alone.
            Assert.Equal(40, popup.Inputs);
            Assert.Equal(0, bottom.Inputs);
            // A popup leaves the screen under it Active.
            Assert.Equal(ScreenState.Active, bottom.ScreenState);

            // A screen that is not a popup covers the others: they transition off.
            CountingScreen top = new CountingScreen(false);
            game.Manager.AddScreen(top, null);
            game.Frames(15);
            // 15 frames into the half-second transition the bottom screen is still going off.
            Assert.Equal(ScreenState.TransitionOff, bottom.ScreenState);
            game.Frames(25);
            // By 40 frames it is hidden, and so is the popup, which a screen that is not a popup
            // covers as well.
            Assert.Equal(ScreenState.Hidden, bottom.ScreenState);
            Assert.Equal(ScreenState.Hidden, popup.ScreenState);
            // Once covered, the popup gets no more input: its count stays at 40.
            Assert.Equal(40, popup.Inputs);

            // An exiting screen stays until its transition off ends, then it is removed.
            top.ExitScreen();
            game.Frames(15);
            // 15 frames after ExitScreen the exiting screen is still in the manager, transitioning
            // off.
            Assert.Contains(top, game.Manager.GetScreens());
            game.Frames(20);
            // By 35 frames its transition has ended and it is removed.
            Assert.DoesNotContain(top, game.Manager.GetScreens());
            // With top gone, the popup is the top screen again and receives input.
            Assert.True(popup.Inputs > 40);
        }
    }
}
