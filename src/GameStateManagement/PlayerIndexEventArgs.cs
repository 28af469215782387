/*
 * Event arguments that carry a PlayerIndex, set once in the constructor and exposed through a
 * read-only property.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
