/*
 * Builds a level where the player starts pinned beside an airbus that flies in +X, is thrown off
 * once it passes X = -50, and must cross floor segments while a ship moves back and forth in depth
 * and fast cubes stream leftward from X = 310. LoadContent must run before Update or Draw, because
 * shipObject, airbusObject and the tree arrays are only created there. Each Update advances
 * timers, checks for death (falling below Y = -50, or standing in X 170..185 while the ship's
 * Depth is above -50), and loads level 4 once X passes 440. Draw overlays text while the airbus is
 * left of X = 0 and after X passes 400.
 */
namespace BHG.GameData
{
    using global::System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using BHG.System;
    using GameStateManagement;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Audio;

    class Level03 : GameplayScreen
    {
        private Model greenFloor;
        private Model krychleDrevo;
        private Model ship;
        private GraphicObject shipObject;
        private Model strom;
        private GraphicObject[] stromy;
        /// <summary>
        /// Countdown in seconds until each tree reverses its drift, indexed in step with stromy.
        /// </summary>
        private float[] stromyChange;
        /// <summary>
        /// Full period for each tree, between 5 and 10 seconds, used to reset stromyChange.
        /// </summary>
        private float[] maxStromyChange;
        private Song song;
        private Model airbus1;
        private GraphicObject airbusObject;
        private SoundEffect f16;
        private SoundEffect boat;
        /// <summary>
        /// Keeps the boat sound from playing every frame while the player stays in X 120..200; it
        /// is cleared when the ship turns at Depth -200.
        /// </summary>
        private bool playBoat = false;
        /// <summary>
        /// Set once the player has been given the launch velocity, so it is applied only on the
        /// first frame after the airbus passes X = -50.
        /// </summary>
        private bool skokZLetadla = false;
        /// <summary>
        /// Starts at 1 second, so the first fast cube appears one second after the level begins and
        /// then every 0.1 seconds.
        /// </summary>
        private float cubesMakerTimer = 1.0f;

        public override void LoadContent()
        {
            base.LoadContent();

            MediaPlayer.Stop();

            f16 = content.Load<SoundEffect>("Sound/sounds/F-15Taxi");
            boat = content.Load<SoundEffect>("Sound/sounds/5boat");

            airbus1 = content.Load<Model>("Models/Planes/airbus1");
            greenFloor = content.Load<Model>("Models/Lands/Grass/grass1");
            krychleDrevo = content.Load<Model>("Models/Cubes/krychle-drevo");
            strom = content.Load<Model>("Models/Backgrounds/Trees/strom1");
            ship = content.Load<Model>("Models/Ships/ship1");

            player.Position = new Vector2(200, 60);

            BaseLand(0, 0, 8);
            Cubes(15, 15, 10);
            song = content.Load<Song>("Sound/music/08 Collapsed 118 Master");
            BaseLand(70, 50, 10);
            BaseLand(200, 50, 10);
            BaseLand(340, 50, 10);

            trees();
            CreateShowInfobar();
            // At speed 100 per second from X = -1500, the airbus reaches X = -50 after 14.5
            // seconds and X = 0 after 15, so the intro text outlasts the ride by half a second.
            Airbus(-1500, 0);
            Ships(170, 50);
            airbusObject.SpeedPerSecond = new Vector3(100, 0, 0);
            gravityGunAllowed = true;
            blackHoleGunAllowed = true;
            MediaPlayer.Play(song);
            f16.Play();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
            
            cubesMakerTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Resets to 0.1 rather than adding to the remainder, so at most one cube is spawned
            // per Update call, giving about ten per second.
            if (cubesMakerTimer < 0)
            {
                cubesMakerTimer = 0.1f;
                CreateFastCube(310, 60);
            }
            
            if (player.Position.X > 120 && player.Position.X < 200 && playBoat == false)
            {
                playBoat = true;
                boat.Play();
            }

            // The ship swings between Depth -200 and 100 at 50 per second; the first leg runs at
            // -100 from its starting value.
            if (shipObject.Depth < -200)
            {
                shipObject.SpeedPerSecond = new Vector3(0, 0, 50.0f);
                playBoat = false;     
            }
            if (shipObject.Depth > 100)
            {
                shipObject.SpeedPerSecond = new Vector3(0, 0, -50.0f);
            }

            // The player dies only in this X band while the ship is nearer than Depth -50 on
            // either leg.
            if (player.Position.X >= 170 && player.Position.X <= 185 && shipObject.Depth > -50)
            {
                Death();
            }

            if (player.Position.Y < -50)
            {
                Death();
            }

            // Shrinks by one unit per Update call after the jump: from 400 it takes 340 calls to
            // reach 60.
            if (camera.distance > 60)
            {
                camera.distance -= 1.0f;
            }

            if (player.Position.X > 440f)
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, CurrentGame.createNewLevel(4));
            }

            // Until the airbus passes X = -50 the player is placed 30 units ahead of it and 3
            // below each frame, so physics has no effect on them during the ride.
            if (airbusObject.Position.X > -50.0f)
            {
                if (skokZLetadla == false)
                {
                    player.body.LinearVelocity = new Vector2(30, 30);
                    skokZLetadla = true;
                }
            }
            else
            {
                player.Position = new Vector2(airbusObject.Position.X + 30, airbusObject.Position.Y - 3) ;
                camera.distance = 400;
            }
            
