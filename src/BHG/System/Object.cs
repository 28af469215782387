/*
 * Defines the movable things of a level. AbstractObject keeps a model, a 2D position with a
 * separate depth, three rotation angles and per-second velocities; its Update integrates those
 * velocities each frame and counts down an optional lifetime. GameObject reroutes Position and
 * Rotation onto a Farseer body in the shared PhysicsEngine world, so the same Update moves the
 * body directly, and CubeObject supplies a rectangular shape for that body. Removal marks state as
 * REMOVED and, for objects with a body, hands the object to the physics engine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;


using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;


namespace BHG.System
{
    abstract class AbstractObject
    {
        public virtual float Scale { get; set; }
        public Model Model { get; set; }
        public virtual float Rotation { get; set; }
        public virtual Vector2 Position { get; set; }
        public virtual float RotationY { get; set; }
        public virtual float RotationZ { get; set; }
        public virtual Vector3 Dislocation { get; set; }
        /// <summary>
        /// RotationPerSecond.X drives Rotation, .Y drives RotationY and .Z drives RotationZ, each
        /// scaled by the frame's elapsed seconds.
        /// </summary>
        public virtual Vector3 RotationPerSecond { get; set; }
        public virtual Vector3 SpeedPerSecond { get; set; }
        /// <summary>
        /// Third coordinate beside the 2D Position, advanced by SpeedPerSecond.Z in Update and
        /// returned by DepthValue.
        /// </summary>
        public float Depth { get; set; }
        /// <summary>
        /// Remaining lifetime in seconds; the constructors that take a model set it to -10, the
        /// marker for an object that never expires.
        /// </summary>
        public float Life { get; set; }
        public bool Hide { get; set; }
        /// <summary>
        /// Starts as NORMAL; Update and doRemove only ever set it to REMOVED, never back.
        /// </summary>
        public State state = State.NORMAL;

        /// <summary>
        /// Leaves Life at 0 rather than the -10 marker, so the first Update with nonzero elapsed
        /// time marks such an object REMOVED unless Life is set first.
        /// </summary>
        protected AbstractObject()
        {
        }

        public AbstractObject(Model model)
            : this(model, 1f)
        {
        }

        /// <summary>
        /// Sets neither Position nor Rotation, which lets GameObject chain here before its body
        /// exists.
        /// </summary>
        public AbstractObject(Model model, float scale)
        {
            this.Scale = scale;
            this.Model = model;
            this.Dislocation = new Vector3(0f, 0f, 0f);
            this.RotationPerSecond = new Vector3(0f,0f,0f);
            this.SpeedPerSecond = new Vector3(0f, 0f, 0f);
            this.Life = -10f; this.Depth = 0f; this.Hide = false;
        }

        public AbstractObject(Vector2 pos, float xRot, Model model)
            : this(pos, xRot, model, 1f)
        {
        }

        public AbstractObject(Vector2 pos, float xRot, Model model, float scale)
            : this(pos, xRot, model, scale, 0f, 0f)
        {
        }

        public AbstractObject(Vector2 pos, float xRot, Model model, float scale, float yRotation, float zRotation)
        {
            this.Model = model;
            this.Rotation = xRot;
            this.Position = pos;
            this.Scale = scale;
            this.RotationY = yRotation;
            this.RotationZ = zRotation;
            this.Dislocation = new Vector3(0f, 0f, 0f);
            this.RotationPerSecond = new Vector3(0f, 0f, 0f);
            this.SpeedPerSecond = new Vector3(0f, 0f, 0f);
            this.Life = -10f; this.Depth = 0f; this.Hide = false;
        }

        public float DepthValue()
        {
            return this.Depth;
        }

        public virtual void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            this.Rotation += (RotationPerSecond.X * seconds);
            this.RotationY += (RotationPerSecond.Y * seconds);
            this.RotationZ += (RotationPerSecond.Z * seconds);

            // For GameObject this assignment sets the body's position directly: with
            // SpeedPerSecond.X of 3 and a 0.5 s frame, the body moves 1.5 along X.
            this.Position = new Vector2(Position.X + (SpeedPerSecond.X * seconds), Position.Y + (SpeedPerSecond.Y * seconds));
            this.Depth += (SpeedPerSecond.Z * seconds);

            // Life of 0.1 with a 1/60 s frame drops to about 0.083; once it goes below zero the
            // object is flagged REMOVED, and a Life of exactly 0 survives until the next frame
            // with elapsed time.
            if (this.Life != -10f)
            {
                this.Life -= seconds;
                if (this.Life < 0f)
                {
                    state = State.REMOVED;
                }
            }
        }

        public virtual void doRemove()
        {
            state = State.REMOVED;
        }
    }

    /// <summary>
    /// GameObject encapsulates a 3D model whose position and rotation are driven by a physics body.
    /// </summary>
    abstract class GameObject : AbstractObject
    {
        /// <summary>
        /// Null until physicsAdd runs, and the Position and Rotation overrides below dereference
        /// it, so neither may be used before then.
        /// </summary>
        public Body body { get; internal set; }
        public override float Rotation
        {
            get { return body.Rotation; }
            set { body.Rotation = value; }
        }
        public override Vector2 Position
        {
            get { return body.Position; }
            set { body.Position = value; }
        }

        /// <summary>
        /// Leaves body null; doRemove tolerates that, but Position and Rotation do not.
        /// </summary>
        protected GameObject()
        {
        }

        public GameObject(Vector2 pos, float xRot, bool dynamic, Model model, Shape shape)
            : base(model)
        {
            physicsAdd(pos, shape, xRot, dynamic);
        }

        public GameObject(Vector2 pos, float xRot, bool dynamic, Model model, Shape shape, float scale)
            : base(model, scale)
        {
            physicsAdd(pos, shape, xRot, dynamic);
        }

        public GameObject(Vector2 pos, float xRot, bool dynamic, Model model, float mass, Shape shape)
            : base(model)
        {
            physicsAdd(pos, shape, xRot, dynamic, mass);
        }

        #region physicsAdd
        public void physicsAdd(Vector2 pos, Shape bodyShape, float xRot, bool dynamic, float mass)
        {
            physicsAdd(pos, bodyShape, xRot, dynamic);
            // Set after the fixture and body type are in place, since both make the body recompute
            // its mass from density and would overwrite this value.
            this.body.Mass = mass;
        }

        public void physicsAdd(Vector2 pos, Shape bodyShape, float xRot, bool dynamic)
        {
            // All bodies live in the one world exposed by PhysicsEngine.Instance.
            this.body = BodyFactory.CreateBody(PhysicsEngine.Instance.gameWorld);
            // Density 1, so unless a mass is given the body's mass follows the shape's area.
            this.body.CreateFixture(bodyShape, 1.0f);
            if (dynamic) this.body.BodyType = BodyType.Dynamic;
            else this.body.BodyType = BodyType.Static;
            this.body.Position = pos;
            this.body.Rotation = xRot;
            // Lets code that holds the Body get back to the owning GameObject.
            this.body.UserData = this;
        }
        #endregion

        public override void doRemove()
        {
            base.doRemove();
            // Objects built without a body stop after being flagged.
            if (body == null) return;
            PhysicsEngine.Instance.removeObjectFromPhysics(this);
        }
    }

    /// <summary>
    /// Rectangular GameObject; s is the full box size, and the overloads differ only in scale and
    /// starting rotation, which is 0 when omitted.
    /// </summary>
    class CubeObject : GameObject
    {
        public CubeObject(Vector2 pos, Vector2 s, float xRot, bool dynamic, Model model, float scale)
            : base(pos, xRot, dynamic, model, CreateShape(s), scale)
        {
        }

        public CubeObject(Vector2 pos, Vector2 s, float xRot, bool dynamic, Model model)
            : base(pos, xRot, dynamic, model, CreateShape(s))
        {
        }

        public CubeObject(Vector2 pos, Vector2 s, bool dynamic, Model model)
            : base(pos, 0f, dynamic, model, CreateShape(s))
        {
        }

        public static Shape CreateShape(Vector2 size)
        {
            // CreateRectangle takes half extents, so size is the full width and height: size (4,
            // 2) gives a box spanning -2..2 by -1..1 around the body origin.
            return new PolygonShape(PolygonTools.CreateRectangle(size.X / 2.0f, size.Y / 2.0f));
        }

    }
}
