/*
 * Maps a level number to a newly built screen; 2 to 4 give those levels and 5 gives the credits
 * screen.
 */
using Microsoft.Xna.Framework;
using BHG.GameData;
using GameStateManagement;

namespace BHG.System
{
    class CurrentGame
    {
        public static GameplayScreen createNewLevel(int level)
        {
            if (level == 2)
                return new Level02();
            else if (level == 3)
                return new Level03();
            else if (level == 4)
                return new Level04();
            else if (level == 5)
                return new Credits();

            // Any other value, including 1, 0 or 6, starts over at Level01.
            return new Level01();
        }
    }
}
