/*
 * Runs the player character as a dynamic physics body with two fixtures: a tall torso box and a
 * thin strip under it that acts as the feet. The feet's collision and separation events keep a
 * running contact count, and that count decides whether the player can jump, how hard left and
 * right act, and whether a footstep plays. HandleInput turns arrow keys into MoveLeft, MoveRight
 * and Jump, which edit the body's linear velocity directly and turn the model through RotationZ
 * between two limits. Update plays the walk clip at a rate scaled by horizontal speed. stepSound
 * counts down at that same rate, so footsteps keep pace with the legs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Controllers;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace BHG.System
{
    class GamePlayer: GameObject
    {
        /// <summary>
        /// Applied after both fixtures exist, so it scales the mass that comes from their density
        /// of 1.
        /// </summary>
        const float MASS_MULTIPLIER = 20f;
        /// <summary>
        /// Serves three roles: the turn per call on the ground, the velocity step per call in the
        /// air, and the initial X velocity.
        /// </summary>
        const float ROTATION_SPEED = 0.1f;
        const float ROTATION_LIMIT_LEFT = 2f;
        const float ROTATION_LIMIT_RIGHT = 4.6f;
        const float ANIMATION_CHANGE_SPEED = 0.010f;
        const float MAX_VELOCITY = 25f;
        const float VELOCITY_CHANGE = 0.3f;
        /// <summary>
        /// Added to the current Y velocity, so positive Y is up here; the feet sit at negative Y.
        /// </summary>
        const float VELOCITY_JUMP = 20f;

        private Fixture feet;
        private bool wasJump = false;
        /// <summary>
        /// Number of feet contacts touching right now; it goes up on each collision and down on
        /// each separation, so it stays above zero while any ground fixture still touches.
        /// </summary>
        private int contacts;
        private float stepTimer;
        
        // Animations
        public SkinnedModel.AnimationPlayer AnimationPlayer { get; set; }
        /// <summary>
        /// One-shot flag, set by Jump and cleared by DoJump.
        /// </summary>
        private bool WasJump { get { return wasJump; } set { wasJump = value; } }
        public int Contacts { get { return contacts; } set { contacts = value; } }
        public float StepTimer { get { return stepTimer; } set { stepTimer = value; } }

        /// <summary>
        /// if he made jump the returned result is changed to false
        /// </summary>
        /// <returns></returns>
        public bool DoJump()
        {
            // Reports a jump at most once: the first call after Jump returns true, and later calls
            // return false until the next jump.
            if (WasJump)
            {
                WasJump = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        public GamePlayer(Vector2 position, Microsoft.Xna.Framework.Graphics.Model model)
            : base()
        {
            stepInterval = 0;
            Model = model;
            body = BodyFactory.CreateBody(PhysicsEngine.Instance.gameWorld);

            // Look up our custom skinning information.
            SkinnedModel.SkinningData skinningData = model.Tag as SkinnedModel.SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            // Create an animation player, and start decoding an animation clip.
            AnimationPlayer = new SkinnedModel.AnimationPlayer(skinningData);

            SkinnedModel.AnimationClip clip = skinningData.AnimationClips["walk"];
            // One footstep per half walk clip at animation speed 1; for example, a 1.2 s clip
            // gives a 0.6 s step period.
            stepInterval = (float)clip.Duration.TotalSeconds / 2;
            stepTimer = stepInterval;
            AnimationPlayer.StartClip(clip);


            // The half-extents 1 and 4.5 give a box 2 wide and 9 tall, raised 0.02, so it spans Y
            // -4.48 to 4.52.
            Vertices rect1 = PolygonTools.CreateRectangle(1, 4.5f);
            Vector2 v = new Vector2(0, 0.02f);
            rect1.Translate(ref v);
            PolygonShape a1 = new PolygonShape(rect1);
            body.CreateFixture(a1, 1);

            // The feet strip spans Y -4.52 to -4.48, just under the torso; its half-width of 0.975
            // is narrower than the torso's 1, so touching a wall at the side does not count as
            // ground.
            rect1 = PolygonTools.CreateRectangle(0.975f, 0.02f);
            v = new Vector2(0, -4.5f);
            rect1.Translate(ref v);
            a1 = new PolygonShape(rect1);
            feet = body.CreateFixture(a1, 1);
            // The handler returns true, so the feet still collide as a solid fixture while being
            // counted.
            feet.OnCollision += new CollisionEventHandler(OnFeetCollision);
            feet.OnSeparation += new SeparationEventHandler(OnFeetSeparation); 

            body.Position = position;
            body.BodyType = BodyType.Dynamic;
            body.Mass *= MASS_MULTIPLIER;
            // Lets collision code that only has the body find this player again.
            body.UserData = this;
            Scale = 0.12f;
            // Starts at 4.3, facing near the right-hand limit.
            RotationZ = ROTATION_LIMIT_RIGHT-0.3f;
            body.LinearVelocity = new Vector2(ROTATION_SPEED, 0);
        }

        float stepInterval;
        public float getAnimationSpeed()
        {
            // Maps horizontal speed to animation speed: 0 at rest, 3 at MAX_VELOCITY 25, and 1.5
            // at a speed of 12.5.
            return Math.Abs(body.LinearVelocity.X) / MAX_VELOCITY*3f;
        }
        public bool stepSound(GameTime gTime)
        {
            // The countdown is scaled by animation speed, so while standing still it never runs
            // down and no steps play.
            StepTimer -= (float)gTime.ElapsedGameTime.TotalSeconds * getAnimationSpeed();
            if(StepTimer < 0)
            {
                StepTimer = stepInterval;
                // The timer resets either way, but a step sounds only when the feet touch
                // something.
                return CanJump();
            }
            return false;
        }

        public override void Update(GameTime gTime)
        {
            if(getAnimationSpeed() > 0)
            {
                // Scales frame time by speed; a 16.7 ms frame at speed 1.5 advances the clip 25
                // ms, relative to its current time.
                AnimationPlayer.Update(new TimeSpan((long)(gTime.ElapsedGameTime.Ticks*getAnimationSpeed())), true, Matrix.Identity);
            }
            Rotation = 0;
        }

        protected bool OnFeetCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact manifold)
        {
            Contacts++;
            return true;
        }

        protected void OnFeetSeparation(Fixture fixtureA, Fixture fixtureB)
        {
            Contacts--;
        }

        public void HandleInput(InputState input, int playerIndex)
        {
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            KeyboardState lastKeyboardState = input.LastKeyboardStates[playerIndex];

            if (keyboardState.IsKeyDown(Keys.Left))
            {
                MoveLeft();
            }

            if (keyboardState.IsKeyDown(Keys.Right))
            {
                MoveRight();
            }


            // Edge-triggered: only the frame on which Up goes down counts, so holding Up does not
            // jump again.
            if (keyboardState.IsKeyDown(Keys.Up) && !lastKeyboardState.IsKeyDown(Keys.Up))
            {
                Jump();
            }
        }

        public void MoveLeft()
        {
            float rotation;
            float speed;
            // On the ground the velocity step is 0.3 and the turn is 0.1. In the air they become
            // 0.1 and 0.0333, so there is less control.
            if (CanJump())
            {
                speed = VELOCITY_CHANGE;
                rotation = ROTATION_SPEED;
            }
            else
            {
                speed = ROTATION_SPEED;
                rotation = VELOCITY_CHANGE / 9;
            }
            // The check comes before the step, so speed can overshoot by one step, for example
            // from -24.9 to -25.2.
            if (body.LinearVelocity.X > -MAX_VELOCITY)
            {
                body.LinearVelocity = new Vector2(body.LinearVelocity.X - speed, body.LinearVelocity.Y);
            }
            // RotationZ moves between 2 (left) and 4.6 (right); like speed, it can pass the limit
            // by one step.
            if (RotationZ > ROTATION_LIMIT_LEFT)
            {
                RotationZ -= rotation;
            }
        }

        public void MoveRight()
        {
            float rotation;
            float speed;
            if (CanJump())
            {
                speed = VELOCITY_CHANGE;
                rotation = ROTATION_SPEED;
            }
            else
            {
                speed = ROTATION_SPEED;
                rotation = VELOCITY_CHANGE / 9;
            }
            if (body.LinearVelocity.X < MAX_VELOCITY)
            {
                body.LinearVelocity = new Vector2(body.LinearVelocity.X + speed, body.LinearVelocity.Y);
            }
            if (RotationZ < ROTATION_LIMIT_RIGHT)
            {
                RotationZ += rotation;
            }
        }

        public void Jump()
        {
            if (CanJump())
            {
                // Adds to the current vertical velocity instead of replacing it.
                body.LinearVelocity = new Vector2(body.LinearVelocity.X, body.LinearVelocity.Y + VELOCITY_JUMP);
                WasJump = true;
            }
        }

        public bool CanJump()
        {
            if (Contacts > 0) return true;

            return false;
        }

        public float strengOfStep()
        {
            // Footstep strength runs from 0.3 at rest up to 1, which is reached at a speed of 17.5
            // (17.5/25 + 0.3).
            float a = Math.Abs(body.LinearVelocity.X) / MAX_VELOCITY + VELOCITY_CHANGE;
            if (a > 1)
            {
                a = 1;
            }
            return a;
        }

        public void moveALittleUp()
        {
            // Shifts the body up by 0.01 without changing its velocity.
            body.Position = new Vector2(body.Position.X, body.Position.Y + ANIMATION_CHANGE_SPEED);
        }
    }
}
