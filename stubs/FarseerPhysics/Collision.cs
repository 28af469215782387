// Replacement for Farseer Physics: AABB and shapes, handing the work to Aether.Physics2D.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Collision
{
    public struct AABB
    {
        public Vector2 LowerBound;
        public Vector2 UpperBound;
    }
}

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        internal readonly nkast.Aether.Physics2D.Collision.Shapes.Shape AetherShape;

        internal Shape(nkast.Aether.Physics2D.Collision.Shapes.Shape aetherShape)
        {
            AetherShape = aetherShape;
        }
    }

    public class PolygonShape : Shape
    {
        // Farseer takes the density later, in Body.CreateFixture.
        public PolygonShape(Vertices vertices) : base(new nkast.Aether.Physics2D.Collision.Shapes.PolygonShape(vertices, 0)) { }
    }
}
