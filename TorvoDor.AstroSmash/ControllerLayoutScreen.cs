/*
 * Shows a controller layout picture with a title and a go-back hint, and asks to exit when the
 * go-back input is pressed. Content loading works out scaled, horizontally centred positions once.
 * Update checks the input only while the base says the screen can update. Draw renders the
 * background, title and hint in one sprite batch and then lets the base draw.
 */
using System;
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TorvoDor.AstroSmash
{
    public class ControllerLayoutScreen : Screen
    {
        // Declarations
        private Vector2 titleTexturePosition;
        private Texture2D titleTexture;

        private Vector2 goBackTexturePosition;
        private Texture2D goBackTexture;

        public ControllerLayoutScreen(TorvoDorGame game)
            : base(game)
        {

        }
        public override void InitializeAndLoadContent()
        {
            // Title
            titleTexture = game.Content.Load<Texture2D>( @"Images/ControllerLayoutScreenTitle" );

            // Centres the title horizontally. The width is halved in integer arithmetic before
            // scaling, so a 401-pixel-wide texture counts as 200, and the scaled half width is
            // taken from the screen centre.
            titleTexturePosition = new Vector2( game.ScreenCoordinates2D.Center.X - titleTexture.Width / 2 * game.GameScaleVector3.X,
                150f * game.GameScaleVector3.Y );
            // ControllerLayout
            this.backgroundTexture = game.Content.Load<Texture2D>( @"Images/ControllerLayout" );
            // The controller image is stored as the base background texture so that
            // DrawBackgroundTexture renders it; it is centred with the same formula as the title.
            backgroundTexturePosition = new Vector2( game.ScreenCoordinates2D.Center.X - backgroundTexture.Width / 2 * game.GameScaleVector3.X
                , 325f * game.GameScaleVector3.Y );
            // Texts
            goBackTexture = game.Content.Load<Texture2D>( @"Images/GoBack" );

            // Fixed design coordinates multiplied per axis by the 2D game scale keep the hint in
            // the same relative spot at any resolution.
            goBackTexturePosition = new Vector2( 1468f * game.GameScaleVector2.X,
                875f * game.GameScaleVector2.Y );


            // The fade texture and position are assigned after the base initialization, so these
            // are the values left in place when this method returns.
            base.InitializeAndLoadContent( );

            this.FadeTexture = game.Content.Load<Texture2D>( @"Images/MainScreenFadeTexture" );
            this.FadeTexturePosition = new Vector2( 209f * game.GameScaleVector2.X,
                122f * game.GameScaleVector2.Y );

        }
        public override void Update( GameTime gameTime )
        {
            if ( CanUpdate )
            {
                // The go-back check runs before base.Update, so the exit request is raised in the
                // same frame the input is seen.
                if ( InputHelper.IsGoBackPressed )
                {
                    this.OnExitRequested( true );
                }

                base.Update( gameTime );
            }
        }
        public override void Draw( GameTime gameTime )
        {
            if ( CanDraw )
            {
                game.SpriteBatch.Begin( );

                this.DrawBackgroundTexture( );

                // Title
                game.SpriteBatch.Draw( this.titleTexture, titleTexturePosition
                            , null, Color.White, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 1f );


                // The hint uses layer depth 0 and the title uses 1. With the default Begin() sort
                // mode, sprites are drawn in call order and depth has no effect on that order.
                game.SpriteBatch.Draw( this.goBackTexture, goBackTexturePosition
                                , null, Color.White, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 0 );

                game.SpriteBatch.End( );

                base.Draw( gameTime );
            }
        }

        /// <summary>
        /// Exits only while the screen is transitioning on; in any other state the click does
        /// nothing.
        /// </summary>
        private void continueMenuItem_Click( object sender, EventArgs e )
        {
            if ( this.State == ScreenState.TransitionOn )
            {
                this.OnExitRequested( true );
            }
        }

    }
}
