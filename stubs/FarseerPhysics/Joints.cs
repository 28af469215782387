// Replacement for Farseer Physics: the mouse joint, handing the work to Aether.Physics2D.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    public class FixedMouseJoint : nkast.Aether.Physics2D.Dynamics.Joints.FixedMouseJoint
    {
        public FixedMouseJoint(Body body, Vector2 worldAnchor) : base(body, worldAnchor) { }

        public Vector2 Target
        {
            get => WorldAnchorB;
            set => WorldAnchorB = value;
        }
    }
}
