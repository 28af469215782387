/*
 * Builds round game objects from a regular polygon that approximates a circle and hands it to the
 * GameObject base as its collision shape. The static CreateShape overloads build that shape, and
 * the shorter one uses 10 vertices.
 */
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework.Graphics;

namespace BHG.System
{
    class BallObject : GameObject
    {
        public BallObject(Vector2 pos, float radius, float xRot, Boolean dynamic, Model model) :
            base(pos, xRot, dynamic, model, CreateShape(radius)) { }
        public BallObject(Vector2 pos, float radius, float xRot, Boolean dynamic, Model model, float scale, int polygons) :
            base(pos, xRot, dynamic, model, CreateShape(radius, polygons), scale) { }

        public static Shape CreateShape(float radius)
        {
            // The default is a 10-vertex polygon.
            return CreateShape(radius, 10);
        }

        public static Shape CreateShape(float radius, int polygons)
        {
            // More vertices give a rounder outline for the same radius.
            return new PolygonShape(PolygonTools.CreateCircle(radius, polygons));
        }
    }
}
