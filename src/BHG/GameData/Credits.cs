/*
 * Shows the closing credits screen. LoadContent stops whatever music was playing and starts the
 * credits track, and Update just forwards to the base screen. Draw renders the base screen and
 * then overlays the story ending, the team and the acknowledgements as red text.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using BHG.System;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;

namespace BHG.GameData
{
    class Credits : GameStateManagement.GameplayScreen
    {
        Song song;

        public override void LoadContent()
        {
            base.LoadContent();
            // Stopping first ends the previous screen's song before this track starts.
            MediaPlayer.Stop();//stop previous sound - from Mainmenu
            song = content.Load<Song>("Sound/music/13 Overpass 90 Master");
            MediaPlayer.Play(song);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, whatever the caller reports.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The text is drawn after base.Draw, so it lands on top; every DrawString must stay
            // between this Begin and the End below.
            ScreenManager.SpriteBatch.Begin();
            // Lines sit at X 40 and step 40 pixels down. The skipped steps at Y 200, 400 and 640
            // leave gaps between the story, the credits and the closing lines.
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "And so the Black Hole Gunner was teleported.", new Vector2(40, 40), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "He wasn't teleported back to home, not yet.", new Vector2(40, 80), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "He has to save the whole universe first!", new Vector2(40, 120), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "In next game BLACK HOLE GUNNER 2! (maybe)", new Vector2(40, 160), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Made by : Alex Example", new Vector2(40, 240), Color.Red);
            // Leading spaces indent the continuation lines so they sit under the first entry after
            // the label.
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "           Sam Sample", new Vector2(40, 280), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "           Chris Placeholder", new Vector2(40, 320), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Music by : http://music.example/artists/composer", new Vector2(40, 360), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Czech Technical University (CVUT) 2010 - FEL", new Vector2(40, 440), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Made in XNA 4.0, using Visual Studio, Codeplex, Farseer Physics", new Vector2(40, 480), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "All source codes at : http://source.example/", new Vector2(40, 520), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Special thanks to Ing. Dana Demo and Ing. Robin Tester", new Vector2(40, 560), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "   for interesting school subject *Computer games and Animations*", new Vector2(40, 600), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Made in 2,5 month with no game-creating experience.", new Vector2(40, 680), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Thanx for playing", new Vector2(40, 720), Color.Red);
            ScreenManager.SpriteBatch.End();
        }
    }
}
