/*
 * Presents the end-of-game summary: a title, a details image, the high score, the last score, and
 * a two-item menu to restart or return to the main menu. Choosing an item sets a pending flag and
 * starts a fade-out. Once the base reports the fade complete, Update raises QuitRequested or
 * RestartRequested and clears the flag. UpdateScoreInformation supplies the numbers shown and
 * raises the saved high score when the new score beats it. Each event is raised only if a handler
 * is attached.
 */
using System;
using System.Globalization;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TorvoDor.AstroSmash
{
    public class GameOverScreen : Screen
    {
        public int LastLevel;
        int score;
        int highScore;

        Vector2 titleTexturePosition;
        Texture2D titleTexture;

        SpriteFont font;

        Vector2 gameOverDetailsTexturePosition;
        Texture2D gameOverDetailsTexture;

        Vector2 scorePosition;

        Vector2 highScorePosition;

        bool canQuit;
        bool isRestartRequested;

        public GameOverScreen( TorvoDorGame game )
            : base( game )
        {
        }


        public override void InitializeAndLoadContent( )
        {
            // A new menu is built on each initialization, so calling this again replaces the
            // previous menu and its items.
            this.menu = new Menu( game );

            menu.MenuMoveSound = game.Content.Load<SoundEffect>( "Sound/MenuMove" );
            menu.Position = new Vector2( game.ScreenCoordinates2D.Center.X, 800f );

            MenuItem restartLevelMenuItem = new MenuItem( game, @"Images/MenuItemRestartLevelSelected", @"Images/MenuItemRestartLevel", null );
            MenuItem returnToMainMenuItem = new MenuItem( game, @"Images/MenuItemReturnToMainSelected", @"Images/MenuItemReturnToMain", null );

            returnToMainMenuItem.Click += returnToMainMenuItem_Click;
            restartLevelMenuItem.Click += restartLevelMenuItem_Click;

            this.menu.Add( restartLevelMenuItem );
            this.menu.Add( returnToMainMenuItem );

            titleTexture = game.Content.Load<Texture2D>( @"Images/GameOverScreenTitle" );
            gameOverDetailsTexture = game.Content.Load<Texture2D>( @"Images/GameOverDetails" );
            font = game.Content.Load<SpriteFont>( @"Fonts/GameOverScoreDetailsFont" );

            titleTexturePosition = new Vector2( game.ScreenCoordinates2D.Center.X - titleTexture.Width / 2 * game.GameScaleVector2.X,
               250f * game.GameScaleVector2.Y );
            gameOverDetailsTexturePosition = new Vector2( game.ScreenCoordinates2D.Center.X - gameOverDetailsTexture.Width / 2 * game.GameScaleVector2.X,
                450f * game.GameScaleVector2.Y );

            // Both numbers sit to the right of the details image's left edge. The high score is
            // 600 by 52 scaled units in, and the score shares its X and sits 73 scaled units
            // lower.
            highScorePosition = new Vector2( gameOverDetailsTexturePosition.X + 600f * game.GameScaleVector2.X,
                gameOverDetailsTexturePosition.Y + 52f * game.GameScaleVector2.Y );
            scorePosition = new Vector2( highScorePosition.X, highScorePosition.Y + 73f * game.GameScaleVector2.Y );
            base.InitializeAndLoadContent( );

            this.FadeTexture = game.Content.Load<Texture2D>( @"Images/MainScreenFadeTexture" );
            this.FadeTexturePosition = new Vector2( 209f * game.GameScaleVector2.X,
                122f * game.GameScaleVector2.Y );

        }

        public override void Update( GameTime gameTime )
        {
            if ( CanUpdate )
            {
                this.menu.Update( gameTime );

                base.Update( gameTime );

                // After the fade operation if there is a request to quit the game quit, otherwise if a restart request respawn the game
                if ( this.IsFadeOperationComplete )
                {
                    // QuitRequest
                    if ( this.canQuit )
                    {
                        // The flag is cleared before the event is raised, so later frames that
                        // still see the fade complete do not raise it again.
                        this.canQuit = false;
                        if ( QuitRequested != null )
                            QuitRequested( this, new EventArgs( ) );
                        // Returning here means a quit takes precedence if both flags were set; the
                        // restart flag then stays pending.
                        return;
                    }

                    // Restart request
                    if ( this.isRestartRequested )
                    {
                        // As with quit, the flag is cleared first so that the restart event fires
                        // once per request.
                        isRestartRequested = false;
                        if ( RestartRequested != null )
                            RestartRequested( this, new EventArgs( ) );
                    }
                }
            }
        }

        public override void Draw( GameTime gameTime )
        {
            if ( CanDraw )
            {
                game.SpriteBatch.Begin( );

                // Title
                game.SpriteBatch.Draw( this.titleTexture, titleTexturePosition
                            , null, Color.White, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 1f );


                game.SpriteBatch.Draw( this.gameOverDetailsTexture, gameOverDetailsTexturePosition
                                , null, Color.White, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 1f );

                // Score
                this.game.SpriteBatch.DrawString( this.font, highScore.ToString( "N0", CultureInfo.InvariantCulture ), highScorePosition
                               , Color.White, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 1f );

                // N0 with the invariant culture adds comma group separators and no decimals, so
                // 1234567 is drawn as 1,234,567 whatever the device locale.
                this.game.SpriteBatch.DrawString( this.font, score.ToString( "N0", CultureInfo.InvariantCulture ), scorePosition
                               , Color.White, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 1f );
                game.SpriteBatch.End( );

                // The menu is drawn after this batch has ended, so it is rendered after the title
                // and score.
                this.menu.Draw( gameTime );

                base.Draw( gameTime );
            }
        }

        public void UpdateScoreInformation( int score )
        {
            // Requires the game to be an AstroSmashGame, because the saved high score is read from
            // its PreviousSaveGameData.
            AstroSmashGame astroSmashGame = game as AstroSmashGame;

            // Only a strictly higher score replaces the saved value. With 5000 saved, a score of
            // 6200 shows 6200 in both fields, while 4000 leaves 5000 as the high score. Only the
            // in-memory save data changes here.
            if ( astroSmashGame.PreviousSaveGameData.HighScore < score )
            {
                astroSmashGame.PreviousSaveGameData.HighScore = score;

            }

            this.highScore = astroSmashGame.PreviousSaveGameData.HighScore;
            this.score = score;
        }
        private void returnToMainMenuItem_Click( object sender, EventArgs e )
        {
            // The request is only recorded here; the event is raised from Update after the
            // fade-out completes.
            canQuit = true;
            this.DoFadeOut( );
        }
        void restartLevelMenuItem_Click( object sender, EventArgs e )
        {
            isRestartRequested = true;
            this.DoFadeOut( );
        }

        public event EventHandler QuitRequested;
        public event EventHandler RestartRequested;

    }
}
