/*
 * Builds a level of pavement segments with hidden steps that appear as the player nears them, and
 * three doors that slide up and down, flipping direction every DOOR_TIME seconds. LoadContent
 * creates the lists before calling HideBaseLand and Door, which add to them. Each Update reveals
 * nearby hidden steps, advances the door timer, and then checks whether a descending door near its
 * starting height is within 2 units of the player in X. Falling below Y = -50 leads to Death, and
 * passing X = 230 loads level 5. A rotating black hole model is placed at X = 230, where the level
 * ends.
 */
namespace BHG.GameData
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using BHG.System;
    using GameStateManagement;
    using Microsoft.Xna.Framework.Media;

    class Level04 : GameplayScreen
    {
        /// <summary>
        /// At 10 units per second, each leg of a door's motion lasts 2 seconds, moving it about 20
        /// units.
        /// </summary>
        protected const float DOOR_TIME = 2.0f;

        private Model pavementFloor;
        private Model door;
        private List<CubeObject> hidenCubeObjects;
        private List<CubeObject> doors;
        /// <summary>
        /// Starting Y of each door, kept at the same index as in doors so checkDeathByDoors can
        /// compare how far each has moved.
        /// </summary>
        private List<float> doorsYPosition;
        private float doorsTimer;
        private Song song;

        public override void LoadContent()
        {
            base.LoadContent();

            MediaPlayer.Stop();

            pavementFloor = content.Load<Model>("Models/Lands/Pavement/chodnik1");
            door = content.Load<Model>("Models/Walls/metal-wall1");
            player.Position = new Vector2(10, 150);
            CreateShowInfobar();
            song = content.Load<Song>("Sound/music/10 Endless 82 Master");
            gravityGunAllowed = true;
            blackHoleGunAllowed = true;
            MediaPlayer.Play(song);

            hidenCubeObjects = new List<CubeObject>();
            doors = new List<CubeObject>();
            doorsYPosition = new List<float>();
            doorsTimer = DOOR_TIME;
            
            BaseLand(0, 0, 5);
            // The hidden steps rise from Y -30 to -22, -14 and 0, leading up toward the visible
            // floor at Y 25 starting at X 130.
            HideBaseLand(60.0f, -30, 2);
            HideBaseLand(85.0f, -22, 1);
            HideBaseLand(100.0f, -14, 1);
            HideBaseLand(115.0f, 0, 1);
            BaseLand(130.0f, 25, 10);

            Door(20.0f, 15.0f);
            Door(30.0f, 15.0f);
            Door(150.0f, 40.0f);

            GraphicObject gra = new GraphicObject(new Vector2(230, 30), BlackHoleModel, 0.0f);
            gra.RotationPerSecond = new Vector3(0.1f, 0.5f, 0.3f);

            objectsOnMap.Add(gra);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
            
            checkHiddenObjects();
            checkDoors(gameTime);
            checkDeathByDoors();
            
            if (player.Position.X > 230.0f)
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, CurrentGame.createNewLevel(5));
            }
            if (player.Position.Y < -50.0f)
            {
                Death();
            }
        }

        public void BaseLand(float positionX, float positionY, int count)
        {
            float len = 10.0f;
            float hei = 1.0f;
            for (int i = 0; i < count; i++)
            {
                objectsOnMap.Add(new CubeObject(new Vector2(positionX + (i * len), positionY), new Vector2(len, hei), false, pavementFloor));
            }
        }

        public void HideBaseLand(float positionX, float positionY, int count)
        {
            float len = 10.0f;
            float hei = 1.0f;
            for (int i = 0; i < count; i++)
            {
                CubeObject hiddenCube = new CubeObject(new Vector2(positionX + (i * len), positionY), new Vector2(len, hei), false, pavementFloor);
                hiddenCube.Hide = true;
                objectsOnMap.Add(hiddenCube);
                // Kept in a separate list so checkHiddenObjects only scans these cubes, not all of
                // objectsOnMap.
                hidenCubeObjects.Add(hiddenCube);
            }
        }

        public void checkHiddenObjects()
        {
            foreach (CubeObject obj in hidenCubeObjects)
            {
                // A cube is revealed when the player is within 15 units of it in X, whatever their
                // Y, and it stays visible afterward.
                if (Math.Abs(player.Position.X - obj.Position.X) < 15.0f)
                {
                    obj.Hide = false;
                }
            }
        }

        public void Door(float positionX, float positionY)
        {
            CubeObject door = new CubeObject(new Vector2(positionX, positionY), new Vector2(1, 30), false, this.door);
            // The offset of -15 is half the door's height of 30.
            door.Dislocation = new Vector3(0, -15, 0);
            objectsOnMap.Add(door);
            doors.Add(door);
            doorsYPosition.Add(door.Position.Y);
            // Every door starts moving up, and all doors share one timer, so they stay in phase.
            door.SpeedPerSecond = new Vector3(0.0f, 10, 0.0f);
        }

        public void checkDoors(GameTime gameTime)
        {
            doorsTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (doorsTimer < 0)
            {
                doorsTimer = DOOR_TIME;

                foreach (CubeObject door in doors)
                {
                    // Reverses each door based on its current direction rather than setting a
                    // fixed one, so the doors keep alternating.
                    if (door.SpeedPerSecond.Y > 0) door.SpeedPerSecond = new Vector3(0.0f, -10, 0.0f);
                    else door.SpeedPerSecond = new Vector3(0.0f, 10, 0.0f);
                }
            }
        }

        public void checkDeathByDoors()
        {
            int index;
            foreach (CubeObject door in doors)
            {
                index = doors.IndexOf(door);
                // A door kills only when it is within 10 units of its starting Y, within 2 units
                // of the player in X, and moving downward. With 20 units of travel, that is
                // roughly the lower half of the door's descent.
                if (Math.Abs(door.Position.Y - doorsYPosition.ElementAt<float>(index)) < 10.0f && Math.Abs(door.Position.X - player.Position.X) < 2.0f)
                    if (door.SpeedPerSecond.Y < 0)
                        Death();
            }
        }

        public void Death()
        {
            // Loads a new screen from createNewLevel with 4, the same number this level's Update
            // does not use for its exit, which goes to 5.
            LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, CurrentGame.createNewLevel(4));
        }
    }
}
