// Replacement for Farseer Physics: the gravity controller, handing the work to Aether.Physics2D.
// Its pull is Farseer's DistanceSquared law, a true inverse square, which Aether's own Update is not.
using System;
using Microsoft.Xna.Framework;
using nkast.Aether.Physics2D;
using nkast.Aether.Physics2D.Dynamics;
using Aether = nkast.Aether.Physics2D.Controllers;

namespace FarseerPhysics.Controllers
{
    public enum GravityType
    {
        DistanceSquared = Aether.GravityType.DistanceSquared
    }

    public class GravityController : Aether.GravityController
    {
        public GravityController(float strength) : base(strength) { }

        public new GravityType GravityType
        {
            get => (GravityType)base.GravityType;
            set => base.GravityType = (Aether.GravityType)value;
        }

        public override void Update(float dt)
        {
            foreach (Body worldBody in World.BodyList)
            {
                if (!IsActiveOn(worldBody))
                    continue;

                foreach (Body controllerBody in Bodies)
                {
                    if (worldBody == controllerBody || !controllerBody.Enabled
                        || (worldBody.BodyType == BodyType.Static && controllerBody.BodyType == BodyType.Static))
                        continue;
                    Pull(worldBody, controllerBody.Position, controllerBody.Mass);
                }

                foreach (Vector2 point in Points)
                    Pull(worldBody, point, 1f);
            }
        }

        // Force Strength * m1 * m2 / r^2 along d, the vector from the body to the centre.
        private void Pull(Body body, Vector2 centre, float centreMass)
        {
            Vector2 d = centre - body.Position;
            float r2 = d.LengthSquared();
            if (r2 <= Settings.Epsilon || r2 > MaxRadius * MaxRadius || r2 < MinRadius * MinRadius)
                return;
            Vector2 f = Strength / r2 / (float)Math.Sqrt(r2) * body.Mass * centreMass * d;
            body.ApplyForce(ref f);
        }
    }
}
