/*
 * Runs one playable level: LoadContent resets the shared physics engine, builds the player and
 * loads sounds, models and cursor textures, and points the camera at the player. Each Update
 * counts down the black-hole gun's reload time, moves the reload bar, plays jump and step sounds,
 * and, while the screen is active, steps physics and updates every object in objectsOnMap,
 * dropping those marked REMOVED. HandleInput either drives a free camera (toggled with M) or feeds
 * the player and the mouse weapons, which turn the cursor into a point on the z = 0 plane. Draw
 * renders the 3D objects, applies the transition and pause fade, then draws the 2D cursor and
 * button hints. Both weapon flags start false and nothing here sets them true.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using GameCamera;
using BHG.System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;


namespace GameStateManagement
{
    internal class GameplayScreen : GameScreen
    {
        protected const float CAMERA_OFFSET_X = 0;
        protected const float CAMERA_OFFSET_Y = 0;
        /// <summary>
        /// Step used per update for camera panning, depth moves and zoom while a key is held.
        /// </summary>
        protected const float CAMERA_SPEED = 0.3f;
        /// <summary>
        /// Seconds between black-hole shots; also the time the reload bar takes to fill.
        /// </summary>
        protected const float TIME_TO_REFRESH_BLACKHOLEGUN = 5f;
        /// <summary>
        /// The joint's force limit is this times the grabbed body's mass, so heavy and light bodies
        /// get the same acceleration cap.
        /// </summary>
        protected const float GRAVITYGUN_FORCE_MULTIPLIER = 100f;

        protected ContentManager content;
        /// <summary>
        /// Fade amount from 0 to 1 while another screen covers this one; it moves by 1/32 per
        /// update, so a full fade takes 32 updates.
        /// </summary>
        protected float pauseAlpha;

        protected Texture2D cursorTexture, mouseLeft, mouseRight;
        /// <summary>
        /// Screen position of the crosshair's top-left corner, offset by half the texture size so
        /// its centre sits on the mouse.
        /// </summary>
        protected Vector2 curMousePosition = new Vector2(0, 0);
        /// <summary>
        /// While true, input drives the free camera and neither the player nor the mouse weapons
        /// receive input.
        /// </summary>
        protected bool cameraMove = false;

        protected bool gravityGunAllowed = false;
        protected bool blackHoleGunAllowed = false;

        protected Camera camera;
        //proměnné pro hráče
        protected Model playerModel;
        /// <summary>
        /// Half-size of the small box queried around the clicked point in GravityGunAdd.
        /// </summary>
        protected readonly Vector2 MOUSE_POINT_DELTA = new Vector2(0.001f, 0.001f);
        protected GamePlayer player;

        //proměnné pro black hole gun
        protected Model BlackHoleModel;
        protected BlackHoleGunObject BlackHole;
        /// <summary>
        /// Reload countdown in seconds; a shot is allowed only while it is below zero. It starts at
        /// zero and drops every update, so the first shot is available after one update.
        /// </summary>
        protected float blackHoleWeaponTime;
        SoundEffect step1, step2, missilelaunch, fastBlackHole, jump;

        //proměnné pro gravity gun
        protected bool GravityGunHeld = false;
        /// <summary>
        /// Holds the grabbed body toward the mouse; set only while GravityGunHeld is true.
        /// </summary>
        protected FarseerPhysics.Dynamics.Joints.FixedMouseJoint GravityGunJoint = null;

        //proměnné pro objekty ve scénách
        protected List<AbstractObject> objectsOnMap = new List<AbstractObject>();
        protected readonly Vector2 DEFAULT_WORLD_GRAVITY = new Vector2(0, -20);

        protected Model bottomModel;
        protected Model topModel;
        protected Model leftModel;
        protected Model rightModel;
        protected Model infoBarModel;
        protected GraphicObject bottom;
        protected GraphicObject top;
        protected GraphicObject left;
        protected GraphicObject right;
        /// <summary>
        /// The 45 thin segments that form the reload bar.
        /// </summary>
        protected GraphicObject[] infoBarTimer;
        protected bool PlaySteps = true;

        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The list and the physics world are cleared before any object is created here, so
            // nothing from an earlier load survives.
            objectsOnMap = new List<AbstractObject>();
            PhysicsEngine.Instance.Reset();
            // The content manager is created once and reused if the screen loads again.
            if (content == null) content = new ContentManager(ScreenManager.Game.Services, "Content");

            PhysicsEngine.Instance.Gravity = DEFAULT_WORLD_GRAVITY;

            playerModel = content.Load<Model>("Models/Player/dude");
            player = new GamePlayer(new Vector2(2, 6), playerModel);
            // Dislocation is added only when drawing, shifting the model relative to the object's
            // position.
            player.Dislocation = new Vector3(0f, -4.5f, 0);
            objectsOnMap.Add(player);

            step1 = content.Load<SoundEffect>("Sound/sounds/step1");
            step2 = content.Load<SoundEffect>("Sound/sounds/step2");
            missilelaunch = content.Load<SoundEffect>("Sound/sounds/missilelaunch");
            fastBlackHole = content.Load<SoundEffect>("Sound/sounds/fastBlackHole");
            jump = content.Load<SoundEffect>("Sound/sounds/jump");

            BlackHoleModel = content.Load<Model>("Models/Blackhole/black-hole");

            bottomModel = content.Load<Model>("Models/Infobars/black-hole-gun-info/bottom");
            topModel = content.Load<Model>("Models/Infobars/black-hole-gun-info/top");
            leftModel = content.Load<Model>("Models/Infobars/black-hole-gun-info/left");
            rightModel = content.Load<Model>("Models/Infobars/black-hole-gun-info/right");
            infoBarModel = content.Load<Model>("Models/Infobars/black-hole-gun-info/middle-indicator");

            // With both offsets zero, the camera looks straight at the player's starting position.
            camera = new Camera(new Vector3(player.Position.X - CAMERA_OFFSET_X, player.Position.Y - CAMERA_OFFSET_Y, 0),
                    60, 0, MathHelper.ToRadians(-20), 0, ScreenManager.GraphicsDevice.Viewport.AspectRatio, 1, MathHelper.ToRadians(45), 1, 10000);
            
            cursorTexture = content.Load<Texture2D>("ScreenManager/crosshair");
            mouseLeft = content.Load<Texture2D>("ScreenManager/mouse_left");
            mouseRight = content.Load<Texture2D>("ScreenManager/mouse_right");

            // Keeps the loading time from counting as one long first frame, which would otherwise
            // jump physics and the reload countdown.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Builds the reload bar once, guarded by top being null: four frame pieces plus 45
        /// segments, all placed in objectsOnMap so the normal update and draw loops handle them.
        /// The positions here are replaced by UpdateShowInfobar on every update.
        /// </summary>
        public void CreateShowInfobar()
        {
            if (top == null)
            {
                top = new GraphicObject(new Vector2(-3, 25.487f), bottomModel, 45);
                top.Scale = 0.1f;
                objectsOnMap.Add(top);
                bottom = new GraphicObject(new Vector2(-3, 25.055f), bottomModel, 45);
                bottom.Scale = 0.1f;
                objectsOnMap.Add(bottom);
                left = new GraphicObject(new Vector2(-4.25f, 25.27f), leftModel, 45);
                left.Scale = 0.1f;
                objectsOnMap.Add(left);
                right = new GraphicObject(new Vector2(-1.75f, 25.27f), leftModel, 45);
                right.Scale = 0.1f;
                // A rotation of 3.2 radians, just over half a turn, lets the left piece serve as
                // the right edge.
                right.RotationZ = 3.2f;
                objectsOnMap.Add(right);
                infoBarTimer = new GraphicObject[45];
                for (int i = 0; i < infoBarTimer.Length; i++)
                {
                    infoBarTimer[i] = new GraphicObject(new Vector2(-4.1f, 25.27f), infoBarModel, 45);
                    infoBarTimer[i].Scale = 0.05f;
                    objectsOnMap.Add(infoBarTimer[i]);
                }
            }
        }

        /// <summary>
        /// Moves the bar to follow the point (x, y), which Update passes as the player position: it
        /// shifts by (-2.5, -5) and then applies the same offsets as CreateShowInfobar. Does
        /// nothing until CreateShowInfobar has run.
        /// </summary>
        public void UpdateShowInfobar(float x, float y)
        {
            if (top != null)
            {
                x -= 2.5f;
                y -= 5f;
                top.Position = new Vector2(x - 3, y + 25.487f);
                bottom.Position = new Vector2(x - 3, y + 25.055f);
                left.Position = new Vector2(x - 4.25f, y + 25.27f);
                right.Position = new Vector2(x - 1.75f, y + 25.27f);

                // Segment count that shows reload progress for the current countdown; see
                // HowMuchShow.
                int countShow = HowMuchShow(infoBarTimer.Length, blackHoleWeaponTime, TIME_TO_REFRESH_BLACKHOLEGUN);

                for (int i = 0; i < infoBarTimer.Length; i++)
                {
                    // Segments are spaced 0.05 apart from x - 4.1, so the 45th sits at x - 1.9,
                    // just inside the right edge at x - 1.75.
                    infoBarTimer[i].Position = new Vector2(x - 4.1f + (i * 0.05f), y + 25.27f);
                    // Segments 0 through countShow stay visible, so countShow + 1 segments show;
                    // right after firing (countShow 0) one segment remains.
                    if (i > countShow)
                    {
                        infoBarTimer[i].Hide = true;
                    }
                    else
                    {
                        infoBarTimer[i].Hide = false;
                    }
                }
            }
        }

        public override void UnloadContent()
        {
            PhysicsEngine.Instance.Reset();
            content.Unload();
        }

        /// <summary>
        /// Returns how many of count segments to show: all of them once the countdown is below
        /// zero, otherwise the elapsed share of maximum. Example: count 45, actual 2, maximum 5
        /// gives (1 - 0.4) * 45 = 27; actual 5 gives 0. The cast truncates toward zero.
        /// </summary>
        public int HowMuchShow(int count, float actual, float maximum)
        {
            if (actual < 0)
            {
                return count;
            }
            return (int)((1 - (actual / maximum)) * count);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passing false means the base class never starts moving this screen off when a pause
            // menu covers it; the real flag is used below only for the fade.
            base.Update(gameTime, otherScreenHasFocus, false);
            // The countdown sits outside the IsActive check, so reloading goes on while the screen
            // is covered.
            blackHoleWeaponTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            UpdateShowInfobar(player.Position.X, player.Position.Y);

            if (player.DoJump())
            {
                jump.Play(0.3f, 0, 0);
            }
            // Picks one of the two step sounds at random, with its volume taken from the player's
            // step strength.
            if (player.stepSound(gameTime) && PlaySteps)
            {
                Random r = new Random();

                int snd = r.Next(2);
                if (snd == 0)
                {
                    step1.Play(player.strengOfStep(), 0, 0);
                }
                else
                {
                    step2.Play(player.strengOfStep(), 0, 0);
                }
            }

            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // Physics and object updates run only while the screen is active, which freezes the
            // level under a pause menu.
            if (IsActive)
            {
                // Milliseconds times 0.001 gives the step in seconds.
                PhysicsEngine.Instance.Update((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);
                for (int i = 0; i < objectsOnMap.Count; i++)
                {
                    objectsOnMap[i].Update(gameTime);
                    if (objectsOnMap[i].state == State.REMOVED) //pokud je odebran, vynech. Není součástí herního světa --> nesmí fyzikální update
                    {
                        // Removing at i shifts later objects down by one, so i-- makes the loop
                        // check the same index again.
                        removeObject(i);
                        i--;
                    }
                }

                // The list loop has already removed a dead black hole; this clears the field too,
                // so HandleBlackHoleGun does not try to remove it a second time.
                if (BlackHole != null && BlackHole.state == State.REMOVED)
                    BlackHole = null;
            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Index of the controlling player into the per-player keyboard arrays;
            // ControllingPlayer must have a value.
            int i = (int)ControllingPlayer.Value;
            KeyboardState ks = input.CurrentKeyboardStates[i];
            KeyboardState lks = input.LastKeyboardStates[i];

            // Pausing opens the menu and returns at once, so no other input is handled in that
            // frame.
            if(input.IsPauseGame(ControllingPlayer))
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                return;
            }

            if (cameraMove)
            {
                // M counts only on the update it is first pressed (down now, up before), so
                // holding it does not flip the mode back and forth.
                if (ks.IsKeyDown(Keys.M) && !lks.IsKeyDown(Keys.M)) cameraMove = false;

                // Arrow keys pan, numpad 1/3 move in depth, numpad 4/6 and 8/2 orbit by 3 degrees
                // per update, 7/9 roll, W/S zoom and R resets the view.
                if (ks.IsKeyDown(Keys.Left)) camera.moveCamera(CAMERA_SPEED, 0, 0);
                if (ks.IsKeyDown(Keys.Right)) camera.moveCamera(-CAMERA_SPEED, 0, 0);
                if (ks.IsKeyDown(Keys.Down)) camera.moveCamera(0, CAMERA_SPEED, 0);
                if (ks.IsKeyDown(Keys.Up)) camera.moveCamera(0, -CAMERA_SPEED, 0);
                if (ks.IsKeyDown(Keys.NumPad1)) camera.moveCamera(0, 0, CAMERA_SPEED);
                if (ks.IsKeyDown(Keys.NumPad3)) camera.moveCamera(0, 0, -CAMERA_SPEED);
                if (ks.IsKeyDown(Keys.NumPad4)) camera.rotateAroundlookAt(MathHelper.ToRadians(3), 0);
                if (ks.IsKeyDown(Keys.NumPad6)) camera.rotateAroundlookAt(MathHelper.ToRadians(-3), 0);
                if (ks.IsKeyDown(Keys.NumPad8)) camera.rotateAroundlookAt(0, MathHelper.ToRadians(3));
                if (ks.IsKeyDown(Keys.NumPad2)) camera.rotateAroundlookAt(0, MathHelper.ToRadians(-3));
                if (ks.IsKeyDown(Keys.NumPad7)) camera.rollCamera(MathHelper.ToRadians(-3));
                if (ks.IsKeyDown(Keys.NumPad9)) camera.rollCamera(MathHelper.ToRadians(3));
                if (ks.IsKeyDown(Keys.W)) camera.zoom(CAMERA_SPEED);
                if (ks.IsKeyDown(Keys.S)) camera.zoom(-CAMERA_SPEED);
                if (ks.IsKeyDown(Keys.R)) camera.resetYawPitchRollDistance();
            } else
            {
                if (ks.IsKeyDown(Keys.M) && !lks.IsKeyDown(Keys.M)) cameraMove = true;
                player.HandleInput(input, i);
                // Keeps the camera centred on the player after the player's input has moved it.
                camera.lookAt = new Vector3(player.Position.X - CAMERA_OFFSET_X, player.Position.Y - CAMERA_OFFSET_Y, 0);
                HandleMouseInput(input, gameTime);
            }
        }

        /// <summary>
        /// Only one branch runs per update, and a new right-click takes priority over the gravity
        /// gun. Presses count only when the button was released on the previous update; after that,
        /// a held left button keeps moving the grabbed body and releasing it lets go.
        /// </summary>
        protected void HandleMouseInput(InputState input, GameTime gameTime) {
            MouseState currentState = input.CurrentMouseState;
            MouseState lastState = input.LastMouseState;

            curMousePosition.X = currentState.X - cursorTexture.Width / 2;
            curMousePosition.Y = currentState.Y - cursorTexture.Height / 2;

            if (currentState.RightButton == ButtonState.Pressed && lastState.RightButton == ButtonState.Released && blackHoleGunAllowed)
            {
                // Clicks during reload are ignored; after a shot, the next one needs 5 seconds of
                // updates.
                if(blackHoleWeaponTime < 0) {
                    Vector3 position = getMouse3D(input);
                    HandleBlackHoleGun(new Vector2(position.X, position.Y), gameTime);
                    missilelaunch.Play();
                    fastBlackHole.Play();
                    blackHoleWeaponTime = TIME_TO_REFRESH_BLACKHOLEGUN;
                }
            }
            else if (currentState.LeftButton == ButtonState.Pressed && lastState.LeftButton == ButtonState.Released && gravityGunAllowed)
            {
                Vector3 position = getMouse3D(input);
                GravityGunAdd(new Vector2(position.X, position.Y));
            }
            else if (currentState.LeftButton == ButtonState.Released && GravityGunHeld && gravityGunAllowed)
            {
                // Release is detected from the button state, so it works even if the press
                // happened on a frame when the other branch ran.
                GravityGunRemove();
            }
            else if (GravityGunHeld && gravityGunAllowed)
            {
                Vector3 position = getMouse3D(input);
                GravityGunMove(new Vector2(position.X, position.Y));
            }
        }

        /// <summary>
        /// Turns the mouse into a world point on the z = 0 plane. The cursor is unprojected at
        /// depth 1 (far clip plane) and depth 0 (near clip plane), giving a ray from the near-plane
        /// point away from the camera.
        /// </summary>
        protected Vector3 getMouse3D(InputState input)
        {
            Vector3 nearSource = new Vector3(input.CurrentMouseState.X, input.CurrentMouseState.Y, 1f);
            Vector3 farSource = new Vector3(input.CurrentMouseState.X, input.CurrentMouseState.Y, 0f);
            Vector3 nearPoint = ScreenManager.GraphicsDevice.Viewport.Unproject(nearSource,
                camera.projectionMatrix, camera.viewMatrix, Matrix.Identity);
            Vector3 farPoint = ScreenManager.GraphicsDevice.Viewport.Unproject(farSource,
                camera.projectionMatrix, camera.viewMatrix, Matrix.Identity);

            Vector3 direction = nearPoint - farPoint;
            direction.Normalize();
            Ray r = new Ray(farPoint, direction);
            Vector3 normalDirection = new Vector3(0, 0, 1);
            Plane p = new Plane(normalDirection, 0);
            // Ray-plane intersection with normal (0, 0, 1) and D = 0: t = -P.z / d.z. Example: a
            // start point at z = 59 and a direction with z = -1 give t = 59, landing at z = 0.
            float denominator = Vector3.Dot(p.Normal, r.Direction);
            float numerator = Vector3.Dot(p.Normal, r.Position) + p.D;
            float t = -(numerator / denominator);

            Vector3 mousePosition = farPoint + (direction * t);
            return mousePosition;
        }

        public override void Draw(GameTime gameTime)
        {
            // The blend and depth states are set again because the SpriteBatch pass at the end of
            // the previous frame changes them.
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            
            //Vykreslení prvků v 3D
            foreach (AbstractObject actual in objectsOnMap)
            {
                // The player uses a skinned model and takes its own drawing path.
                if (actual is GamePlayer) DrawPlayer((GamePlayer)actual);
                else if (actual.state != State.REMOVED) DrawGameObject(actual);
            }

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Example: a fully shown screen (TransitionAlpha 1) with pauseAlpha 1 gives
                // Lerp(0, 1, 0.5) = 0.5, a half-dark fade.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
            ScreenManager.SpriteBatch.Begin();
            //Vykreslení prvků v 2D
            if (blackHoleGunAllowed || gravityGunAllowed)
            {
                ScreenManager.SpriteBatch.Draw(cursorTexture, curMousePosition, Color.White);
            }
            if (blackHoleGunAllowed)
            {
                // The button hints sit at fixed fractions of the viewport, so they keep their
                // place at any resolution.
                ScreenManager.SpriteBatch.Draw(mouseRight, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 0.11f, ScreenManager.GraphicsDevice.Viewport.Height * 0.13f), Color.White);
            }
            if(gravityGunAllowed)
            {
                ScreenManager.SpriteBatch.Draw(mouseLeft, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 0.07f, ScreenManager.GraphicsDevice.Viewport.Height * 0.13f), Color.White);
            }
            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Skips hidden objects and draws each mesh with the world transform bone * scale *
        /// rotation * translation. Scale is the camera scale times the object scale, RotationZ is
        /// passed as yaw (about Y) and Rotation as roll (about Z), and depth comes from DepthValue
        /// plus Dislocation.Z.
        /// </summary>
        private void DrawGameObject(AbstractObject obj)
        {
            if (obj.Hide) return;
            Matrix[] transforms = new Matrix[obj.Model.Bones.Count];
            obj.Model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in obj.Model.Meshes)
            {
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.EnableDefaultLighting();
                    e.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(camera.Scale * obj.Scale)
                    * Matrix.CreateFromYawPitchRoll(obj.RotationZ, obj.RotationY, obj.Rotation)
                    * Matrix.CreateTranslation(new Vector3(obj.Position.X + obj.Dislocation.X, obj.Position.Y + obj.Dislocation.Y, obj.DepthValue() + obj.Dislocation.Z));
                    e.View = camera.viewMatrix;
                    e.Projection = camera.projectionMatrix;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws the skinned player model with the animation player's skin transforms instead of
        /// bone transforms, using the same scale, rotation and translation rules as DrawGameObject
        /// plus a fixed specular highlight.
        /// </summary>
        private void DrawPlayer(GamePlayer pl)
        {
            Matrix view = camera.viewMatrix;
            Matrix projection = camera.projectionMatrix;
            Matrix[] bones = pl.AnimationPlayer.GetSkinTransforms();
            foreach (ModelMesh mesh in pl.Model.Meshes)
            {
                foreach (SkinnedEffect e in mesh.Effects)
                {
                    e.World = Matrix.CreateScale(camera.Scale * pl.Scale)
                    * Matrix.CreateFromYawPitchRoll(pl.RotationZ, pl.RotationY, pl.Rotation)
                    * Matrix.CreateTranslation(new Vector3(pl.Position.X + pl.Dislocation.X, pl.Position.Y + pl.Dislocation.Y, pl.DepthValue() + pl.Dislocation.Z));
                    e.SetBoneTransforms(bones);
                    e.View = view;
                    e.Projection = projection;
                    e.EnableDefaultLighting();
                    e.SpecularColor = new Vector3(0.25f);
                    e.SpecularPower = 16;

                }
                mesh.Draw();

            }
        }

        /// <summary>
        /// Calls doRemove before taking the object out of the list; a caller looping forward must
        /// step its index back, as Update does.
        /// </summary>
        public void removeObject(int index)
        {
            objectsOnMap[index].doRemove();
            objectsOnMap.RemoveAt(index);
        }

        /// <summary>
        /// At most one black hole exists: any earlier one leaves the list and is removed before the
        /// new one is created at the mouse point.
        /// </summary>
        protected void HandleBlackHoleGun(Vector2 mousePosition, GameTime gameTime)
        {
            if (BlackHole != null) {
                objectsOnMap.Remove(BlackHole);              
                BlackHole.doRemove();
                BlackHole = null;
            }

            BlackHole = new BlackHoleGunObject(mousePosition, BlackHoleModel, gameTime);
            // The collision handler is attached only to the first fixture of the black hole's
            // body.
            BlackHole.body.FixtureList[0].OnCollision += new CollisionEventHandler(onBlackHoleCollision);
            objectsOnMap.Add(BlackHole);
        }

        /// <summary>
        /// Does nothing while a body is already held. The query visits fixtures whose bounds
        /// overlap a 0.002-wide box around the point; the first dynamic body whose shape really
        /// contains the point is picked, and returning false ends the search.
        /// </summary>
        protected void GravityGunAdd(Vector2 mousePos)
        {
            if(GravityGunHeld) return;

            AABB aabb;
            aabb.LowerBound = mousePos - MOUSE_POINT_DELTA;
            aabb.UpperBound = mousePos + MOUSE_POINT_DELTA;
            Fixture ClickedObject = null;
            
            PhysicsEngine.Instance.gameWorld.QueryAABB(fixture =>
            {
                Body body = fixture.Fixture.Body;
                    
                if (body.BodyType == BodyType.Dynamic)
                {
                    bool inside = fixture.Fixture.TestPoint(ref mousePos);
                    if (inside)
                    {
                        ClickedObject = fixture.Fixture;
                        // We found the object - no need to search further.
                        return false;
                    }
                }
                // Continue to search for an object
                return true;
            }, ref aabb);

            // The player's own body is excluded by comparing its UserData with the player.
            if (ClickedObject != null && !(ClickedObject.Body.UserData.Equals(player)))
            {
                Body body = ClickedObject.Body;

                GravityGunJoint = new FarseerPhysics.Dynamics.Joints.FixedMouseJoint(body, mousePos);
                GravityGunJoint.MaxForce = GRAVITYGUN_FORCE_MULTIPLIER * body.Mass;
                PhysicsEngine.Instance.gameWorld.AddJoint(GravityGunJoint);
                // Wakes the body so the joint moves it at once; sleeping bodies are not simulated.
                body.Awake = true;
                GravityGunHeld = true;
            }
        }

        protected void GravityGunRemove()
        {
            if (!GravityGunHeld) return;

            PhysicsEngine.Instance.gameWorld.RemoveJoint(GravityGunJoint);
            GravityGunJoint = null;
            GravityGunHeld = false;
        }

        /// <summary>
        /// Only called while GravityGunHeld is true, so the joint exists.
        /// </summary>
        protected void GravityGunMove(Vector2 mousePos)
        {
            GravityGunJoint.Target = mousePos;
        }

        /// <summary>
        /// Any contact on the black hole's first fixture kills it; returning true keeps the contact
        /// active.
        /// </summary>
        protected bool onBlackHoleCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact manifold)
        {
            BlackHole.KillBlackHole();
            return true;
        }
    }

}
