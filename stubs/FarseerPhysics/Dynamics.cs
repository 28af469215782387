// Replacement for Farseer Physics: World, Body and Fixture, handing the work to Aether.Physics2D.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        /// <summary>
        /// Farseer also has Kinematic; this stub offers only Static and Dynamic.
        /// </summary>
        Static = Aether.Dynamics.BodyType.Static,
        Dynamic = Aether.Dynamics.BodyType.Dynamic
    }

    public delegate bool CollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public delegate void SeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    public struct FixtureProxy
    {
        public Fixture Fixture;
    }

    public class World : Aether.Dynamics.World
    {
        public World(Vector2 gravity) : base(gravity) { }

        public void RemoveBody(Body body) => Remove(body);

        public void AddController(GravityController controller) => Add(controller);

        public void RemoveController(GravityController controller) => Remove(controller);

        public void AddJoint(FixedMouseJoint joint) => Add(joint);

        public void RemoveJoint(FixedMouseJoint joint)
        {
            // Aether already dropped the joint if its body was removed, and would throw here.
            if (joint.World == this)
                Remove(joint);
        }

        public void QueryAABB(Func<FixtureProxy, bool> callback, ref AABB aabb)
        {
            var box = new Aether.Collision.AABB(aabb.LowerBound, aabb.UpperBound);
            base.QueryAABB(fixture => callback(new FixtureProxy { Fixture = (Fixture)fixture }), ref box);
        }
    }

    public class Body : Aether.Dynamics.Body
    {
        public new readonly List<Fixture> FixtureList = new List<Fixture>();
        public object UserData;

        internal Body() { }

        public new BodyType BodyType
        {
            get => (BodyType)base.BodyType;
            set => base.BodyType = (Aether.Dynamics.BodyType)value;
        }

        public bool IsStatic
        {
            get => BodyType == BodyType.Static;
            set => BodyType = value ? BodyType.Static : BodyType.Dynamic;
        }

        public Fixture CreateFixture(Shape shape, float density)
        {
            // Aether's Fixture copies the shape, so the density is set on it first.
            shape.AetherShape.Density = density;
            var fixture = new Fixture(shape.AetherShape);
            Add(fixture);
            FixtureList.Add(fixture);
            return fixture;
        }
    }

    public class Fixture : Aether.Dynamics.Fixture
    {
        public new event CollisionEventHandler OnCollision;
        public new event SeparationEventHandler OnSeparation;

        internal Fixture(Aether.Collision.Shapes.Shape shape) : base(shape)
        {
            // Handlers get null for the contact, where Farseer passes the real Contact; with no
            // handler the collision goes ahead.
            base.OnCollision += (self, other, contact) => OnCollision == null || OnCollision(this, (Fixture)other, null);
            base.OnSeparation += (self, other, contact) => OnSeparation?.Invoke(this, (Fixture)other);
        }

        public new Body Body => (Body)base.Body;
    }
}
