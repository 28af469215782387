/*
 * Holds the single Farseer World the game simulates, created lazily by Instance with zero gravity.
 * Levels set its gravity, attach gravity controllers to a point or to an object's body, remove
 * bodies, and step the world through Update. Every member goes through Instance, so after Reset
 * all later calls reach the new world.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Controllers;

namespace BHG.System
{
    /// <summary>
    /// Physic Engine as singleton class, controll world with bodies an controller etc.
    /// </summary>
    class PhysicsEngine
    {
        protected static PhysicsEngine _instance = null;

        public World gameWorld { get; set; }

        public static PhysicsEngine Instance
        {
            get
            {
                if (_instance == null)
                    createNewInstance();

                return _instance;
            }

            // The internal setter lets other code in the assembly replace the instance directly.
            internal set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Reads and writes the world of the current Instance rather than this object's own.
        /// </summary>
        public Vector2 Gravity
        {
            get
            {
                return Instance.gameWorld.Gravity;
            }
            set
            {
                Instance.gameWorld.Gravity = value;
            }
        }

        protected PhysicsEngine()
        {
            // Because gravity starts at zero, a level must set Gravity again after each Reset, as
            // Level01 does in LoadContent.
            gameWorld = new World(Vector2.Zero); // default 0,0 gravity, due ourself gravity
        }

        protected static void createNewInstance()
        { 
                _instance = new PhysicsEngine();
           
        }

        /// <summary>
        /// reset the engine, mostly used when we got new world, for example when game restart or new level loaded
        /// </summary>
        public void Reset()
        {
            // Swaps in a brand new engine and world, so bodies and controllers added to the old
            // world are not carried over.
            createNewInstance();
        }

        /// <summary>
        /// when we have some object we dont need anymore ( when collected power up or object is dead, etc) we must first remove it from game world
        /// </summary>
        /// <param name="obj">object to remove</param>
        public void removeObjectFromPhysics(GameObject obj)
        {
            Instance.gameWorld.RemoveBody(obj.body);
        }


        /// <summary>
        /// Add gravity point into physics, game world
        /// </summary>
        /// <param name="point"></param>
        /// <param name="gType"></param>
        /// <param name="strenght"></param>
        public GravityController AddGravityCenter(Vector2 point, GravityType gType, float strenght)
        {
            // Pulls toward a fixed point rather than a body.
            GravityController controller = new GravityController(strenght);
            controller.AddPoint(point);
            controller.GravityType = gType;
            Instance.gameWorld.AddController(controller);
            return controller;
        }

        public GravityController AddGravityCenter(GameObject obj, GravityType gType, float strenght )
        {
            // Pulls toward obj's moving body; the caller keeps the returned controller to change
            // Strength later.
            GravityController controller = new GravityController(strenght);
            controller.AddBody(obj.body);
            controller.GravityType = gType;
            Instance.gameWorld.AddController(controller);
            return controller;
        }

        /// <summary>
        /// update physics engine  world 
        /// </summary>
        /// <param name="time">time of update usualy time form last update ( delta time)</param>
        public void Update(float time)
        {
            // time is in seconds, as World.Step expects.
            Instance.gameWorld.Step(time);
        }

    }
}
