// The game's own physics rules on the replacement engine: standing and jumping, black holes, the
// gravity gun, removal from the world and the fresh world of each level.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BHG.GameData;
using BHG.System;
using GameStateManagement;
using Xunit;

namespace PlatformGame.Tests
{
    [Collection("game")]
    public class PhysicsTests
    {
        readonly GameFixture game;

        public PhysicsTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ThePlayerOnAFloorCanJumpAndInTheAirCannot()
        {
            Level04 level = game.Landed(out GamePlayer player);
            Assert.Equal(1, player.Contacts);

            level.HandleInput(GameFixture.Press(Keys.Up), game.Time());
            Assert.Equal(20, player.body.LinearVelocity.Y, 3);
            Assert.True(player.DoJump());
            Assert.False(player.DoJump());

            game.FramesUntil(() => !player.CanJump());
            Assert.Equal(0, player.Contacts);
            float velocity = player.body.LinearVelocity.Y;
            level.HandleInput(GameFixture.Press(Keys.Up), game.Time());
            Assert.Equal(velocity, player.body.LinearVelocity.Y);
            Assert.False(player.DoJump());

            game.FramesUntil(() => player.CanJump());
            Assert.Equal(1, player.Contacts);
        }

        [Fact]
        public void TheBlackHoleGunPullsLooseBodiesFiresOnlyWhenRechargedAndEnds()
        {
            Level04 level = game.Landed(out GamePlayer player);
            List<AbstractObject> objects = GameFixture.Field<List<AbstractObject>>(level, "objectsOnMap");
            // Under the player's floor: the hole pulls everything, the player too, who is only kept
            // from it by the floor.
            Vector2 target = player.Position - new Vector2(0, 20);
            CubeObject crate = new CubeObject(target - new Vector2(5, 0), new Vector2(1, 1), true, player.Model);

            level.HandleInput(game.Mouse(level, target, false, false, true), game.Time());
            BlackHoleGunObject hole = objects.OfType<BlackHoleGunObject>().Single();
            Assert.Equal(target.X, hole.Position.X, 0);

            // Pulled sideways into the hole, which ends at the hit, well before its second.
            game.Frames(3);
            Assert.True(crate.body.LinearVelocity.X > 1);
            game.FramesUntil(() => !objects.Contains(hole), 30);

            // Clicks while recharging do nothing.
            level.HandleInput(game.Mouse(level, target, false, false, true), game.Time());
            Assert.Empty(objects.OfType<BlackHoleGunObject>());

            // Recharged after 5 s, a hole that hits nothing ends after a second, its body with it.
            crate.doRemove();
            game.Frames(300);
            level.HandleInput(game.Mouse(level, target, false, false, true), game.Time());
            hole = objects.OfType<BlackHoleGunObject>().Single();
            game.Frames(55);
            Assert.Contains(hole, objects);
            game.Frames(10);
            Assert.DoesNotContain(hole, objects);
            Assert.DoesNotContain(hole.body, PhysicsEngine.Instance.gameWorld.BodyList);
            Assert.Null(GameFixture.Field<BlackHoleGunObject>(level, "BlackHole"));
        }

        [Fact]
        public void ABlackHolePullsWithTheInverseSquareOfTheDistance()
        {
            Level04 level = game.Landed(out GamePlayer player);
            level.HandleInput(game.Mouse(level, player.Position + new Vector2(0, 20), false, false, true), game.Time());
            BlackHoleGunObject hole = GameFixture.Field<BlackHoleGunObject>(level, "BlackHole");
            CubeObject near = new CubeObject(hole.Position - new Vector2(4, 0), new Vector2(1, 1), true, player.Model);
            CubeObject far = new CubeObject(hole.Position + new Vector2(8, 0), new Vector2(1, 1), true, player.Model);

            // Twice as far, a quarter of the pull (a 1/r law would give half).
            game.Frames(1);
            Assert.InRange(near.body.LinearVelocity.X / -far.body.LinearVelocity.X, 3.8f, 4.2f);
            near.doRemove();
            far.doRemove();
        }

        [Fact]
        public void TheGravityGunDragsALooseBodyButNeverThePlayer()
        {
            Level04 level = game.Landed(out GamePlayer player);
            Vector2 start = player.Position + new Vector2(-3, 10);
            CubeObject crate = new CubeObject(start, new Vector2(2, 2), true, player.Model);

            level.HandleInput(game.Mouse(level, player.Position, true, false), game.Time());
            Assert.False(GameFixture.Field<bool>(level, "GravityGunHeld"));
            level.HandleInput(game.Mouse(level, player.Position, false, true), game.Time());

            level.HandleInput(game.Mouse(level, crate.Position, true, false), game.Time());
            Assert.True(GameFixture.Field<bool>(level, "GravityGunHeld"));

            // Held against gravity and dragged to the cursor. The level steps on this mouse alone,
            // as the screen manager's input is the real one, whose button is up.
            Vector2 target = start + new Vector2(-4, 4);
            for (int i = 0; i < 90; i++)
            {
                level.HandleInput(game.Mouse(level, target, true, true), game.Time());
                level.Update(game.Time(), false, false);
            }
            Assert.True(Vector2.Distance(target, crate.Position) < 1);

            level.HandleInput(game.Mouse(level, target, false, true), game.Time());
            Assert.False(GameFixture.Field<bool>(level, "GravityGunHeld"));
            Assert.Empty(PhysicsEngine.Instance.gameWorld.JointList);
            game.Frames(30);
            Assert.True(crate.Position.Y < target.Y - 1);
        }

        [Fact]
        public void EachLevelStartsInAFreshWorld()
        {
            Level04 level = game.Start(new Level04());
            int bodies = PhysicsEngine.Instance.gameWorld.BodyList.Count;
            GamePlayer player = GameFixture.Field<GamePlayer>(level, "player");

            // Falling restarts the level; the old bodies are not carried over.
            player.Position = new Vector2(10, -60);
            game.FramesUntil(() => game.Top<Level04>() != null && game.Top<Level04>() != level);
            Assert.Equal(bodies, PhysicsEngine.Instance.gameWorld.BodyList.Count);
            Assert.DoesNotContain(player.body, PhysicsEngine.Instance.gameWorld.BodyList);
            Assert.Equal(new Vector2(0, -20), PhysicsEngine.Instance.Gravity);
        }
    }
}
