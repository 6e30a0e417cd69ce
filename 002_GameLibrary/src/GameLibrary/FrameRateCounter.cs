/*
 * Measures frames per second. Draw counts each call. Once the game time that Update accumulates
 * passes one second, Update stores that count as the rate and restarts the count. Draw also
 * rewrites a reused text buffer with the latest rate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace GameLibrary
{
    public class FrameRateCounter : DrawableGameComponent
    {
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;
        StringBuilder str;

        public FrameRateCounter(Game game) : base(game)
        {
            content = new ContentManager(game.Services, "Content");

            str = new StringBuilder("fps: {0}", frameRate);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = content.Load<SpriteFont>("Fonts/Font");
        }

        protected override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of zeroing keeps the surplus, so 1.016 s becomes
                // 0.016 s and the measuring windows do not drift.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++;

            // Clearing the builder in place reuses its buffer rather than building a new string
            // each frame.
            str.Remove(0, str.Length);
            str.AppendFormat("fps: {0}", frameRate);
        }
    }
}
