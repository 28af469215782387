/*
 * Acts as a temporary gravity well: a static ball of radius 2 registered with the physics engine
 * as a gravity center, with distance-squared falloff and strength 550. Each Update spins the ball
 * and counts down one second of game time, then marks the object REMOVED. doRemove also
 * unregisters the gravity controller, so the pull ends with the object.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BHG.System
{
    class BlackHoleGunObject : BallObject
    {
        protected FarseerPhysics.Controllers.GravityController BlackHole;
        protected double killTime;
        private const float BLACKHOLE_RADIUS = 2f;
        private const float BLACKHOLE_STRENGHT = 550f;
        private const float BLACKHOLE_INTERVAL = 1f;
        private const float ROTATION_X = 0.000001f;

        /// <summary>
        /// false makes the ball static, so the well stays where it is placed while pulling other
        /// bodies.
        /// </summary>
        public BlackHoleGunObject(Vector2 pos, Model model, GameTime createdTime): base(pos, BLACKHOLE_RADIUS, 0f, false, model)
        {
            killTime = BLACKHOLE_INTERVAL;
            BlackHole = PhysicsEngine.Instance.AddGravityCenter(this, FarseerPhysics.Controllers.GravityType.DistanceSquared, BLACKHOLE_STRENGHT);
        }

        public void KillBlackHole()
        {
            // killTime starts at one interval, so taking away a full interval brings it to zero or
            // below, and the next Update marks removal.
            killTime -= BLACKHOLE_INTERVAL;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Spin is 1e-6 rad per tick, which at 10,000,000 ticks per second is 10 rad/s, or
            // about 0.167 rad in a 60 fps frame.
            Rotation += ROTATION_X * gameTime.ElapsedGameTime.Ticks;
            killTime -= gameTime.ElapsedGameTime.TotalSeconds;
            if (killTime <= 0)
            {
                // Only marks the state; the gravity controller keeps pulling until doRemove runs.
                state = State.REMOVED;
            }
        }

        public override void doRemove()
        {
 	        base.doRemove();
            // Taking the controller out of the world stops the pull on other bodies.
            PhysicsEngine.Instance.gameWorld.RemoveController(BlackHole);
        }
    }
}
