/*
 * Builds and runs the first level. LoadContent loads the models and sounds, adds a bench and the
 * generated ground, houses and brick barrier to objectsOnMap, then starts the music. Each Update
 * keeps the player between X −10 and 90. When the player passes X 80, the black hole spawns once,
 * guarded by the blackHole flag. From then on every update spins and grows the hole, strengthens
 * its gravity controller, moves the camera and frees nearby bodies to fall in. Past a scale
 * threshold the camera dives inward and level 2 loads, while bodies touching the hole are marked
 * REMOVED.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;

namespace BHG.GameData
{
    class Level01 : GameStateManagement.GameplayScreen
    {
        //class constance
        protected const float BH_RADIUS = 2f;
        /// <summary>
        /// Used both as the length of the per-update camera step in X/Y and as its Z step, each
        /// multiplied by the frame time.
        /// </summary>
        protected const float CAMERA_SPEED_LVL01 = 3f;
        /// <summary>
        /// Added to the hole's Scale times elapsed seconds, so each rise of 1.0 in Scale takes
        /// about 3.3 seconds.
        /// </summary>
        protected const float BLACK_HOLE_SCALE_PS = 0.29999998f; //black hole scale per second
        /// <summary>
        /// Per-second Z step once the dive starts; with a 60 Hz frame time of about 0.0167 s this
        /// is about −0.8 per update.
        /// </summary>
        protected const float MOVE_CAMERA_INSIDE = -48f;
        /// <summary>
        /// Scale of the hole above which the camera starts diving in.
        /// </summary>
        protected const float WHEN_MOVE_CAMERA_IN_BLACK_HOLE = 4.7f;
        /// <summary>
        /// Camera lookAt.Z below which level 2 is loaded.
        /// </summary>
        protected const float WHEN_LOAD_NEXT_LEVEL = 3f;

        //black holes power
        protected float BH_STRENGHT_BOOST = 2f;
        
        //black hole position
        protected readonly Vector2 BH_POSITION = new Vector2(65, 25);

        //level objects
        Model redcube;
        Model cube;
        Model lampa;
        Model house;
        Model asfaltPruh;
        Model lavicka;

        // is black hole?
        bool blackHole = false;

        /// <summary>
        /// Pulls bodies toward the hole; it is created at spawn and its Strength is raised every
        /// update after that.
        /// </summary>
        GravityController BH;
        /// <summary>
        /// Starting strength handed to the controller; the running value then lives in BH.Strength,
        /// not here.
        /// </summary>
        int blackHoleStrenght = 10;

        /// <summary>
        /// Null until the player triggers the hole; the blackHole flag guards every use.
        /// </summary>
        BHG.System.BallObject blackHoleObject;

        //MUSIC
        Song song;
        SoundEffect DepartureBlackHole;

        public Level01()
            : base()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Stops whatever was playing before, so this level's song can start at the end of
            // LoadContent.
            MediaPlayer.Stop();
            // A fresh engine world starts with zero gravity, so the level sets it here.
            System.PhysicsEngine.Instance.Gravity = DEFAULT_WORLD_GRAVITY;
            //load models for objects
            redcube = content.Load<Model>("Models/Cubes/krychle-cihla");
            cube = content.Load<Model>("Models/Lands/Grass/grass1");
            asfaltPruh = content.Load<Model>("Models/Lands/Road/asfalt-pruh");
            lampa = content.Load<Model>("Models/Backgrounds/Lamps/lampa1");
            lavicka = content.Load<Model>("Models/Backgrounds/Benches/lavicka1");
            house = content.Load<Model>("Models/Backgrounds/Houses/dum2");

            //load all sound
           
            DepartureBlackHole = content.Load<SoundEffect>("Sound/sounds/Departure Black Hole");
            song = content.Load<Song>("Sound/music/12 Scratch 95 Master");
            // The bench is 10 wide and 3 tall at X 35, just in front of the barrier that begins at
            // X 30, and its model is drawn one unit lower.
            objectsOnMap.Add(new System.CubeObject(new Vector2(35, 15), new Vector2( 10,3), 0, true, lavicka,3) {Dislocation = new Vector3(0, -1, 0)});

            // Ground covers 40 tiles of 10 from X −60, so it reaches X 330, well past both player
            // limits.
            BaseLand(-60, 0);
            GraphicWall(0, 0);
            Barrier(30, 1);

            MediaPlayer.Play(song);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false); // normal update

            // These are soft bounds: while out of range, horizontal velocity is overwritten with 1
            // or −1 each update and vertical velocity is kept, so jumps and falls go on.
            if (player.Position.X < -10f)
            {
                player.body.LinearVelocity = new Vector2(1, player.body.LinearVelocity.Y);
            }

            if (player.Position.X > 90f)
            {
                player.body.LinearVelocity = new Vector2(-1, player.body.LinearVelocity.Y);
            }

            // if player is on position stop machine and play black hide song
            if (player.Position.X > 80f && blackHole == false) {
                // Runs once, because blackHole is set true at the end of this block.
                MediaPlayer.Stop();
                DepartureBlackHole.Play();
                
                // The hole sits at (65, 25), up and behind the trigger point at X 80.
                blackHoleObject = new System.BallObject(BH_POSITION, BH_RADIUS, 0, false, BlackHoleModel, 0.2f, 300);

                // Distance-squared gravity bound to the hole's own body, starting at strength 10.
                BH = System.PhysicsEngine.Instance.AddGravityCenter(blackHoleObject,  GravityType.DistanceSquared, blackHoleStrenght);
                objectsOnMap.Add(blackHoleObject);
                // Any fixture hitting the hole's first fixture is passed to
                // onMyBlackHoleCollision.
                blackHoleObject.body.FixtureList[0].OnCollision += new CollisionEventHandler(onMyBlackHoleCollision);
                blackHole = true;
                cameraMove = true;
                PlaySteps = false;

            }

            //when camera chase player
            if (blackHole == true){

                // Rotation and the strength boost grow per update, not per second; only camera
                // movement and scaling use delta.
                float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
               // black hole rotation
                blackHoleObject.Rotation += 0.1f;
                blackHoleObject.RotationY += 0.01f;
                blackHoleObject.RotationZ += 0.01f;
            
                // black hole move to player
                BH.Strength += BH_STRENGHT_BOOST;
                //conditions for move camera in black hole

                Vector3 move = camera.lookAt - new Vector3(BH_POSITION, 0);
                // The X/Y step follows the direction between the camera's lookAt and the hole, cut
                // to CAMERA_SPEED_LVL01·delta in length, for example 3 × 0.0167 ≈ 0.05 at 60 Hz.
                move.Normalize();
                move *=   CAMERA_SPEED_LVL01* delta;
                camera.moveCamera(move.X,move.Y,CAMERA_SPEED_LVL01* delta);

                // Scale drives both the dive check below and the height band of bodies freed by
                // the loop at the end.
                blackHoleObject.Scale += BLACK_HOLE_SCALE_PS * delta;

                // when camera is close enough to player an black hole, move camera to black hole ( FADE OUT)                
                if (blackHoleObject.Scale > WHEN_MOVE_CAMERA_IN_BLACK_HOLE)
                {
                    // This extra Z step adds to the regular one, and the next-level check is
                    // reached only in this branch.
                    camera.moveCamera(0f, 0f, MOVE_CAMERA_INSIDE*delta);
                    //level goes on goes to the new level  

                    if (camera.lookAt.Z < WHEN_LOAD_NEXT_LEVEL)
                    {                     
                        // Hands level 2, built by createNewLevel, to the loading screen for player
                        // one.
                        LoadingScreen.Load(ScreenManager, true, PlayerIndex.One,
                           BHG.System.CurrentGame.createNewLevel(2));
                     
                    }

                }

                // disabling black holes for bodies
                foreach (Body tb in BHG.System.PhysicsEngine.Instance.gameWorld.BodyList)
                {
                    // Frees bodies right of X 10 whose Y lies above both 0 and 22 − 10·Scale and
                    // below 25. With Scale 1 the band is Y 12 to 25. From Scale 2.2 on, the lower
                    // bound drops to 0, so every body with X > 10 and 0 < Y < 25 turns dynamic and
                    // the hole can pull it.
                    if (tb.Position.Y > 0 && tb.Position.X > 10 && tb.Position.Y < 25 && tb.Position.Y > 22 - blackHoleObject.Scale * 10)
                    {
                        tb.IsStatic = false;
                    }
                }
            }
        }

        /// <summary>
        /// creating barriers
        /// </summary>
        /// <param name="positionX"></param>
        /// <param name="positionY"></param>
        public void Barrier(float positionX, float positionY)
        {
            // First block is 2 rows of 35 cubes 2 wide. Second block is top + 1 = 6 rows of 35 / 2
            // = 17 cubes, starting stepOffset = 36 to the right and stacked height·size = 4 up. For
            // Barrier(30, 1) this gives rows at Y 1 and 3 from X 30 to 98, and a step of rows at Y
            // 5 to 15 from X 66 to 98.
            int top = 5; int length = 35; int height = 2; float size = 2f; float stepOffset = 36;
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < length; i++)
                {
                    objectsOnMap.Add(new BHG.System.CubeObject(new Vector2(positionX + i * size, positionY + j * size), new Vector2(size, size), false, redcube));
                }
            }

            for (int j = 0; j < top + 1; j++)
            {
                for (int i = 0; i < length / 2; i++)
                {
                    objectsOnMap.Add(new BHG.System.CubeObject(new Vector2(positionX + stepOffset + i * size, positionY + j * size + height * size), new Vector2(size, size), false, redcube));
                }
            }
        }

        /// <summary>
        /// creating graphic walls
        /// </summary>
        /// <param name="positionX"></param>
        /// <param name="positionY"></param>
        public void GraphicWall(float positionX, float positionY)
        {
            // Two house backdrops 135 units apart, with identical other arguments.
            objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX, positionY), house, -70, 0.0018f, 0, -1.6f, 0));
            objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + 135, positionY), house, -70, 0.0018f, 0, -1.6f, 0));
        }


        /// creating base land
        public void BaseLand(float positionX, float positionY)
        {
            // Makes 40 collidable grass tiles, 10 wide and 1 tall, laid side by side from
            // positionX.
            int length = 40;
            float size = 10f;
            float rowSize = 1f; // because of the scale of model

            for (int i = 0; i < length; i++)
            {
                objectsOnMap.Add(new System.CubeObject(new Vector2(positionX + i * size, positionY), new Vector2(size, rowSize), false, cube));
            }

            // branchy

            for (int i = 0; i < length; i++)
            {
                // For each tile, graphic grass copies go at third-argument offsets −10, −20, −30
                // and 20 to 60, with the road strip at 10 between them.
                for (int j = 0; j < 3; j++)
                {
                    objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + i * size, positionY), cube, -size - size * j));
                }
                for (int j = 0; j < 5; j++)
                {
                    objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + i * size, positionY), cube, 2 * size + size * j));
                }
                objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + i * size, positionY), asfaltPruh, size));
            }

            //lights 

            for (int i = 0; i < length / 3; i++)
            {
                // length / 3 is 13 by integer division, giving 13 lamp pairs every 30 units at
                // offsets 10/3 ≈ 3.3 and 2·10/3 + 10 ≈ 16.7.
                objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + size * i * 3, positionY), lampa, size / 3, 1f));
                objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + size * i * 3, positionY), lampa, 2 * (size / 3) + size, 1f));
            }

            // benches
            for (int i = 0; i < length / 3; i++)
            {
                // 13 bench graphics on the same 30-unit spacing, at offset −10.
                objectsOnMap.Add(new System.GraphicObject(new Vector2(positionX + size * i * 3, positionY), lavicka, -size, 3f));
            }

        }


        public void Wall(float positionX, float positionY)
        {
            // Builds a column of 15 collidable cubes of size 2 rising from positionY, each with 4
            // graphic copies on each side at offsets ±2 to ±8.
            int height = 15; float size = 2f; float len = 4;
            for (int i = 0; i < height; i++)
            {
                objectsOnMap.Add(new System.CubeObject(new Vector2(positionX, positionY + i * size), new Vector2(size, size), 0, false, redcube));
                for (int j = 0; j < len; j++)
                {
                    objectsOnMap.Add(new BHG.System.GraphicObject(new Vector2(positionX, positionY + i * size), redcube, size + j * size));
                    objectsOnMap.Add(new BHG.System.GraphicObject(new Vector2(positionX, positionY + i * size), redcube, -size - j * size));
                }
            }
        }


        protected bool onMyBlackHoleCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact manifold)
        {
            // fixtureB is taken as the other body, whose UserData is its GameObject. Marking it
            // REMOVED leaves the actual removal to code that checks state, and returning true lets
            // the contact proceed.
            var data = fixtureB.Body.UserData  as BHG.System.GameObject;
            data.state = BHG.System.State.REMOVED;
            return true;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Instructions are shown only until the hole spawns.
            if (blackHole == false) {
                ScreenManager.SpriteBatch.Begin();

                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Use your arrows to move", new Vector2(40, 40),
                       Color.Red);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Push the benche with your body to the wall and jump on it", new Vector2(40, 80),
                   Color.Red);
                ScreenManager.SpriteBatch.End();
            }
            
        }
    }
}
