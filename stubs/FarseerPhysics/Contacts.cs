// Replacement for Farseer Physics: the contact type collision handlers receive; Aether.Physics2D
// does the collision work, and handlers are passed null here.
namespace FarseerPhysics.Dynamics.Contacts
{
    public sealed class Contact
    {
        private Contact() { }
    }
}
