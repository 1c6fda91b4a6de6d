using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace WindowsGame1.Tests
{
    /// <summary>
    /// The real Game1, with Update reachable at a chosen total game time.
    /// </summary>
    class TestGame : Game1
    {
        public void Step(double seconds)
        {
            Update(new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1.0 / 60)));
        }
    }

    /// <summary>
    /// One test for each part of play. Each test starts a new game and runs its first frame, as Program.Main does.
    /// The games are not disposed: disposing one shuts MonoGame's audio down for the whole process.
    /// </summary>
    public class GameTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly TestGame game = new TestGame();

        public GameTests()
        {
            // A fixed seed keeps the first apple off the snake's path in these tests.
            Set("rnd", new Random(1));
            game.RunOneFrame();
        }

        object Get(string name)
        {
            return typeof(Game1).GetField(name, Private).GetValue(game);
        }

        void Set(string name, object value)
        {
            typeof(Game1).GetField(name, Private).SetValue(game, value);
        }

        Game1.snake[] Snake { get { return (Game1.snake[])Get("_snake"); } }
        Game1.fruits Fruit { get { return (Game1.fruits)Get("_fruit"); } }

        /// <summary>
        /// x, y of each segment in use, head first.
        /// </summary>
        int[] Segments()
        {
            var xy = new List<int>();
            for (int i = 0; i < (int)Get("countsnake"); i++)
                xy.AddRange(new[] { Snake[i].x, Snake[i].y });
            return xy.ToArray();
        }

        /// <summary>
        /// Names of the cues played so far; the game never updates the engine, so none is dropped.
        /// </summary>
        string[] Cues()
        {
            object audio = Get("audio");
            var engine = (AudioEngine)audio.GetType().GetField("ae", Private).GetValue(audio);
            var cues = (List<Cue>)typeof(AudioEngine).GetField("ActiveCues", Private).GetValue(engine);
            return cues.ConvertAll(c => c.Name).ToArray();
        }

        void AssertAppleOnGridInView()
        {
            Assert.InRange(Fruit.x, 0, 1023);
            Assert.InRange(Fruit.y, 0, 959);
            Assert.Equal(0, Fruit.x % 64);
            Assert.Equal(0, Fruit.y % 64);
        }

        [Fact]
        public void StartShowsThreeSegmentsAnAppleOnTheGridAndScoreZero()
        {
            Assert.Equal(new Rectangle(0, 0, 1024, 960), game.GraphicsDevice.Viewport.Bounds);
            Assert.Equal(new[] { 320, 320, 256, 320, 192, 320 }, Segments());
            AssertAppleOnGridInView();
            Assert.Equal(0, Get("score"));
        }

        [Fact]
        public void StepOnWholeTenthsMovesEachSegmentIntoItsPredecessorsPlace()
        {
            game.Step(1.35);
            Assert.Equal(new[] { 320, 320, 256, 320, 192, 320 }, Segments());
            game.Step(1.3);
            Assert.Equal(new[] { 384, 320, 320, 320, 256, 320 }, Segments());
            // After 30000 fixed steps of 166667 ticks the frame falls 1 ms past the tenth.
            game.Step(500.001);
            Assert.Equal(new[] { 448, 320, 384, 320, 320, 320 }, Segments());
        }

        [Fact]
        public void FirstHeldArrowSteersAndTheDirectionStaysWhenNoneIsHeld()
        {
            MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
            setKeys.Invoke(null, new object[] { new List<Keys> { Keys.Left, Keys.Up } });
            game.Step(1.3);
            Assert.Equal(new[] { 320, 256, 320, 320, 256, 320 }, Segments());
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            game.Step(1.4);
            Assert.Equal(new[] { 320, 192, 320, 256, 320, 320 }, Segments());
        }

        [Fact]
        public void EatingScoresGrowsTheTailAndPutsANewAppleOffTheSnake()
        {
            Fruit.x = 320;
            Fruit.y = 320;
            game.Step(1.35);
            Assert.Equal(10, Get("score"));
            Assert.Equal(new[] { 320, 320, 256, 320, 192, 320, 192, 320 }, Segments());
            AssertAppleOnGridInView();
            for (int i = 0; i < 4; i++)
                Assert.False(Fruit.x == Snake[i].x && Fruit.y == Snake[i].y);
            Assert.Equal(new[] { "haha" }, Cues());
            // A snake that fills the starting array of 100 still grows.
            Set("countsnake", 100);
            Fruit.x = 320;
            Fruit.y = 320;
            game.Step(1.35);
            Assert.Equal(101, Get("countsnake"));
        }

        [Theory]
        [InlineData(960, 320, 0, 1024)] // right into the right edge
        [InlineData(960, 320, 0, 1000)] // right into the edge of a window resized off the grid
        [InlineData(320, 0, 3, 1024)] // up into the top edge
        [InlineData(320, 320, 1, 1024)] // straight back onto segment 1
        public void BlockedMoveKeepsTheSnakeAndPlaysTheCollisionCue(int x, int y, int direction, int width)
        {
            game.GraphicsDevice.Viewport = new Viewport(0, 0, width, 960);
            for (int i = 0; i < 3; i++)
            {
                Snake[i].x = x - 64 * i;
                Snake[i].y = y;
            }
            Set("navigate", direction);
            int[] before = Segments();
            game.Step(1.3);
            Assert.Equal(before, Segments());
            Assert.Equal(new[] { "soap60" }, Cues());
        }
    }
}
