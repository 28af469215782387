// Replacement for Farseer Physics: the gravity controller, handing the work to Aether.Physics2D.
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
    }
}
