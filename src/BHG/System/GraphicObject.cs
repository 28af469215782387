/*
 * Represents a drawable object with no physics body: it keeps its own position and rotation in
 * plain fields. The constructors chain from the shortest form, filling scale 1 and zero rotations,
 * and all reach one that passes everything to AbstractObject and then sets depth, scale and
 * rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BHG.System
{
    class GraphicObject : AbstractObject
    {
        private float rotation;
        private Vector2 position;

        public GraphicObject(Vector2 position, Model model, float depth)
            : this(position, model, depth, 1f)
        {
        }

        public GraphicObject(Vector2 position, Model model, float depth, float scale)
            : this(position, model, depth, scale, 0f)
        {
        }

        public GraphicObject(Vector2 position, Model model, float depth, float scale, float xRotation)
            : this(position, model, depth, scale, xRotation, 0f, 0f)
        {
        }

        public GraphicObject(Vector2 position, Model model, float depth, float scale, Vector3 rotations)
            : this(position, model, depth, scale, rotations.X, rotations.Y, rotations.Z)
        {
        }

        /// <summary>
        /// xRotation goes to the base as its rotation argument and is also written to Rotation
        /// after the base constructor runs.
        /// </summary>
        public GraphicObject(Vector2 position, Model model, float depth, float scale, float xRotation, float yRotation, float zRotation)
            : base(position, xRotation, model, scale, yRotation, zRotation)
        {
            Depth = depth; 
            Scale = scale;
            Rotation = xRotation;
        }


        /// <summary>
        /// Backed by a field, so rotation changes only when set here, never through a simulation.
        /// </summary>
        public override float Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }
        /// <summary>
        /// Position is likewise a stored field, with no physics body behind it.
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
    }
}
