// Each level and the credits, loaded on the built content and played by one of their own rules.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using BHG.GameData;
using BHG.System;
using GameStateManagement;
using Xunit;

namespace PlatformGame.Tests
{
    /// <summary>
    /// Tests of the "game" collection share one GameFixture, and xUnit runs a collection's tests
    /// one at a time, so they never drive the game at once.
    /// </summary>
    [Collection("game")]
    public class LevelTests
    {
        /// <summary>
        /// The shared fixture through which each test starts screens, steps frames and reads
        /// private fields.
        /// </summary>
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Reads the level's private field "player" by its name, so renaming that field breaks
        /// every test using this helper.
        /// </summary>
        static GamePlayer Player(GameplayScreen level)
        {
            return GameFixture.Field<GamePlayer>(level, "player");
        }

        [Fact]
        public void Level1OpensTheBlackHolePastX80WhichLoadsLevel2()
        {
            Level01 level = game.Start(new Level01());
            List<AbstractObject> objects = GameFixture.Field<List<AbstractObject>>(level, "objectsOnMap");
            // Baseline count of objectsOnMap; the 30 idle frames below must leave it unchanged, so
            // nothing is added before the player crosses X 80.
            int count = objects.Count;
            game.Frames(30);
            Assert.Equal(count, objects.Count);

            // X 81 is just past the trigger: a single frame sets both flags and adds exactly one
            // object.
            Player(level).Position = new Vector2(81, 20);
            game.Frames(1);
            Assert.True(GameFixture.Field<bool>(level, "blackHole"));
            Assert.True(GameFixture.Field<bool>(level, "cameraMove"));
            Assert.Equal(count + 1, objects.Count);

            // The hole grows, swallows the barrier and the camera dives in: level 2 follows.
            game.FramesUntil(() => game.Top<Level02>() != null, 1500);
            // objects still refers to level 1's list, which ends below its starting count once the
            // swallowed objects leave it.
            Assert.True(objects.Count < count);
            // Level 1 and the loading are gone: Level02 is the only screen left.
            Assert.Single(game.Manager.GetScreens());
        }

        [Fact]
        public void Level2GivesTheWeaponLeftOfX0AndRestartsBelowYMinus30()
        {
            Level02 level = game.Start(new Level02());
            CubeObject weapon = GameFixture.Field<CubeObject>(level, "weaponObject");
            GamePlayer player = Player(level);
            // The gun starts disallowed and is allowed only some time after the weapon is taken.
            Assert.False(GameFixture.Field<bool>(level, "blackHoleGunAllowed"));

            // Past its 20th frame the shrinking hole's pull has weakened to nothing; it never
            // pushes a body away.
            game.Frames(40);
            // A loose 1×1 crate at (1, 30) borrowing the weapon's model; it is removed right after
            // the check so it cannot disturb the rest of the test.
            CubeObject crate = new CubeObject(new Vector2(1, 30), new Vector2(1, 1), true, weapon.Model);
            game.Frames(1);
            Assert.True(crate.body.LinearVelocity.X >= 0, "pushed away at " + crate.body.LinearVelocity.X);
            crate.doRemove();

            // Once the shrinking black hole is gone and the bodies it threw have expired.
            game.FramesUntil(() => !GameFixture.Field<bool>(level, "blackHole"));
            game.Frames(300);
            // X -2 is left of 0: within two frames the weapon is marked REMOVED and its body has
            // left the physics world.
            player.Position = new Vector2(-2, 6);
            game.Frames(2);
            Assert.Equal(State.REMOVED, weapon.state);
            Assert.DoesNotContain(weapon.body, PhysicsEngine.Instance.gameWorld.BodyList);
            // Permission for the gun lags behind the pickup, so the flag is checked only after
            // another 300 frames.
            game.Frames(300);
            Assert.True(GameFixture.Field<bool>(level, "blackHoleGunAllowed"));

            // Y -31 is under the -30 limit; the restart shows as a Level02 instance other than
            // this one, told apart by reference.
            player.Position = new Vector2(10, -31);
            game.FramesUntil(() => game.Top<Level02>() != level && game.Top<Level02>() != null);
        }

