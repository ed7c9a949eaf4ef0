using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
  /// <summary>
  /// Selects the texture set in LaunchFriendlyVehicle. Jet covers both jets and blimps.
  /// </summary>
  public enum FriendlyVehicleType
  {
    Jet,
    Satellite
  }

  /// <summary>
  /// This is a game component that implements IUpdateable.
  /// </summary>
  public sealed class FriendlyVehicleManager : GameObjectManager2D
  {
    /// <summary>
    /// Initializes a new instance of FriendlyVehicleManager.
    /// </summary>
    /// <param name="game"></param>
    /// <param name="screenCoordinates"></param>
    public FriendlyVehicleManager(TorvoDorGame game,
      ScreenCoordinates screenCoordinates)
      : base(game, screenCoordinates, typeof(FriendlyVehicleObject))
    {
      // At most two friendly vehicles can be on screen at once.
      MaxGameObjects = 2;
      UseGameObjectCaching = true;
    }

    /// <summary>
    /// Allows the game component to draw itself.
    /// </summary>
    /// <param name="gameTime">Provides a snapshot of timing values.</param>
    public override void Draw(GameTime gameTime)
    {
      if (status == ManagerStatus.Running)
      {
        // All the work of rending is done in the Core Game class.
        // We simply draw the vehicles which are in the collection.

        game.SpriteBatch.Begin();

        // The foreach casts every object to FriendlyVehicleObject, so only that type may be added
        // here.
        foreach (FriendlyVehicleObject friendlyVehicle in gameObjects)
        {
          game.SpriteBatch.Draw(
            friendlyVehicle.Texture,
            friendlyVehicle.Position,
            null,
            friendlyVehicle.Color,
            friendlyVehicle.Rotation,
            Vector2.Zero,
            friendlyVehicle.ObjectScale,
            SpriteEffects.None,
            1);
        }

        game.SpriteBatch.End();
      }
    }

    /// <summary>
    /// Allows the game component to update itself.
    /// </summary>
    /// <param name="gameTime">Provides a snapshot of timing values.</param>
    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);

      if (status == ManagerStatus.Running)
      {
        // Backward loop so that Remove does not skip an element.
        for (int i = gameObjects.Count - 1; i >= 0; i--)
        {
          FriendlyVehicleObject friendlyVehicle = gameObjects[i] as FriendlyVehicleObject;

          if (friendlyVehicle != null)
          {
            // Move the vehicle across the screen...
            friendlyVehicle.Position = new Vector2(
              friendlyVehicle.Position.X + (friendlyVehicle.Direction.X * friendlyVehicle.Velocity.X * game.GameScaleVector2.X),
              friendlyVehicle.Position.Y + (friendlyVehicle.Direction.Y * friendlyVehicle.Velocity.Y * game.GameScaleVector2.Y));

            // Check to see if the vehicle passed through one of the safe zones...
            if (IsInSafeZone(friendlyVehicle, 0))
            {
              // With SpriteBatch's default premultiplied blending, alpha 0 adds the tint onto
              // whatever lies behind the vehicle.
              friendlyVehicle.Color.A = 0;
              // A step of -51 cast to byte is 205, so adding it subtracts 51 modulo 256. From
              // white, R goes 204, 153, 102, 51, 0.
              friendlyVehicle.Color.R += (byte)friendlyVehicle.ColorIncrease;
              friendlyVehicle.Color.G += (byte)friendlyVehicle.ColorIncrease;
              friendlyVehicle.Color.B += (byte)friendlyVehicle.ColorIncrease;

              // the byte wraps round when the step goes past 0 or 255
              if (friendlyVehicle.Color.R < friendlyVehicle.ColorIncrease || friendlyVehicle.Color.R > 255 + friendlyVehicle.ColorIncrease)
              {
                friendlyVehicle.ColorIncrease *= -1;

                friendlyVehicle.Color.A = 0;
                friendlyVehicle.Color.R += (byte)friendlyVehicle.ColorIncrease;
                friendlyVehicle.Color.G += (byte)friendlyVehicle.ColorIncrease;
                friendlyVehicle.Color.B += (byte)friendlyVehicle.ColorIncrease;
              }
            }
            else
            {
              // Outside the zone the tint snaps back to white, but ColorIncrease keeps its current
              // sign.
              friendlyVehicle.Color = Color.White;
            }

            // Removed?
            if (!friendlyVehicle.IsOnScreen)
            {
              Remove(friendlyVehicle);
            }
          }
        }
      }
    }

    /// <summary>
    /// Does nothing for a null vehicle or when CanAddItem is false. For Jet the velocity argument
    /// is ignored in favour of (2,2). For Satellite it is kept.
    /// </summary>
    public void LaunchFriendlyVehicle(FriendlyVehicleObject friendlyVehicle,
      Vector2 velocity, Vector2 direction, FriendlyVehicleType type)
    {
      if (friendlyVehicle != null && CanAddItem)
      {
        friendlyVehicle.Velocity = velocity;
        friendlyVehicle.Direction = direction;

        if (type == FriendlyVehicleType.Jet)
        {
          // Jet or blimp...
          if (RandomizationHelper.GetRandomNumber(-1, 1) == 0)
          {
            // Set the jet texture based on direction...
            if (direction.X < 0)
            {
              friendlyVehicle.Texture = game.Content.Load<Texture2D>("Images/JetLeft");
            }
            else
            {
              friendlyVehicle.Texture = game.Content.Load<Texture2D>("Images/JetRight");
            }
          }
          else
          {
            // Set the blimp texture based on direction...
            if (direction.X < 0)
            {
              friendlyVehicle.Texture = game.Content.Load<Texture2D>("Images/BlimpLeft");
            }
            else
            {
              friendlyVehicle.Texture = game.Content.Load<Texture2D>("Images/BlimpRight");
            }
          }

          // NOTE: Set velocity for blimps and jets
          friendlyVehicle.Velocity = new Vector2(2, 2);
        }
        else if (type == FriendlyVehicleType.Satellite)
        {
          // Left or Right...
          if (RandomizationHelper.GetRandomNumber(-1, 1) == 0)
          {
            friendlyVehicle.Texture = game.Content.Load<Texture2D>("Images/SatelliteLeft");
          }
          else
          {
            friendlyVehicle.Texture = game.Content.Load<Texture2D>("Images/SatelliteRight");
          }
        }

        // NOTE: Currently, blimps and jets are always added (X-axis) 
        // on the side of the screen with the same orientation as the texture.
        int startX;
        // Starts just off the side it enters from. Heading left it starts at Right. Heading right
        // its right edge sits at Left. Example: width 200 at scale 0.5 starts at Left - 100.
        if (direction.X < 0)
        {
          startX = ScreenCoordinates.Right;
        }
        else
        {
          startX = ScreenCoordinates.Left - ((int)(friendlyVehicle.Texture.Width * game.GameScaleVector2.X));
        }

        // Start height falls between 100 and 400 scaled units below Top. Example: scale 0.5 gives
        // Top+50 to Top+200.
        int startY = RandomizationHelper.GetRandomNumber(
          ScreenCoordinates.Top + (int)(100 * game.GameScaleVector2.Y),
          ScreenCoordinates.Top + (int)(400 * game.GameScaleVector2.Y));

        // Set the position base on X and Y...
        friendlyVehicle.Position = new Vector2(startX, startY);

        Add(friendlyVehicle);
      }
    }

    /// <summary>
    /// This is an optional virtual method that resets the property values
    /// before re-adding the item back the collection.
    /// </summary>
    /// <param name="gameObject">The item to reset.</param>
    protected override GameObject ResetState(GameObject gameObject)
    {
      // Reused vehicles start white with a step of -51, so flashing always begins by darkening.
      // The object must be a FriendlyVehicleObject.
      FriendlyVehicleObject friendlyVehicle = gameObject as FriendlyVehicleObject;

      friendlyVehicle.EnableRefreshDiameter = false;
      friendlyVehicle.EnableRefreshState = false;

      friendlyVehicle.Color = Color.White;
      friendlyVehicle.ColorIncrease = -51;

      return friendlyVehicle;
    }

    public bool IsInSafeZone(FriendlyVehicleObject friendlyVehicle, float padding)
    {
      bool isInSafeZone = false;
      // Padding is in reference units and is scaled like the texture width. Padding 0 makes the
      // zone exactly the off-screen approach.
      if ((friendlyVehicle.Position.X < ScreenCoordinates.Left + (padding * game.GameScaleVector2.X) &&
        friendlyVehicle.Direction.X > 0) ||
        (friendlyVehicle.Position.X > ScreenCoordinates.Right - ((padding + friendlyVehicle.Texture.Width) * game.GameScaleVector2.X) &&
        friendlyVehicle.Direction.X < 0))
      {
        isInSafeZone = true;
      }

      return isInSafeZone;
    }

    public override bool IsCollision(GameObject2D gameObject,
      out GameObject2D gameObject2D)
    {
      if (gameObject == null)
      {
        throw new ArgumentNullException("gameObject");
      }

      gameObject2D = null;

      // Returns the first collided vehicle only.
      foreach (FriendlyVehicleObject friendlyVehicle in gameObjects)
      {
        if (Helpers.AreObjectsCollided(friendlyVehicle, gameObject))
        {
          gameObject2D = friendlyVehicle;

          return true;
        }
      }

      return false;
    }
  }
}
