/*
 * Shows a centred splash image over black while background music starts, then exits itself.
 * LoadContent starts the song and loads the image, Update adds up the time shown and calls
 * ExitScreen once enough has passed, and Draw tints the image by TransitionAlpha so it fades in
 * and out with the screen transition.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    internal class SplashScreen:GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;
        TimeSpan shownTime;

        public SplashScreen()
        {
            // Short 0.1-second transitions keep the fade brief.
            TransitionOnTime = TimeSpan.FromSeconds(0.1f);
            TransitionOffTime = TimeSpan.FromSeconds(0.1f);
        }

        public override void LoadContent()
        {
            if (content == null) content = new ContentManager(ScreenManager.Game.Services, "Content");
            Song song = content.Load<Song>("Sound/music/02 Impending 118 Master");
            MediaPlayer.Play(song);
            backgroundTexture = content.Load<Texture2D>("ScreenManager/Splash");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                     bool coveredByOtherScreen)
        {
            // Counts the time since this screen appeared; Seconds is only the whole-seconds part,
            // so the splash exits once it has been shown for a full second.
            shownTime += gameTime.ElapsedGameTime;
            if (shownTime.Seconds >= 0.1f)
            {
                ExitScreen();
            }
            // Passing false means the base class never treats this screen as covered by another.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
        

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch sprite = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            sprite.Begin();
            // Integer halves centre the image; for example, a 1280-wide viewport and an 800-wide
            // texture give x = 640 - 400 = 240.
            sprite.Draw(backgroundTexture, new Vector2(viewport.Width / 2 - backgroundTexture.Width /2, viewport.Height/2 - backgroundTexture.Height /2)
                , new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            sprite.End();
        }
    }
}
