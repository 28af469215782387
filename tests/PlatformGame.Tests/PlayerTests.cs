// The player's walk clip and footsteps, driven by his speed.
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using BHG.GameData;
using BHG.System;
using Xunit;

namespace PlatformGame.Tests
{
    [Collection("game")]
    public class PlayerTests
    {
        readonly GameFixture game;

        public PlayerTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Walks the player at the given speed for the given frames from the start of the walk
        /// clip, without moving him, and returns the footsteps heard.
        /// </summary>
        static int Walk(GamePlayer player, float speed, int frames)
        {
            player.AnimationPlayer.StartClip(((SkinnedModel.SkinningData)player.Model.Tag).AnimationClips["walk"]);
            int steps = 0;
            for (int i = 0; i < frames; i++)
            {
                player.body.LinearVelocity = new Vector2(speed, 0);
                GameTime gameTime = new GameTime(TimeSpan.Zero, GameFixture.Step);
                player.Update(gameTime);
                if (player.stepSound(gameTime))
                    steps++;
            }
            return steps;
        }

        [Fact]
        public void TheWalkClipAndTheFootstepsKeepPaceWithTheSpeed()
        {
            game.Landed(out GamePlayer player);

            // At rest nothing plays.
            Matrix[] rest = (Matrix[])player.AnimationPlayer.GetSkinTransforms().Clone();
            Assert.Equal(0, Walk(player, 0, 300));
            Assert.Equal(rest, player.AnimationPlayer.GetSkinTransforms());

            // Half the speed for twice the time reaches the same pose; the legs move.
            Walk(player, 12.5f, 20);
            Matrix[] slow = (Matrix[])player.AnimationPlayer.GetSkinTransforms().Clone();
            Walk(player, 25f, 10);
            Assert.Equal(slow, player.AnimationPlayer.GetSkinTransforms());
            Assert.NotEqual(rest, slow);

            // Footsteps: one each half clip of animation time, so twice as many at twice the speed.
            player.StepTimer = 0.5f;
            int slowSteps = Walk(player, 12.5f, 120);
            player.StepTimer = 0.5f;
            int fastSteps = Walk(player, 25f, 120);
            Assert.Equal(5, slowSteps);
            Assert.Equal(10, fastSteps);

            // In the air the timer runs but no step sounds.
            player.Contacts = 0;
            Assert.Equal(0, Walk(player, 25f, 120));
            player.Contacts = 1;
        }
    }
}
