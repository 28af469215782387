// Replacement for Farseer Physics: Vertices and PolygonTools, handing the work to Aether.Physics2D.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// Internal here, while Farseer's Vertices constructors are public.
    /// </summary>
    public class Vertices : nkast.Aether.Physics2D.Common.Vertices
    {
        internal Vertices(IEnumerable<Vector2> vertices) : base(vertices) { }
    }

    public static class PolygonTools
    {
        public static Vertices CreateRectangle(float halfWidth, float halfHeight) =>
            new Vertices(nkast.Aether.Physics2D.Common.PolygonTools.CreateRectangle(halfWidth, halfHeight));

        public static Vertices CreateCircle(float radius, int numberOfEdges) =>
            new Vertices(nkast.Aether.Physics2D.Common.PolygonTools.CreateCircle(radius, numberOfEdges));
    }
}
