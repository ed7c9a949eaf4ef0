/*
 * Manages the missiles on screen. It launches each missile with a smoke trail and a fire trail,
 * moves them every frame, removes them once they leave the screen, and reports whether a missile's
 * centre point falls inside a 2D box or a 3D sphere. The trails live in a separate
 * SmokeTrailManager, which this manager updates, draws and clears along with its own objects.
 * Object caching is switched on for the base manager, and ResetState gives a missile its texture,
 * launch sound instance and speed, and clears its trails. Pause, Resume and Stop act on each
 * missile's sound instance before the base call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.AstroSmash
{
    public sealed class MissileManager : GameObjectManager2D
    {

        // Declarations

        SmokeTrailManager smokeTrailManager;

        public MissileManager( TorvoDorGame game, ScreenCoordinates screenCoordinates )
            : base( game, screenCoordinates, typeof( MissileObject ) )
        {
            smokeTrailManager = new SmokeTrailManager( game );
            UseGameObjectCaching = true;
        }

        public override void Remove( GameObject gameObject )
        {
            MissileObject missileObject = gameObject as MissileObject;
            // Requires both trails to be set, as FireMissile does. They are only flagged here and
            // are removed later by the trail manager.
            missileObject.SmokeTrail.DeleteOnNextUpdate = true;
            missileObject.FireTrail.DeleteOnNextUpdate = true;
            base.Remove( gameObject );
        }
        public override void RemoveAll()
        {
            // Trails are cleared along with the missiles, so none outlive them.
            smokeTrailManager.RemoveAll( );
            base.RemoveAll( );
        }

        public override void Draw( GameTime gameTime )
        {
            if ( status == ManagerStatus.Running )
            {
                game.SpriteBatch.Begin( );

                // Each missile is drawn at its position, rotated about its top-left corner (origin
                // zero) and scaled by its own ObjectScale.
                foreach ( GameObject2D item in gameObjects )
                {
                    game.SpriteBatch.Draw( item.Texture, item.Position
                        , null, Color.White, item.Rotation, Vector2.Zero, item.ObjectScale, SpriteEffects.None, 1f );
                }

                game.SpriteBatch.End( );

                // Trails are drawn after the missiles' batch has ended, so they render after the
                // missiles.
                smokeTrailManager.Draw( gameTime );
            }
        }
        public override void Update( GameTime gameTime )
        {
            // The base update runs first; the movement below still happens only while the manager
            // is running.
            base.Update( gameTime );
            if ( status == ManagerStatus.Running )
            {
                // Iterating from the end keeps the indices of unvisited items valid if Remove
                // takes the current missile out of the list.
                for ( int i = this.gameObjects.Count - 1; i >= 0; i-- )
                {
                    MissileObject missileObject = gameObjects[i] as MissileObject;
                    if ( missileObject != null )
                    {
                        // Movement is per frame, not per elapsed time. Each axis advances by
                        // direction times speed, so direction (0.6, -0.8) at speed 15 moves 9
                        // right and 12 up on screen.
                        missileObject.Position = new Vector2( missileObject.Position.X + missileObject.Direction.X * missileObject.Velocity.X
                            , missileObject.Position.Y + missileObject.Direction.Y * missileObject.Velocity.Y );

                        if ( missileObject.IsOnScreen == false )
                        {
                            this.Remove( missileObject );
                            // The launch sound instance is disposed once its missile leaves the
                            // screen; instances that are already disposed are skipped.
                            if ( !missileObject.MissileSoundEffectInstance.IsDisposed )
                                missileObject.MissileSoundEffectInstance.Dispose( );
                        }
                    }
                }

                smokeTrailManager.Update( gameTime );
            }
        }

        public override void Resume( )
        {
            MissileObject missileObject;
            foreach ( GameObject item in gameObjects )
            {
                missileObject = item as MissileObject;
                if ( missileObject != null )
                {
                    // Volume is reapplied from the current sound level before resuming, so a level
                    // changed while paused takes effect; a level of 5 gives 0.5.
                    missileObject.MissileSoundEffectInstance.Volume = 0.1f * game.SoundLevel;
                    missileObject.MissileSoundEffectInstance.Resume( );
                }
            }
            base.Resume( );
        }
        public override void Pause( )
        {
            MissileObject missileObject;
            foreach ( GameObject item in gameObjects )
            {
                missileObject = item as MissileObject;
                if ( missileObject != null )
                {
                    missileObject.MissileSoundEffectInstance.Pause( );
                }
            }
            base.Pause( );
        }
        public override void Stop( )
        {
            MissileObject missileObject;
            foreach ( GameObject item in gameObjects )
            {
                missileObject = item as MissileObject;
                // Only instances that are not yet disposed are disposed, so calling Stop
                // repeatedly skips the ones already handled.
                if ( missileObject != null && !missileObject.MissileSoundEffectInstance.IsDisposed )
                {
                    missileObject.MissileSoundEffectInstance.Dispose( );
                }
            }
            base.Stop( );
        }

        public void FireMissile( MissileObject missileObject )
        {
            // A null missile, or a manager that cannot take more items, makes this call do
            // nothing: no trails are created and nothing is added.
            if ( missileObject != null && this.CanAddItem )
            {
                // Both trails start at the missile's right edge, halfway down, using the unrotated
                // scaled texture size; a 40x10 texture at (100,200) with scale 1 gives (140,205).
                Vector2 relativeParticleEngineOrigin = new Vector2( missileObject.Position.X + missileObject.Texture.Width * game.GameScaleVector2.X,
                    missileObject.Position.Y + missileObject.Texture.Height * game.GameScaleVector2.Y / 2 );
                // SmokeTrail

                missileObject.SmokeTrail = new SmokeTrailParticleEngine( game, missileObject, @"Images/smoke"
                    , relativeParticleEngineOrigin, BlendState.AlphaBlend, 0.08f, 0.15f, 0.25f, 0.5f );
                this.smokeTrailManager.Add( missileObject.SmokeTrail );

                // FireTrail
                missileObject.FireTrail = new SmokeTrailParticleEngine( game, missileObject, @"Images/Explosion2"
                    , relativeParticleEngineOrigin, BlendState.Additive, 0.06f, 0.12f, 0.1f, 0.2f );
                // Both trails are registered with the trail manager before the missile itself is
                // added.
                this.smokeTrailManager.Add( missileObject.FireTrail );

                this.Add( missileObject );
            }
        }

        protected override GameObject ResetState( GameObject gameObject )
        {

            MissileObject missileObject = gameObject as MissileObject;
            // ContentManager caches assets by name, so each reset gets back the same texture
            // rather than loading a new one.
            missileObject.Texture = game.Content.Load<Texture2D>( @"Images/Missile" );

            // MissileSoundEffectInstance
            missileObject.MissileSoundEffectInstance = game.Content.Load<SoundEffect>( @"Sound/MissileLaunch" ).CreateInstance( );
            // Each reset creates a new sound instance from the effect, set to a tenth of the game
            // sound level; it is not played here.
            missileObject.MissileSoundEffectInstance.Volume = game.SoundLevel * 0.1f;

            // Both components are 15 times the vertical scale factor; at a Y scale of 0.5, the
            // speed is 7.5 on each axis.
            missileObject.Velocity.Y = 15f * game.GameScaleVector2.Y;
            missileObject.Velocity.X = 15f * game.GameScaleVector2.Y;

            // The trails are cleared here and set again by FireMissile.
            missileObject.SmokeTrail = null;
            missileObject.FireTrail = null;

            return missileObject;
        }

        public override bool IsCollision( GameObject2D gameObject, out GameObject2D gameObject2D )
        {
            if ( gameObject == null )
            {
                throw new ArgumentNullException( "gameObject" );
            }
            gameObject2D = null;
            // A missile does not hit its own asteroid until the center point touches the poistion of an asteroid object.
            // So we will track only the center point.
            foreach ( GameObject2D gameObject2DItem in this.gameObjects )
            {
                // The test point is the middle of the missile's left edge, rotated about its
                // position by the missile's rotation and given z = 0 to test against the boxes.
                // The height is halved as an integer, so a texture 9 pixels high uses 4.
                Vector3 missileCenterPoint = new Vector3( Helpers.GetRotatedVector( new Vector2( gameObject2DItem.Position.X, gameObject2DItem.Position.Y + gameObject2DItem.Texture.Height / 2 * this.game.GameScaleVector2.Y ), gameObject2DItem.Position, gameObject2DItem.Rotation ), 0 );
                for ( int i = 0; i < gameObject.BoundingBoxes2D.Length; i++ )
                {
                    BoundingBox boundingBox = gameObject.BoundingBoxes2D[i];
                    // Only full containment counts, and the first missile found inside any box is
                    // returned.
                    if ( boundingBox.Contains( missileCenterPoint ) == ContainmentType.Contains )
                    {
                        gameObject2D = gameObject2DItem;
                        return true;
                    }
                }

            }
            return false;
        }

        public override bool IsCollision( GameObject3D gameObject3D, out GameObject2D gameObject2D )
        {
            // A missile does not hit its own asteroid until the center point touches the poistion of an asteroid object.
            // So we will track only the center point.

            if ( gameObject3D == null )
            {
                throw new ArgumentNullException( "gameObject" );
            }
            gameObject2D = null;
            foreach ( GameObject2D gameObject2DItem in this.gameObjects )
            {
                // Same point as the 2D test, with Bounds.Center.Y giving half the height. It is
                // converted from screen to world coordinates so it can be compared with the
                // transformed spheres.
                Vector3 missileCenterPoint = game.GetWorldCoordinatesFromScreenCoordinates( Helpers.GetRotatedVector( new Vector2( gameObject2DItem.Position.X, gameObject2DItem.Position.Y + gameObject2DItem.Texture.Bounds.Center.Y * game.GameScaleVector2.Y ), gameObject2DItem.Position, gameObject2DItem.Rotation ) );

                for ( int i = 0; i < gameObject3D.TransformedBoundingSpheres.Count; i++ )
                {
                    BoundingSphere boundingSphere = gameObject3D.TransformedBoundingSpheres[i];
                    // As in the 2D test, the first missile whose point lies fully inside any
                    // sphere ends the search.
                    if ( boundingSphere.Contains( missileCenterPoint ) == ContainmentType.Contains )
                    {
                        gameObject2D = gameObject2DItem;
                        return true;
                    }
                }

            }
            return false;
        }

    }
}
