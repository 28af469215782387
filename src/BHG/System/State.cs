/*
 * Lists the states a game object can be in; Level01 sets REMOVED when a body touches the black
 * hole.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace BHG.System
{
    /// <summary>
    /// possible game object state
    /// </summary>
    public enum State
    { 
        REMOVED, // object must be deleted
        NORMAL, // object is normal
    }
}
