/*
 * Runs the black hole level. LoadContent loads every model and sound, sets gravity, and places the
 * player and a gravity-pulling black hole at (10, 15). It then builds the floors, gate, walls,
 * background and airbus through helper methods that all add to objectsOnMap. Update drives the
 * level each frame from the player's position: walking left of X 0 takes the weapon and starts a
 * ten-second info panel countdown, passing X 100 and 130 loosens the jump wall and sends a jet
 * past, and reaching the airbus pins the player to it until a depth check loads level 3. Meanwhile
 * the black hole shrinks, throws out cubes every 0.2 s, and flings a lavicka cube when it
 * vanishes. Update reads weaponObject, blackHoleObject and airbusObject, so LoadContent must run
 * first.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using BHG.System;
using GameStateManagement;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;

namespace BHG.GameData
{
    class Level02 : GameStateManagement.GameplayScreen
    {
        /// <summary>
        /// Subtracted from the gravity strength on every Update call while the black hole exists,
        /// so the pull weakens per call rather than per elapsed second.
        /// </summary>
        protected float BH_STRENGHT_BOOST = 0.5F;
        protected readonly Vector2 BH_POSITION = new Vector2(10, 15);
        /// <summary>
        /// Player X past which bodies in a narrow window around X 100 are switched to dynamic,
        /// which frees the JumpWall column.
        /// </summary>
        protected const float MAKE_DYNAMIC_IN_X = 100;
        /// <summary>
        /// Player X that launches the jet flyover.
        /// </summary>
        protected const float MAKE_PLANE_IN_X = 130;
        protected const float BH_RADIUS = 2.0F;
        /// <summary>
        /// Scale removed per second of game time; the black hole is gone once its scale reaches 0.
        /// </summary>
        protected const float BLACK_HOLE_SCALE_PS = 1.05F;
        protected const float WHEN_LOAD_NEXT_LEVEL = 3F;
        /// <summary>
        /// Gravity controller returned for the black hole; Update lowers its Strength and sets it
        /// to 0 when the hole vanishes.
        /// </summary>
        private GravityController BH;
        private int blackHoleStrenght = 10;
        /// <summary>
        /// Accumulates elapsed seconds for the cube spawner; each spawn subtracts 0.2, so leftover
        /// time carries over.
        /// </summary>
        private float seconds = 0;
        private Model weapon;
        private Model bridge;
        private Model metalFloor;
        private Model metalWall;
        private Model cube;
        private Model lavicka;
        private Model ladders;
        private Model woodCube;
        private Model plane1;
        private Model airbus1;
        private Model infoBar;
        private Song song;
        private SoundEffect middleBlackHoleReverse;
        private SoundEffect f16;
        private SoundEffect planeAround;
        private SoundEffect jetStart2;
        private SoundEffect shotgun;
        private Boolean isPlane = false;
        private BallObject blackHoleObject;
        private CubeObject weaponObject;
        private GraphicObject airbusObject;
        private Boolean isAirbusTurning = false;
        /// <summary>
        /// Countdown for the info panel animation. It stays at 10 until the player first walks left
        /// of X 0, and then each one-second window below 10 reveals one panel part.
        /// </summary>
        private float infobarAnimationTime = 10F;
        private bool startInfoBarAnimation = false;
        /// <summary>
        /// Guards the one-time panel creation and weapon removal when the countdown starts.
        /// </summary>
        private bool createdResources = false;
        /// <summary>
        /// Each play flag makes its shotgun sound fire only once, when its animation window opens.
        /// </summary>
        private bool playLeft = false;
        private bool playRight = false;
        private bool playTop = false;
        private bool playBottom = false;

        // manage black hole
        private bool blackHole = true;
        public override void LoadContent()
        {
            base.LoadContent();

            MediaPlayer.Stop();//stop previous sound - from Mainmenu

            // Negative Y points down in this world, which is why the death check in Update fires
            // when the player falls below Y -30.
            PhysicsEngine.Instance.Gravity = new Vector2(0, -20);

            // Resources
            song = content.Load<Song>("Sound/music/03 Departure 91 Master");
            metalFloor = content.Load<Model>("Models/Lands/Metal/metal-floor1");
            metalWall = content.Load<Model>("Models/Walls/metal-wall1");
            bridge = content.Load<Model>("Models/Bridges/most1");
            cube = content.Load<Model>("Models/Cubes/krychle-cihla");
            lavicka = content.Load<Model>("Models/Backgrounds/Benches/lavicka1");
            ladders = content.Load<Model>("Models/Ladders/zebrik1");
            woodCube = content.Load<Model>("Models/Cubes/krychle-drevo");
            weapon = content.Load<Model>("Models/Weapons/weapon1");
            plane1 = content.Load<Model>("Models/Planes/plane1");
            infoBar = content.Load<Model>("Models/Infobars/black-hole-gun-info");
            airbus1 = content.Load<Model>("Models/Planes/airbus1");
            planeAround = content.Load<SoundEffect>("Sound/sounds/F-15Taxi");
            middleBlackHoleReverse = content.Load<SoundEffect>("Sound/sounds/middleBlackHoleReverse");
            f16 = content.Load<SoundEffect>("Sound/sounds/f-16");
            jetStart2 = content.Load<SoundEffect>("Sound/sounds/jetstart2");
            shotgun = content.Load<SoundEffect>("Sound/sounds/shotgun-shot");

            // Player spawn
            player.body.Position = new Vector2(10, 15);

            // Create static things
            blackHoleObject = new BallObject(BH_POSITION, BH_RADIUS, 0.0F, false, BlackHoleModel, 3.0F, 300);
            // Registers the black hole as a gravity center whose pull falls with distance squared,
            // starting at strength 10; the returned controller is kept so Update can weaken it.
            BH = PhysicsEngine.Instance.AddGravityCenter(blackHoleObject, GravityType.DistanceSquared, blackHoleStrenght);
            objectsOnMap.Add(blackHoleObject);
            objectsOnMap.Add(new GraphicObject(new Vector2(140, 70), infoBar, -10.0F));

            // The weapon waits at (-5, 15), left of the spawn point. Update stops it from sliding
            // sideways and sets it to dynamic when the black hole vanishes while the player is
            // right of X 0.
            weaponObject = new CubeObject(new Vector2(-5, 15), new Vector2(2, 2), false, weapon);
            weaponObject.Scale = .01F; weaponObject.RotationZ = 1.6F;
            objectsOnMap.Add(weaponObject);

            //lands
            BaseLand(-20, 0, 20);
            Gate(50, 15);
            // The first BaseLand row spans tile origins from X -20 to 170 at Y 0; these four short
            // rows at Y 15 to 60 alternate between X 180 and 160 to form steps.
            BaseLand(180, 15, 5);
            BaseLand(160, 30, 5);
            BaseLand(180, 45, 5);
            BaseLand(160, 60, 5);
            BaseLand(-20, 65, 20);

            Around(0, 0);

            JumpWall(100, 0);
            // The slabs climb up and to the left from (40, 75) to (0, 115), just under the row
            // that BaseLand(20, 120, 10) starts.
            RotationWall(40, 75);

            BaseLand(20, 120, 10);
            BaseLand(145, 140, 10);

            // Must run here, because Update reads airbusObject once the player is past X 340 and
            // above Y 130.
            Airbus(360, 145);

            middleBlackHoleReverse.Play();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, whatever the caller reports.
            base.Update(gameTime, otherScreenHasFocus, false);

            //Show black-hole info
            if (player.Position.X < 0)
            {
                // Walking left of X 0 (the weapon sits at X -5) starts the countdown; this flag is
                // never cleared.
                startInfoBarAnimation = true;
            }
            
            if (startInfoBarAnimation)
            {
                infobarAnimationTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Runs once: it builds the panel parts, shrinks them to .001 so each can grow in
                // its own window, and marks the weapon removed.
                if (!createdResources)
                {
                    CreateShowInfobar();
                    top.Scale = .001F;
                    bottom.Scale = .001F;
                    left.Scale = .001F;
                    right.Scale = .001F;
                    createdResources = true;
                    weaponObject.state = State.REMOVED;
                }
            }

            // While 10 to 5 seconds remain, blackHoleWeaponTime is reset to 5 on every frame.
            if (infobarAnimationTime < 10 && infobarAnimationTime > 5F)
            {
                blackHoleWeaponTime = 5;
            }

            // Each one-second window grows one part linearly from 0 to .1, and the next window
            // pins it at .1 while it grows the next part. With 9.5 left, left.Scale = (10 - 9.5) /
            // 10 = .05; with 8.5 left, right.Scale = .05. The order is left, right, top, bottom;
            // below 5 no window matches, so all parts stay at .1.
            if (infobarAnimationTime < 10 && infobarAnimationTime > 9F)
            {
                left.Scale = (10 - infobarAnimationTime) / 10;
            }
            if (infobarAnimationTime < 9F && infobarAnimationTime > 8F)
            {
                if (!playLeft) { playLeft = true; shotgun.Play(); }
                left.Scale = .1F;
                right.Scale = (9 - infobarAnimationTime) / 10;

            }
            if (infobarAnimationTime < 8F && infobarAnimationTime > 7F)
            {
                if (!playRight) { playRight = true; shotgun.Play();}
                right.Scale = .1F;
                top.Scale = (8 - infobarAnimationTime) / 10;
            }
            if (infobarAnimationTime < 7F && infobarAnimationTime > 6F)
            {
                if (!playTop) { playTop = true; shotgun.Play();}
                top.Scale = .1F;
                bottom.Scale = (7 - infobarAnimationTime) / 10;
            }
            // The last window also unlocks the gun and starts the level music, once, guarded by
            // playBottom.
            if (infobarAnimationTime < 6F&& infobarAnimationTime > 5F)
            {
                if (!playBottom)
                {
                    playBottom = true;
                    shotgun.Play();
                    blackHoleGunAllowed = true;
                    MediaPlayer.Play(song);
                }
                bottom.Scale = .1F;
            }

            // Zeroes horizontal speed every frame, so the weapon can only move vertically.
            weaponObject.body.LinearVelocity = new Vector2(0, weaponObject.body.LinearVelocity.Y);

            // Airbus ride: the airbus turns about Z until RotationZ reaches 1.6, then stops
            // turning and gets a Z speed of -170. isAirbusTurning makes the taxi sound play once
            // when the turn starts and the jet sound play once when it ends.
            if (player.Position.X > 340 && player.Position.Y > 130)
            {
                if (airbusObject.RotationZ >= 1.6F)
                {
                    if (isAirbusTurning)
                    {
                        jetStart2.Play();
                        airbusObject.SpeedPerSecond = new Vector3(0, 0, -170);
                        airbusObject.RotationPerSecond = new Vector3(0, 0, 0);
                        isAirbusTurning = false;
                    }
                }
                else
                {
                    if (!isAirbusTurning)
                    {
                        isAirbusTurning = true;
                        airbusObject.RotationPerSecond = new Vector3(0, 0, .1F);
                        planeAround.Play();
                    }
                }

                // While riding, the player is held still and copies the airbus turn, offset by
                // 1.6. The depth offset of 18 means the airbus's starting depth of 18 puts the
                // player at depth 0.
                player.body.LinearVelocity = new Vector2(0, 0);
                player.RotationZ = airbusObject.RotationZ - 1.6F;
                player.Depth = airbusObject.Depth - 18;
                
                cameraMove = true;
            }//outline of the game - go to level 03

            //player die - depth
            if (player.Depth < -1700) {
                // The airbus ride above sets the player's depth; once it drops below -1700, level
                // 3 is loaded.
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, CurrentGame.createNewLevel(3));
            }

            //isPlane
            if (!isPlane && player.Position.X > MAKE_PLANE_IN_X)
            {

                // One-shot jet flyover: spawned far below at (170, -70) with a Z speed of -400
                // once the player passes X 130; isPlane stops it from repeating.
                GraphicObject plane = new GraphicObject(new Vector2(170, -70), plane1, 0.0F);
                plane.Depth = 100; plane.Scale = .01F; plane.SpeedPerSecond = new Vector3(0, 0, -400);
                isPlane = true;
                f16.Play();
                objectsOnMap.Add(plane);
            }

            //make dynamic CubeObjects
            if (player.Position.X > MAKE_DYNAMIC_IN_X)
            {
                // While the player is past X 100, every body is rescanned each frame. Any body
                // whose position lies strictly inside X 99–102 and Y 0–20, where JumpWall(100, 0)
                // stacks its cubes, is made dynamic.
                foreach (Body body in PhysicsEngine.Instance.gameWorld.BodyList)
                {
                    if (body.Position.X > MAKE_DYNAMIC_IN_X -1 && body.Position.X < MAKE_DYNAMIC_IN_X + 2
                        && body.Position.Y > 0 && body.Position.Y < 20)
                    {
                        body.IsStatic = false;
                    }
                }
            }

            //Death - fall below the level
            if (player.body.Position.Y < -30) { Death(); }

            // Black hole phase; it runs until the hole's scale reaches 0 and then turns itself
            // off.
            if (blackHole)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                blackHoleObject.Rotation += 0.1F;
                blackHoleObject.RotationY += 0.01F;
                blackHoleObject.RotationZ += 0.01F;

                // Starts at 10 and drops by 0.5 on each call, independent of elapsed time, down
                // to 0.
                BH.Strength = Math.Max(0, BH.Strength - BH_STRENGHT_BOOST);

                // Scales with frame time; an elapsed time of 1/60 s removes 0.0175.
                blackHoleObject.Scale -= BLACK_HOLE_SCALE_PS * elapsed;
                // When the hole vanishes: mark it removed, zero its pull and end this phase. The
                // weapon is set to dynamic only if the player is right of X 0, and a lavicka cube
                // is thrown from (10, 10) with velocity (-40, 60).
                if (blackHoleObject.Scale <= 0)
                {
                    blackHoleObject.state = State.REMOVED;
                    BH.Strength = 0;
                    blackHole = false;
                    if (player.Position.X > 0) { weaponObject.body.IsStatic = false; }
                    CubeObject bench = new CubeObject(new Vector2(10, 10), new Vector2(10, 3), 0, true, lavicka, 3);
                    bench.Dislocation = new Vector3(0, -2, 0);
                    bench.body.LinearVelocity = new Vector2(-40, 60);
                    objectsOnMap.Add(bench);

                }

                // Spawns at most one cube per call, every 0.2 s. Subtracting instead of resetting
                // keeps the remainder, so 0.23 accumulated leaves 0.03 toward the next spawn.
                seconds += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (seconds >= .2F)
                {
                    createCube(10, 15);
                    seconds = seconds - .2F;
                }
            }
        }

        /// <summary>
        /// Stacks ten 2×2 wood cubes upward from (x, y), reaching y + 18; Update later switches the
        /// ones near X 100 to dynamic.
        /// </summary>
        public void JumpWall(float x, float y)
        {
            CubeObject o;
            float length = 2; //length of 1 cube
            for (int i = 0; i < 10; i++)
            {
                o = new CubeObject(new Vector2(x, y + i * length), new Vector2(length, length), false, woodCube);
                objectsOnMap.Add(o);
            }
        }

        /// <summary>
        /// Restarts this level by loading a fresh level 2; Update calls it when the player falls
        /// below Y -30.
        /// </summary>
        public void Death()
        {
            LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, CurrentGame.createNewLevel(2));
        }

        /// <summary>
        /// Lays count decorative floor models in a line. Each step adds (plusX, plusY) and pushes
        /// depth back by plusZ, with a random spin of 0 to 1/3 per axis. Around's call (140, -60,
        /// -15, 14, 7, 4, 50) ends at (826, 283) with depth -211.
        /// </summary>
        public void OneAround(float x, float y, float depth, float plusX, float plusY, float plusZ, int count)
        {
            GraphicObject bg;
            Random r = new Random();
            float deadlinerotate = 3F;
            for (int i = 0; i < count; i++)
            {
                bg = new GraphicObject(new Vector2(x + i * plusX, y + i * plusY), metalFloor, 0);
                bg.Depth = depth - i * plusZ;
                bg.RotationPerSecond = new Vector3((float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate);
                objectsOnMap.Add(bg);
            }
        }

        /// <summary>
        /// Builds the background around (x, y): the OneAround diagonal, then 50 rounds of five
        /// pieces. Two columns recede in depth from 30 to -460 in steps of 10, two rows at depths
        /// -100 and -60 run from x - 120 to x + 370, and one diagonal at depth 10 climbs 10 per
        /// step.
        /// </summary>
        public void Around(int x, int y)
        {
            GraphicObject bg;
            Random r = new Random();
            float deadlinerotate = 3F;

            OneAround(140, -60, -15, 14, 7, 4, 50);

            for (int i = 0; i < 50; i++)
            {
                float plusrz = 10;
                bg = new GraphicObject(new Vector2(x-10, y-15), metalFloor, 0);
                bg.Depth = 30 - i * plusrz;
                bg.RotationPerSecond = new Vector3((float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate);
                objectsOnMap.Add(bg);

                bg = new GraphicObject(new Vector2(x+40, y+20), metalFloor, 0);
                bg.Depth = 30 - i * plusrz;
                bg.RotationPerSecond = new Vector3((float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate);
                objectsOnMap.Add(bg);

                bg = new GraphicObject(new Vector2(x -120 + i * plusrz, y-25), metalFloor, 0);
                bg.Depth = -100;
                bg.RotationPerSecond = new Vector3((float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate);
                objectsOnMap.Add(bg);

                bg = new GraphicObject(new Vector2(x - 120 + i * plusrz, y + 15), metalFloor, 0);
                bg.Depth = -60;
                bg.RotationPerSecond = new Vector3((float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate);
                objectsOnMap.Add(bg);

                bg = new GraphicObject(new Vector2(x + 50 + i * plusrz, y - 40 + i * plusrz), metalFloor, 0);
                bg.Depth = 10;
                bg.RotationPerSecond = new Vector3((float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate, (float)r.NextDouble() / deadlinerotate);
                objectsOnMap.Add(bg);
            }
        }

        /// <summary>
        /// Builds four posts 10 apart. Each post has two ladder columns 3 apart, made of ten 1×3
        /// pieces (y to y + 27), with a 30-tall metal wall between them at x + 1.5.
        /// </summary>
        public void Gate(int x, int y)
        {
            CubeObject zebrik;
            for (int a = 0; a < 4; a++)
            {
                Vector2 length = new Vector2(1, 3);
                for (int i = 0; i < 10; i++)
                {
                    zebrik = new CubeObject(new Vector2(x + a * 10, y + i * length.Y), new Vector2(length.X, length.Y), false, ladders);
                    objectsOnMap.Add(zebrik);

                    zebrik = new CubeObject(new Vector2(x + 3 + a * 10, y + i * length.Y), new Vector2(length.X, length.Y), false, ladders);
                    objectsOnMap.Add(zebrik);
                }
                zebrik = new CubeObject(new Vector2(x + 1.5F + a * 10, y), new Vector2(length.X, 30), true, metalWall);
                // Dislocation is set to -15 in Y, half of the wall's height of 30.
                zebrik.Dislocation = new Vector3(0, -15, 0);
                objectsOnMap.Add(zebrik);
            }
        }

        /// <summary>
        /// Spawns one 2×2 brick cube at a random point within 5 of (x, y) on each axis, with a
        /// random velocity of -15 to 15 per axis and Life 5.
        /// </summary>
        public void createCube(int x, int y)
        {
            Random r = new Random();
            float delka = 2.0F;
            CubeObject a = new CubeObject(new Vector2(x + (float)r.NextDouble() * 10F - 5, y + (float)r.NextDouble() * 10F - 5), new Vector2(delka, delka), true, cube);
            a.Life = 5.0F;
            a.body.LinearVelocity = new Vector2((float)r.NextDouble()*30-15, (float)r.NextDouble()*30-15);
            objectsOnMap.Add(a);
        }

        /// <summary>
        /// Places count tiles, each 10 wide and 1 high, side by side from positionX; a count of 0
        /// adds nothing.
        /// </summary>
        public void BaseLand(float positionX, float positionY, int count)
        {
            float width = 10;
            float height = 1;
            for (int i = 0; i < count; i++)
            { objectsOnMap.Add(new CubeObject(new Vector2(positionX + i * width, positionY), new Vector2(width, height), false, metalFloor)); }
        }

        /// <summary>
        /// Five 13×2 slabs, each stepping 10 left and 10 up from (x, y), each given a
        /// RotationPerSecond of .5 about X.
        /// </summary>
        public void RotationWall(float x, float y)
        {
            Vector2 delka = new Vector2(13, 2);
            for (int i = 0; i < 5; i++)
            {
                CubeObject c = new CubeObject(new Vector2(x - i * 10, y + i*10), new Vector2(delka.X, delka.Y), false, metalFloor);
                c.RotationPerSecond = new Vector3(.5F, 0, 0);
                objectsOnMap.Add(c);

            }
        }

        /// <summary>
        /// Adds the airbus model at depth 18 and, separately, a static rectangle body 13 below it
        /// to stand on. That body is kept only in the physics world, not in a field.
        /// </summary>
        public void Airbus(float x, float y)
        {
            airbusObject = new GraphicObject(new Vector2(x, y), airbus1, 0);
            airbusObject.Scale = .1F;
            airbusObject.Depth = 18;
            objectsOnMap.Add(airbusObject);

            Body plochaP = BodyFactory.CreateBody(PhysicsEngine.Instance.gameWorld);
            plochaP.CreateFixture(new PolygonShape(PolygonTools.CreateRectangle(100, 3)), 1.0f);
            plochaP.BodyType = BodyType.Static;
            plochaP.Position = new Vector2(x, y - 13);
            plochaP.Rotation = 0F;

        }


    }
}
