using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary
{
	public static class Helpers
	{
		/// <summary>
		/// Rotates the point about Origin by ThetaInRads, counterclockwise with Y up. For example,
		/// (2, 0) about (1, 0) by pi/2 gives (1, 1).
		/// </summary>
		public static Vector2 GetRotatedVector(Vector2 VectorToRotate, Vector2 Origin, float ThetaInRads)
		{
			Vector2 rotatedVector;
			rotatedVector = new Vector2
			{
				X = (float)(Origin.X + Math.Cos(ThetaInRads) * (VectorToRotate.X - Origin.X) -
									Math.Sin(ThetaInRads) * (VectorToRotate.Y - Origin.Y)),
				Y = (float)(Origin.Y + Math.Sin(ThetaInRads) * (VectorToRotate.X - Origin.X) +
									Math.Cos(ThetaInRads) * (VectorToRotate.Y - Origin.Y))
			};
			return (rotatedVector);
		}

		public static Matrix GetWorldMatrixFromGameObject(GameObject3D gameObject)
		{
			// XNA multiplies row vectors, so scale is applied first, then rotation, then
			// translation. Reordering would swing the object around the world origin. Rotation.Y
			// is yaw, X is pitch and Z is roll.
			return gameObject.ObjectScale * Matrix.CreateFromYawPitchRoll(gameObject.Rotation.Y, gameObject.Rotation.X,
				gameObject.Rotation.Z) * Matrix.CreateTranslation(gameObject.Position);
		}

		/// <summary>
		/// Returns at the first overlapping sphere pair. An object with no transformed spheres
		/// never collides.
		/// </summary>
		public static bool AreObjectsCollided(GameObject3D gameObject1, GameObject3D gameObject2)
		{
			// Count the number of BSs in each model
			int totalGameObject1BS = gameObject1.TransformedBoundingSpheres.Count;
			int totalGameObject2BS = gameObject2.TransformedBoundingSpheres.Count;

			// Loop through the BSs for each model
			for(int i = 0; i < totalGameObject1BS; i++)
			{
				for(int j = 0; j < totalGameObject2BS; j++)
				{
					// Initialize the arrays to store the BSs
					BoundingSphere BSObject1 = gameObject1.TransformedBoundingSpheres[i];
					// BoundingSphere is a struct, so shrinking these copies to 75% leaves the
					// stored spheres untouched. Two radius-4 spheres then meet only when their
					// centres are at most 6 apart.
					BSObject1.Radius *= 0.75f;
					BoundingSphere BSObject2 = gameObject2.TransformedBoundingSpheres[j];
					BSObject2.Radius *= 0.75f;

					// Check if the BSs at the current index collide
					if(BSObject1.Intersects(BSObject2))
					{
						// If they do, return true
						return true;
					}
				}
			}

			// If no BSs collide, return false
			return false;
		}

		public static bool AreObjectsCollided(GameObject2D gameObject2D, GameObject3D gameObject3D)
		{
			float diameter = gameObject2D.Diameter;

			// Get the game object's position
			Vector3[] vectors = new Vector3[8]
			{ 
				new Vector3(gameObject2D.Position3D.X, gameObject2D.Position3D.Y, 1),
				new Vector3(gameObject2D.Position3D.X + diameter, gameObject2D.Position3D.Y, 1),
				new Vector3(gameObject2D.Position3D.X, gameObject2D.Position3D.Y - diameter, 1),
				new Vector3(gameObject2D.Position3D.X + diameter, gameObject2D.Position3D.Y - diameter, 1),

				new Vector3(gameObject2D.Position3D.X, gameObject2D.Position3D.Y, -1),
				new Vector3(gameObject2D.Position3D.X + diameter, gameObject2D.Position3D.Y, -1),
				new Vector3(gameObject2D.Position3D.X, gameObject2D.Position3D.Y - diameter, -1),
				new Vector3(gameObject2D.Position3D.X + diameter, gameObject2D.Position3D.Y - diameter, -1)
			};
			// The box runs one diameter right of and below Position3D, with Z from -1 to 1.
			BoundingBox gameObjectBoundingBox = BoundingBox.CreateFromPoints(vectors);

			for(int i = 0; i < gameObject3D.TransformedBoundingSpheres.Count; i++)
			{
				BoundingSphere inputObjectBS = gameObject3D.TransformedBoundingSpheres[i];
				// Flattening this copy to Z = 0 tests it in the sprite's plane without moving the
				// stored sphere.
				inputObjectBS.Center.Z = 0;

				// Only do collision detection if the BoundingBox and current BoundingSphere intersects
				if (inputObjectBS.Intersects(gameObjectBoundingBox))
				{
					// Loop through all pixels in the game object
					for (float j = gameObject2D.Position3D.X; j < gameObject2D.Position3D.X + gameObject2D.Texture.Width * gameObject2D.ObjectScale.X; j++)
					{
						// Y counts down because the sprite extends below Position3D.
						for (float k = gameObject2D.Position3D.Y; k > gameObject2D.Position3D.Y - gameObject2D.Texture.Height * gameObject2D.ObjectScale.Y; k--)
						{
							// Create a vector of the current pixel starting from the position of the object
							Vector3 currentPoint =
								new Vector3( GetRotatedVector(new Vector2(j, k), new Vector2(gameObject2D.Position3D.X, gameObject2D.Position3D.Y - gameObject2D.Texture.Height / 2), gameObject2D.Rotation * 0), gameObject2D.Position3D.Z);

							// Make sure the current pixel is in the current BS
							if (inputObjectBS.Contains(currentPoint) == ContainmentType.Contains)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public static bool AreObjectsCollided(GameObject2D gameObject1, GameObject2D gameObject2)
		{

			foreach (BoundingBox sprite1BB in gameObject1.BoundingBoxes2D)
			{
				foreach (BoundingBox sprite2BB in gameObject2.BoundingBoxes2D)
				{
					if (sprite1BB.Intersects(sprite2BB))
					{
						return (true);
					}
				}
			}
			return (false);
		}
	}
}
