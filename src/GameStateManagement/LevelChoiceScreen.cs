/*
 * Shows the level selection menu: five entries, each of whose Selected handler asks LoadingScreen
 * to load a screen from CurrentGame.createNewLevel. The Credits entry is level number 5. Entries
 * appear, and the selection wraps, in the order they are added.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BHG.System;

namespace GameStateManagement
{
    class LevelChoiceScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelChoiceScreen() : base("Choose level")
        {
            // Create our menu entries.
            MenuEntry lvl01 = new MenuEntry("Level 01");
            MenuEntry lvl02 = new MenuEntry("Level 02");
            MenuEntry lvl03 = new MenuEntry("Level 03");
            MenuEntry lvl04 = new MenuEntry("Level 04");
            // Credits is wired to OnLevel05Select, which asks for level 5.
            MenuEntry credits = new MenuEntry("Credits");
            // Hook up menu event handlers
            lvl01.Selected += OnLevel01Select;
            lvl02.Selected += OnLevel02Select;
            lvl03.Selected += OnLevel03Select;
            lvl04.Selected += OnLevel04Select;
            credits.Selected += OnLevel05Select;
            // Add entries to the menu.
            MenuEntries.Add(lvl01);
            // The order of Add sets the on-screen order from top to bottom.
            MenuEntries.Add(lvl02);
            MenuEntries.Add(lvl03);
            MenuEntries.Add(lvl04);
            MenuEntries.Add(credits);
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when level 01 is selected.
        /// </summary>
        void OnLevel01Select(object sender, PlayerIndexEventArgs e)
        {
            // createNewLevel(1) runs when the entry is selected, before Load is called; the
            // selecting player's index is passed on with it.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               CurrentGame.createNewLevel(1));
        }

        /// <summary>
        /// Event handler for when level 02 is selected.
        /// </summary>
        void OnLevel02Select(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               CurrentGame.createNewLevel(2));
        }

        /// <summary>
        /// Event handler for when level 03 is selected.
        /// </summary>
        void OnLevel03Select(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               CurrentGame.createNewLevel(3));
        }

        /// <summary>
        /// Event handler for when level 04 is selected.
        /// </summary>
        void OnLevel04Select(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               CurrentGame.createNewLevel(4));
        }

        /// <summary>
        /// Handles Credits by building level 5 the same way as the numbered levels.
        /// </summary>
        void OnLevel05Select(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               CurrentGame.createNewLevel(5));
        }
        #endregion
    }
}