        [Fact]
        public void Level2TheAirbusRideLoadsLevel3()
        {
            Level02 level = game.Start(new Level02());
            GamePlayer player = Player(level);
            GraphicObject airbus = GameFixture.Field<GraphicObject>(level, "airbusObject");
            game.FramesUntil(() => !GameFixture.Field<bool>(level, "blackHole"));

            // Boarding turns the airbus, then it flies off in depth with the player.
            player.Position = new Vector2(362, 140);
            // A negative Z speed marks the departure, waited on for up to 1200 frames.
            game.FramesUntil(() => airbus.SpeedPerSecond.Z < 0, 1200);
            // While flying, the player's depth is kept 18 below the airbus's.
            Assert.Equal(airbus.Depth - 18, player.Depth);
            game.FramesUntil(() => game.Top<Level03>() != null, 700);
        }

        [Fact]
        public void Level3JumpsFromThePlaneAndLoadsLevel4PastX440()
        {
            Level03 level = game.Start(new Level03());
            GamePlayer player = Player(level);
            GraphicObject airbus = GameFixture.Field<GraphicObject>(level, "airbusObject");

            // Riding the plane, then thrown off it.
            game.Frames(60);
            // While riding, the player's X follows the airbus at an offset of 30, compared to 3
            // decimal places.
            Assert.Equal(airbus.Position.X + 30, player.Position.X, 3);
            game.FramesUntil(() => GameFixture.Field<bool>(level, "skokZLetadla"), 1000);

            // 441 is just past the X 440 trigger.
            player.Position = new Vector2(441, 60);
            game.FramesUntil(() => game.Top<Level04>() != null);
        }

        [Fact]
        public void Level4RestartsOnAFallAndLoadsTheCreditsPastX230()
        {
            Level04 level = game.Start(new Level04());
            // Y -51 puts the player below the level; the fall reloads Level04 as a new instance.
            Player(level).Position = new Vector2(60, -51);
            game.FramesUntil(() => game.Top<Level04>() != level && game.Top<Level04>() != null);

            // Only the new level remains: the old one and the loading screen are gone.
            Assert.Single(game.Manager.GetScreens());
            level = game.Top<Level04>();
            // The new instance is waited on until it is active, so the move to X 231 is made on a
            // level that is updating.
            game.FramesUntil(() => level.IsActive);
            Player(level).Position = new Vector2(231, 30);
            game.FramesUntil(() => game.Top<Credits>() != null);
        }

        [Fact]
        public void Level4DoorsKillOnlyWhileMovingDown()
        {
            Level04 level = game.Start(new Level04());
            CubeObject door = GameFixture.Field<List<CubeObject>>(level, "doors")[0];
            game.FramesUntil(() => door.SpeedPerSecond.Y > 0);

            // Beside the door at X 20 while it rises, then it turns and comes down.
            GamePlayer player = Player(level);
            // The player is put back at (21.6, 5) every frame, so only the door's own motion
            // decides when he dies; the restart's loading screen ends the wait.
            game.FramesUntil(() =>
            {
                player.Position = new Vector2(21.6f, 5);
                return game.Top<LoadingScreen>() != null;
            });
            // At the moment of death the door is moving down, not rising.
            Assert.True(door.SpeedPerSecond.Y < 0);
            game.FramesUntil(() => game.Top<Level04>() != null && game.Top<Level04>() != level);
        }

        [Fact]
        public void Level4RevealsHiddenPlatformsNearThePlayer()
        {
            Level04 level = game.Start(new Level04());
            List<CubeObject> hidden = GameFixture.Field<List<CubeObject>>(level, "hidenCubeObjects");
            Assert.All(hidden, platform => Assert.True(platform.Hide));

            // From (62, -20) one frame reveals the last three platforms of the list and keeps the
            // first two hidden.
            Player(level).Position = new Vector2(62, -20);
            game.Frames(1);
            Assert.Equal(new[] { false, false, true, true, true }, hidden.Select(platform => platform.Hide));
        }

        [Fact]
        public void TheCreditsPlayTheirOwnMusicOverTheScene()
        {
            // The credits are started on top of a running Level04.
            game.Start(new Level04());
            game.Start(new Credits());
            game.Frames(30);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            // The credits' own song is identified by its name after 30 frames.
            Assert.Equal("13 Overpass 90 Master", MediaPlayer.Queue.ActiveSong.Name);
        }
    }
}
