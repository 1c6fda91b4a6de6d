using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace WindowsGame1
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        Texture2D bg;
        Vector2 screenpos, texturesize;
        int screenheight, screenwidth;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Texture2D apple;
        Texture2D role;
        Texture2D star;
        MyAudio audio;
        SpriteFont Font1;

        int score = 0;
        /// <summary>
        /// Number of segments in use in _snake; it matches the three placed in Initialize.
        /// </summary>
        int countsnake = 3;

        int fail = 0;
        int tempX = 0;
        int tempY = 0;
        /// <summary>
        /// Direction codes: 0 right, 1 left, 2 down, 3 up. It stays set when no key is held.
        /// </summary>
        int navigate = 0;

        public class snake
        {
            public int x;
            public int y;
        }

        public class fruits 
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Room for 100 segments at the start, grown as the snake eats; only the first countsnake
        /// are drawn or moved.
        /// </summary>
        snake[] _snake = new snake[100];
        fruits _fruit = new fruits();

        Random rnd = new Random();

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            audio = new MyAudio();

            Window.AllowUserResizing = true;
            // 1024 by 960 pixels, which is 16 by 15 cells of 64 pixels.
            graphics.PreferredBackBufferWidth = 32 * 32;
            graphics.PreferredBackBufferHeight = 32 * 30;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            for(int i=0;i<_snake.Length;i++)
                _snake[i] = new snake();

            // Keeps drawing until both coordinates are multiples of 64, so the apple lies on the
            // grid the snake moves on.
            do
            {
                _fruit.x = rnd.Next(0, graphics.GraphicsDevice.Viewport.Width);
                _fruit.y = rnd.Next(0, graphics.GraphicsDevice.Viewport.Height);
            } while (_fruit.x % 64 != 0 || _fruit.y % 64 != 0);           
            
			// Three segments in a row at y = 320, with the head rightmost so the default direction
			// moves away from the body.
			_snake[0].x = 320;
			_snake[1].x = 256;
			_snake[2].x = 192;
            _snake[0].y = _snake[1].y = _snake[2].y = 320;

            screenheight = GraphicsDevice.Viewport.Height;
            screenwidth = GraphicsDevice.Viewport.Width;
			screenpos = new Vector2(0,0);
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            bg = Content.Load<Texture2D>("field9");
			texturesize = new Vector2(0, bg.Height);
            apple = Content.Load<Texture2D>("apple");
            star = Content.Load<Texture2D>("star");
            role = Content.Load<Texture2D>("role");
            Font1 = Content.Load<SpriteFont>("SpriteFont1");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit

            GamePadState gamepadstate = GamePad.GetState(PlayerIndex.One);
            if (gamepadstate.Buttons.Back == ButtonState.Pressed)
                this.Exit();
            
            UpdateKey();

            if (_snake[0].x == _fruit.x && _snake[0].y == _fruit.y)
            {
                score += 10;               
                countsnake++;         
                if (countsnake > _snake.Length)
                {
                    Array.Resize(ref _snake, countsnake);
                    _snake[countsnake-1] = new snake();
                }
                // The new tail starts on top of the old tail and separates on the next movement
                // step.
                _snake[countsnake-1].x = _snake[countsnake-2].x;
                _snake[countsnake-1].y = _snake[countsnake-2].y; 
                bool onSnake;
                // Redraws until the apple sits on the 64-pixel grid and on no segment.
                do
                {
                    onSnake = false;
                    _fruit.x = rnd.Next(0, graphics.GraphicsDevice.Viewport.Width);
                    _fruit.y = rnd.Next(0, graphics.GraphicsDevice.Viewport.Height);
                    for (int i = 0; i < countsnake; i++)
                    {
                        if (_fruit.x == _snake[i].x && _fruit.y == _snake[i].y)
                            onSnake = true;
                    }
                } while ((_fruit.x % 64 != 0 || _fruit.y % 64 != 0) || onSnake);
                audio.PlaySound("haha");
            }

            // The movement step runs only on the update that reaches or passes a multiple of 100 ms
            // of total game time, for example at 1.300 s but not at 1.350 s.
            if (gameTime.TotalGameTime.TotalMilliseconds % 100 < gameTime.ElapsedGameTime.TotalMilliseconds)
            {
                fail = 0;
                tempX = 0;
                tempY = 0;
                int width = graphics.GraphicsDevice.Viewport.Width;
                int height = graphics.GraphicsDevice.Viewport.Height;               

                switch (navigate)
                {
                    case 0: tempX += 64; break;                       
                    case 1: tempX -= 64; break;                      
                    case 2: tempY += 64; break;                       
                    case 3: tempY -= 64; break;                      
                }

                // Checks the head's next cell against every body segment at its current position,
                // so turning straight back onto segment 1 counts as a hit.
                for (int i = 1; i < countsnake; i++)
                {
                    if ((_snake[0].x + tempX == _snake[i].x) && (_snake[0].y + tempY == _snake[i].y))  fail++;
                }

                // The next head cell must be non-negative and less than the viewport size. With
                // a 1024 by 960 viewport, moving right from x = 960 gives 1024 and is blocked.
                if (!(_snake[0].x + tempX >= 0 && _snake[0].x + tempX < width && _snake[0].y + tempY >= 0 && _snake[0].y + tempY < height)) fail++;

                // On a blocked move nothing moves and the collision cue plays. The check repeats
                // every step until the direction changes.
                if (fail > 0)
                {
                    audio.PlaySound("soap60");
                }
                else
                {
                    // Shifts from tail to head so each segment takes its predecessor's old
                    // position before the head moves. A forward loop would copy the head into
                    // every segment.
                    for (int i = countsnake - 1; i > 0; i--)
                    {
                        _snake[i].x = _snake[i - 1].x;
                        _snake[i].y = _snake[i - 1].y;
                    }

                    switch (navigate)
                     {
                          case 0: _snake[0].x += 64; break;
                            case 1: _snake[0].x -= 64; break;
                            case 2: _snake[0].y += 64; break;
                        case 3: _snake[0].y -= 64; break;
                    }
                }
            }
            base.Update(gameTime);
        }
        
        public void UpdateKey()
        {
            KeyboardState key = Keyboard.GetState();

            // Keys are tested in the order Up, Down, Left, Right, and the first one held wins.
            if (key.IsKeyDown(Keys.Up))

            {
                navigate = 3;
                return;
            }

            if (key.IsKeyDown(Keys.Down))

            {
                navigate = 2;
                return;
            }

            if (key.IsKeyDown(Keys.Left))               
            {
                navigate = 1;
                return;
            }

            if (key.IsKeyDown(Keys.Right))

            {
                navigate = 0;
                return;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();
            spriteBatch.Draw(bg, new Vector2(0, 0), Color.White);
            for (int i = 0; i < countsnake;i++)
            {
                if (i == 0)
                    spriteBatch.Draw(role, new Vector2(_snake[i].x, _snake[i].y), Color.White);
                else
                    spriteBatch.Draw(star, new Vector2(_snake[i].x, _snake[i].y), Color.White);
                spriteBatch.Draw(apple, new Vector2(_fruit.x, _fruit.y), Color.White);
            }

            Vector2 Font1Pos = new Vector2(128, 64);
            string output3 = "score : " + score.ToString();
            // Half the measured size as origin centres the text on Font1Pos at scale 2.
            Vector2 FontOrigin3 = Font1.MeasureString(output3) / 2;
            spriteBatch.DrawString(Font1, output3, Font1Pos , Color.White, 0, FontOrigin3, 2.0f, SpriteEffects.None, 0); 
            spriteBatch.End();
            
            base.Draw(gameTime);
        }
    }
}
