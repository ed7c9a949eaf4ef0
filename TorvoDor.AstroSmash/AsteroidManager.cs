#region Using Directives

using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using TorvoDor.GameLibrary;

#endregion

namespace TorvoDor.AstroSmash
{
	/// <summary>
	/// Manages a collection of AsteroidObject instances.
	/// </summary>
	public class AsteroidManager : GameObject3DManager
	{
		#region Fields and Properties

		/// <summary>
		/// ResetState reads the min/max ranges from Behavior, so it must be assigned before any
		/// asteroid is reset.
		/// </summary>
		public AsteroidObjectBehavior Behavior { get; set; }
		/// <summary>
		/// Cleared in Remove so it never keeps pointing at an asteroid the manager no longer holds.
		/// </summary>
		public AsteroidObject UpgradeAsteroid;
		public bool EnableUnstableAsteroids = false;
		public bool EnableFrozenAsteroids = false;
		/// <summary>
		/// The number of Update frames between rounds of unstable checks; the rounds fire once
		/// every 300 frames.
		/// </summary>
		private int makeUnstableInterval = 300;
		private int makeUnstableIntervalFrame;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the AsteroidManager class, which
		/// draws and updates AsteroidObject instances.
		/// </summary>
		/// <param name="game">The game object associated to this manager.</param>
		public AsteroidManager(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates, typeof(AsteroidObject))
		{
			// Asteroid manager cache is activated by default
			this.UseGameObjectCaching = true;

			// ContentManager hands back the same Model for a name, so these effects are the ones
			// used in Draw. Lighting set here applies to every asteroid using that model.
			BasicEffect basicEffect = (game.Content.Load<Model>("Models/Asteroid").Meshes[0].Effects[0] as BasicEffect);
			BasicEffect unstableBasicEffect = (game.Content.Load<Model>("Models/UnstableAsteroid").Meshes[0].Effects[0] as BasicEffect);
			BasicEffect frozenBasicEffect = (game.Content.Load<Model>("Models/FrozenAsteroid").Meshes[0].Effects[0] as BasicEffect);

			// EnableDefaultLighting sets up all three directional lights, so it must come before
			// the per-light overrides or it would replace them.
			unstableBasicEffect.EnableDefaultLighting();
			unstableBasicEffect.DirectionalLight0.Enabled = true;
			unstableBasicEffect.DirectionalLight0.Direction = new Vector3(0.2f, 0, -1f);
			unstableBasicEffect.DirectionalLight0.DiffuseColor = Color.Orange.ToVector3();
			unstableBasicEffect.DirectionalLight1.Enabled = true;
			unstableBasicEffect.DirectionalLight1.Direction = new Vector3(-0.2f, -0.5f, 0.5f);
			unstableBasicEffect.DirectionalLight1.DiffuseColor = Color.OrangeRed.ToVector3();
			unstableBasicEffect.DirectionalLight2.Enabled = true;
			unstableBasicEffect.DirectionalLight2.Direction = new Vector3(0, 2f, -0);
			unstableBasicEffect.DirectionalLight2.DiffuseColor = Color.DarkRed.ToVector3();
			unstableBasicEffect.PreferPerPixelLighting = true;

			frozenBasicEffect.EnableDefaultLighting();
			frozenBasicEffect.DirectionalLight0.Enabled = true;
			frozenBasicEffect.DirectionalLight0.Direction = new Vector3(0.2f, 0, -1.5f);
			frozenBasicEffect.DirectionalLight0.DiffuseColor = Color.White.ToVector3();
			frozenBasicEffect.DirectionalLight1.Enabled = true;
			frozenBasicEffect.DirectionalLight1.Direction = new Vector3(-0.2f, -0.5f, 0.5f);
			frozenBasicEffect.DirectionalLight1.DiffuseColor = Color.White.ToVector3();
			frozenBasicEffect.DirectionalLight2.Enabled = true;
			frozenBasicEffect.DirectionalLight2.Direction = new Vector3(0, 2f, -0);
			frozenBasicEffect.DirectionalLight2.DiffuseColor = Color.LightSkyBlue.ToVector3();
			frozenBasicEffect.PreferPerPixelLighting = true;

			basicEffect.EnableDefaultLighting();
			basicEffect.DirectionalLight0.Enabled = true;
			basicEffect.DirectionalLight0.Direction = new Vector3(0.2f, 0, -1.5f);
			basicEffect.DirectionalLight0.DiffuseColor = Color.White.ToVector3();
			basicEffect.DirectionalLight1.Enabled = true;
			basicEffect.DirectionalLight1.Direction = new Vector3(-0.2f, -0.5f, 0.5f);
			basicEffect.DirectionalLight1.DiffuseColor = Color.White.ToVector3();
			basicEffect.DirectionalLight2.Enabled = true;
			basicEffect.DirectionalLight2.Direction = new Vector3(0, 2f, -0);
			basicEffect.DirectionalLight2.DiffuseColor = Color.LightSkyBlue.ToVector3();
			basicEffect.PreferPerPixelLighting = true;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Draws each visible AsteroidObject in the collection.
		/// </summary>
		public override void Draw( GameTime gameTime )
		{
			if ( status == ManagerStatus.Running )
			{
				// Draws each visible asteroid in the collection
				foreach ( AsteroidObject asteroid in gameObjects )
				{
					if ( asteroid.IsOnScreen )
					{
						// Only the first mesh and its first part's effect are used. The asteroid
						// models are drawn as a single mesh.
						BasicEffect basicEffect = asteroid.Model.Meshes[0].MeshParts[0].Effect as BasicEffect;
						// The effect is shared by every asteroid with this model, so World must be
						// set for each asteroid just before its own Draw call.
						basicEffect.World = asteroid.World;
						basicEffect.Projection = game.CameraProjection;
						basicEffect.View = game.CameraView;
						asteroid.Model.Meshes[0].Draw();
					}
				}
			}
		}

		/// <summary>
		/// Called when the manager is resumed from the paused state.
		/// </summary>
		public override void Resume( )
		{
			base.Resume( );
		}

		/// <summary>
		/// Adds the specified game object.
		/// </summary>
		/// <param name="gameObject">The game object to add.</param>
		public void Add( GameObject gameObject )
		{
			base.Add( gameObject );
		}

		/// <summary>
		/// Updates every asteroid in the collection: makes some of them unstable,
		/// bounces them off the side edges, and updates their rotation, position
		/// and model.
		/// </summary>
		/// <param name="gameTime">Provides time-related state information.</param>
		public override void Update( GameTime gameTime )
		{
			base.Update( gameTime );

			if ( status == ManagerStatus.Running )
			{
				// Iterate through all available asteroids, and update their position
				// using the velocity and direction properties.
				for ( int index = ( gameObjects.Count - 1 ); index >= 0; index-- )
				{
					AsteroidObject asteroid = gameObjects[index] as AsteroidObject;
					if ( asteroid != null )
					{
						if ( EnableUnstableAsteroids && !asteroid.IsUnstable )
						{
							// Only non-frozen asteroids in the lowest 600 scaled units of the
							// screen can turn unstable. With a Y scale of 0.5 that band is 300
							// units tall.
							if ( asteroid.Position2D.Y > this.game.ScreenCoordinates2D.Bottom - 600 * this.game.GameScaleVector3.Y && !asteroid.IsFrozen )
							{
								int randomNumber = 0;
								// The roll happens only on the frame where the shared counter has
								// reached the interval, not every frame.
								if ( makeUnstableInterval <= makeUnstableIntervalFrame )
								{
									// Get a random instance of a ScreenCoordinates height.
									randomNumber = RandomizationHelper.GetRandomNumber( 0, base.ScreenCoordinates.Height );
									// The chance grows as the asteroid nears the bottom. With
									// Height 720 and Position2D.Y 540, about three rolls in four
									// succeed.
									if ( randomNumber <= asteroid.Position2D.Y )
									{
										asteroid.IsUnstable = true;
									}
								}
							}
						}

						// Verify if the asteroid reached the end of the game window
						// in order to give it a new orientation in the direction.
						if ( asteroid.Position.X - ( asteroid.Radius ) < screenCoordinates.Left )
						{
							// Direction and velocity are both flipped so they stay in agreement.
							// The 1-unit nudge moves the asteroid back inside the edge it crossed.
							asteroid.Direction.X *= -1;
							asteroid.Position += new Vector3( 1f, 0, 0 ); // move it to the right
							asteroid.Velocity.X *= -1;
						}
						else if ( ( asteroid.Position.X + ( asteroid.Radius ) ) > screenCoordinates.Right )
						{
							asteroid.Direction.X *= -1;
							asteroid.Position -= new Vector3( 1f, 0, 0 ); // move it to the left
							asteroid.Velocity.X *= -1;
						}

						// Verify if the asteroid is able to move closer to unstable condition
						if ( asteroid.IsUnstable )
						{
							// ResetState sets unstableInterval to 1, so the UnstableOffsetInitial
							// jolt is added every second update. The frames in between add no
							// offset.
							if ( asteroid.unstableInterval <= asteroid.unstableIntervalFrame )
							{
								asteroid.UnstableOffset = asteroid.UnstableOffsetInitial;

								asteroid.unstableIntervalFrame = 0;
								asteroid.UnstableOffsetDirection *= -1;
							}
							else
							{
								asteroid.UnstableOffset = Vector2.Zero;
								asteroid.unstableIntervalFrame++;
							}
						}

						// Update the rotation position of the asteroid
						asteroid.Rotation = new Vector3(
							asteroid.Rotation.X + asteroid.RotationVelocity.X,
							asteroid.Rotation.Y + asteroid.RotationVelocity.Y,
							asteroid.Rotation.Z );

						// Update the position of the asteroid using its velocity
						// and its unstable offset.
						asteroid.Position = new Vector3(
							asteroid.Position.X - asteroid.Velocity.X + asteroid.UnstableOffset.X,
							asteroid.Position.Y - asteroid.Velocity.Y + asteroid.UnstableOffset.Y,
							asteroid.Position.Z );

						// Frozen wins over unstable. Loading by name each frame returns the stored
						// model, so this only swaps references.
						if ( asteroid.IsFrozen )
						{
							asteroid.Model = game.Content.Load<Model>( "Models/FrozenAsteroid" );
						}
						else if ( asteroid.IsUnstable )
						{
							asteroid.Model = game.Content.Load<Model>( "Models/UnstableAsteroid" );
						}
						else
						{
							asteroid.Model = game.Content.Load<Model>( "Models/Asteroid" );
						}
					}
				}

				// Resetting here and returning skips the increment, restarting the count from 0.
				// While unstable asteroids are disabled the counter keeps growing, so enabling
				// them triggers a round on the next frame.
				if ( EnableUnstableAsteroids && makeUnstableInterval <= makeUnstableIntervalFrame )
				{
					makeUnstableIntervalFrame = 0;
					return;
				}

				// Counts Update frames only while the manager is Running.
				makeUnstableIntervalFrame++;
			}
		}

		/// <summary>
		/// Called when the object has set itself as inactive. This method
		/// is called when an object has been destroyed or is no longer visible
		/// and should be reset back to its starting state.
		/// </summary>
		/// <param name="gameObject">The asteroid that is reseting itself.</param>
		protected override GameObject ResetState( GameObject gameObject )
		{
			AsteroidObject asteroid = gameObject as AsteroidObject;

			// The model is only set when missing; Update reassigns it every frame from the frozen
			// and unstable flags.
			if ( asteroid.Model == null )
			{
				asteroid.Model = game.Content.Load<Model>( "Models/Asteroid" );
			}

			// Set the original size of the asteroid whenever the asteroid is in reset mode.
			asteroid.UnifiedScale = RandomizationHelper.GetRandomNumber( 1f, 3f );
			// The sign is +1 or -1; Velocity.X below is multiplied by it, and Update subtracts
			// Velocity, so +1 moves toward negative X.
			asteroid.Direction = new Vector3( (int)RandomizationHelper.GetRandomSignType(), 0, 0 );
			// Rotation and speed ranges from Behavior are scaled by GameScaleVector3 so motion
			// matches the current resolution.
			asteroid.RotationVelocity.X = RandomizationHelper.GetRandomNumber( Behavior.MinRotationVelocity.X, Behavior.MaxRotationVelocity.X ) * game.GameScaleVector3.X;
			asteroid.RotationVelocity.X *= (int)RandomizationHelper.GetRandomSignType( );
			asteroid.RotationVelocity.Y = RandomizationHelper.GetRandomNumber( Behavior.MinRotationVelocity.Y, Behavior.MaxRotationVelocity.Y ) * game.GameScaleVector3.Y;
			asteroid.RotationVelocity.Y *= (int)RandomizationHelper.GetRandomSignType( );
			asteroid.Velocity.Y = RandomizationHelper.GetRandomNumber( Behavior.MinVelocity.Y, Behavior.MaxVelocity.Y ) * game.GameScaleVector3.Y;
			asteroid.Velocity.X = RandomizationHelper.GetRandomNumber( Behavior.MinVelocity.X, Behavior.MaxVelocity.X ) * game.GameScaleVector3.X * asteroid.Direction.X;
			asteroid.IsUnstable = false;
			// Only the largest asteroids, with a scale above 2.8 of the 1–3 range, can start
			// frozen, and only when frozen asteroids are enabled.
			asteroid.IsFrozen = EnableFrozenAsteroids && ( asteroid.UnifiedScale > 2.8f );
			asteroid.unstableDuration = 180;
			asteroid.unstableInterval = 1;
			asteroid.unstableIntervalFrame = 0;
			// The unstable jolt is 4 units on each axis before resolution scaling.
			asteroid.UnstableOffsetInitial = new Vector2( 4 * game.GameScaleVector3.X, 4 * game.GameScaleVector3.Y );

			return asteroid;
		}

		/// <summary>
		/// Removes the specified game object.
		/// </summary>
		/// <param name="gameObject">The game object to remove.</param>
		public override void Remove( GameObject gameObject )
		{
			if ( gameObject == UpgradeAsteroid )
			{
				UpgradeAsteroid = null;
			}

			base.Remove( gameObject );
		}

		#endregion
	}
}
