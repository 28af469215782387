// Replacement for Farseer Physics: BodyFactory, handing the work to Aether.Physics2D.
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateBody(World world)
        {
            var body = new Body();
            world.Add(body);
            return body;
        }
    }
}