            for(int i = 0; i < stromy.Length; i++)
            {
                stromyChange[i] -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if(stromyChange[i] <= 0.0f)
                {
                    stromyChange[i] = maxStromyChange[i];
                    // Negating every component sends the tree back along its path, so each tree
                    // drifts back and forth over one period in each direction.
                    stromy[i].SpeedPerSecond = new Vector3(stromy[i].SpeedPerSecond.X * -1, stromy[i].SpeedPerSecond.Y * -1, stromy[i].SpeedPerSecond.Z * -1);
                }
            }
            UpdateShowInfobar(player.Position.X, player.Position.Y);
        }

        public void CreateFastCube(float x, float y)
        {
            // Uses the same true flag as the row in Cubes, unlike the floor and wall, and starts
            // moving left at 30 per second.
            CubeObject cube = new CubeObject(new Vector2(x, y), new Vector2(5, 5), true, this.krychleDrevo);
            cube.Scale = 2.5f;
            cube.body.LinearVelocity = new Vector2(-30, 0);
            cube.Life = 1;

            objectsOnMap.Add(cube);
        }

        public void Ships(float x, float y)
        {
            shipObject = new GraphicObject(new Vector2(x, y), this.ship, 0.0f);
            shipObject.Scale = 0.01f;
            shipObject.SpeedPerSecond = new Vector3(0, 0, -100);

            objectsOnMap.Add(shipObject);
        }

        public void Death()
        {
            // Loads a new screen from createNewLevel with 3, the same call as a fresh start of
            // this level's number.
            LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, CurrentGame.createNewLevel(3));
        }

        public void trees()
        {
            Random rnd = new Random();
            stromy = new GraphicObject[20];
            stromyChange = new float[stromy.Length];
            maxStromyChange = new float[stromy.Length];
            for (int i = 0; i < stromy.Length; i++)
            {
                // NextDouble is in [0, 1), so periods fall in [5, 10) seconds.
                maxStromyChange[i] = (float)rnd.NextDouble() * 5 + 5;
                stromyChange[i] = maxStromyChange[i];
                // X falls in 0..999, Y in -100..99 and the third argument in -1049..-50.
                stromy[i] = new GraphicObject(new Vector2(rnd.Next(1000), -100 + rnd.Next(200)), this.strom, -50 - rnd.Next(1000));
                stromy[i].RotationPerSecond = new Vector3((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble());
                // Each speed component is in [0, 50), so trees only drift toward positive axes
                // until their first reversal.
                stromy[i].SpeedPerSecond = new Vector3((float)rnd.NextDouble() * 50, (float)rnd.NextDouble() * 50, (float)rnd.NextDouble() * 50);
                objectsOnMap.Add(stromy[i]);
            }
        }

        public void Cubes(float posX, float posY, int count)
        {
            CubeObject cube;
            for (int i = 0; i < count; i++)
            {
                // Places count cubes 5 units apart along X starting at posX; for (15, 15, 10) that
                // is X 15 to 60 at Y 15.
                cube = new CubeObject(new Vector2(posX + i * 5, posY), new Vector2(5, 5), true, this.krychleDrevo);
                objectsOnMap.Add(cube);
                cube.Scale = 2.5f;
            }

            for (int i = 0; i < 10; i++)
            {
                // Builds a column of 10 cubes directly after the row, regardless of count; for
                // (15, 15, 10) it stands at X 65 from Y 5 to 50.
                cube = new CubeObject(new Vector2(posX + count * 5, posY + i * 5 - 10), new Vector2(5, 5), false, this.krychleDrevo);
                objectsOnMap.Add(cube);                
                cube.Scale = 2.5f;
            }
        }

        public void BaseLand(float positionX, float positionY, int count)
        {
            float len = 10.0f;
            float hei = 1.0f;
            for (int i = 0; i < count; i++)
            {
                // Segments are 10 long and placed 10 apart, so they join end to end; BaseLand(0,
                // 0, 8) covers starts 0 through 70.
                objectsOnMap.Add(new CubeObject(new Vector2(positionX + (i * len), positionY), new Vector2(len, hei), false, greenFloor));
            }
        }

        public void Airbus(float x, float y)
        {
            airbusObject = new GraphicObject(new Vector2(x, y), this.airbus1, 0.0f);
            airbusObject.Scale = 0.1f;
            airbusObject.Depth = 18.0f;
            objectsOnMap.Add(airbusObject);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Shown for the whole airbus ride, since the airbus starts at -1500 and moves in +X.
            if (airbusObject.Position.X < 0.0f)
            {
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "I was flying about 10 hours in nowhere...", new Vector2(40, 40), Color.Red);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "I had dream about man, who told me, that he increased my power...", new Vector2(40, 80), Color.Red);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "He told something about Gravity Gun and left mouse button.", new Vector2(40, 120), Color.Red);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "What is left mouse button?", new Vector2(40, 160), Color.Red);
                ScreenManager.SpriteBatch.End();
            }

            // Appears 40 units before Update loads the next level at X = 440.
            if (player.Position.X > 400.0f)
            {
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "I have to jump down now.", new Vector2(40, 160), Color.Red);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "I can feel it...", new Vector2(40, 200), Color.Red);
                ScreenManager.SpriteBatch.End();
            }
        }
    }
}
