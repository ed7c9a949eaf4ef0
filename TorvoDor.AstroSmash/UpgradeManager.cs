/*
 * Manages falling upgrade pickups and reads ownership flags that decide which upgrade comes next.
 * CreateGameObject picks a type from those flags and returns null when none applies. DropUpgrade
 * adds a created object if room remains. Update moves each object by direction times velocity, and
 * objects marked to fade also shrink and darken. An object is removed once it leaves the screen,
 * passes 30 fade frames or shrinks below zero scale. ResetState restores cached objects before
 * reuse.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.AstroSmash
{
   public sealed class UpgradeManager : GameObjectManager2D
   {
      #region Constructors (1) 

      public UpgradeManager(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates, typeof(UpgradeObject))
      {
         UseGameObjectCaching = true;
         // Per-frame shrink step of 5% of the game scale on each axis; at scale 1 this is 0.05.
         scaleIncrease = new Vector2(0.05f * game.GameScaleVector3.X, 0.05f * game.GameScaleVector3.Y);

         // Dictionary.Add throws on a duplicate key, so each type is mapped once; textures load at
         // construction.
         UpgradeTypeToTextureMapping.Add(UpgradeType.BulletBurst, game.Content.Load<Texture2D>("Images/BulletBurstUpgradeTipBackground"));
         UpgradeTypeToTextureMapping.Add(UpgradeType.Missile, game.Content.Load<Texture2D>("Images/MissileUpgradeTipBackground"));
         UpgradeTypeToTextureMapping.Add(UpgradeType.RapidFire, game.Content.Load<Texture2D>("Images/RapidFireUpgradeTipBackground"));
         UpgradeTypeToTextureMapping.Add(UpgradeType.Scope, game.Content.Load<Texture2D>("Images/ScopeUpgradeTipBackground"));
      }

      #endregion Constructors 

      #region Fields (9) 

      private Vector2 scaleIncrease;
      /// <summary>
      /// Read by GetRandomUpgradeType; nothing in this class assigns them.
      /// </summary>
      public bool HasScope;
      public bool HasRapidFireBullets;
      public int MissilesRemaining;
      public int MaxMissiles;
      public bool HasBulletBurst;
      public int CurrentExtraLifePoints;
      public bool IsExtraLifeUsed;
      public int ExtraLifePoints = 300000;

      #endregion Fields 

      #region Methods (7) 

      // Public Methods (4) 

      public override void Draw(GameTime gameTime)
      {
         if (status == ManagerStatus.Running)
         {
            game.SpriteBatch.Begin();
            foreach (UpgradeObject gameObject in gameObjects)
            {
               game.SpriteBatch.Draw(gameObject.Texture,
                  gameObject.Position,
                  null,
                  gameObject.Color,
                  gameObject.Rotation,
                  Vector2.Zero,
                  gameObject.ObjectScale,
                  SpriteEffects.None,
                  1);
            }
            game.SpriteBatch.End();
         }
      }

      public override GameObject CreateGameObject()
      {
         UpgradeType upgradeType = GetRandomUpgradeType();

         // Null means nothing to drop, and DropUpgrade ignores null, so the result can be passed
         // straight through.
         if (upgradeType == UpgradeType.None)
         {
            return null;
         }

         // With caching on, the base may return a reused object already reset by ResetState; only
         // Type is set here.
         UpgradeObject gameObject = base.CreateGameObject() as UpgradeObject;
         gameObject.Type = upgradeType;

         return gameObject;
      }

      public void DropUpgrade(UpgradeObject upgradeObject)
      {
         if (upgradeObject != null && CanAddItem)
         {
            this.Add(upgradeObject);
         }
      }

      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         if (status == ManagerStatus.Running)
         {
            // Iterates backward so that Remove inside the loop does not skip the following item.
            for (int i = gameObjects.Count - 1; i >= 0 ; i--)
            {
               UpgradeObject upgradeObject = gameObjects[i] as UpgradeObject;
               
               if (upgradeObject != null)
               {
                  if (upgradeObject.IsFadeOut)
                  {
                     // Starting from white, subtracting 17 from 255 reaches exactly 0 after 15
                     // frames, and the R > 0 guard keeps the byte from wrapping.
                     if (upgradeObject.Color.R > 0)
                     {
                        upgradeObject.Color.A = 0;
                        upgradeObject.Color.R -= 17;
                        upgradeObject.Color.G -= 17;
                        upgradeObject.Color.B -= 17;
                     }

                     // While fading, the position also advances by 75 × step × current scale on
                     // each axis; at step 0.05 and scale 1 that is 3.75 pixels right and down.
                     upgradeObject.Position = new Vector2((upgradeObject.Position.X + (75 * scaleIncrease.X * upgradeObject.ObjectScale.X)) + (upgradeObject.Direction.X * upgradeObject.Velocity.X), (upgradeObject.Position.Y + (75 * scaleIncrease.Y * upgradeObject.ObjectScale.Y)) + (upgradeObject.Direction.Y * upgradeObject.Velocity.Y));
                     upgradeObject.ObjectScale = new Vector2(upgradeObject.ObjectScale.X - scaleIncrease.X, upgradeObject.ObjectScale.Y - scaleIncrease.Y);
                     upgradeObject.currentFrame++;
                  }
                  else
                  {
                     upgradeObject.Position = new Vector2(upgradeObject.Position.X + (upgradeObject.Direction.X * upgradeObject.Velocity.X), upgradeObject.Position.Y + (upgradeObject.Direction.Y * upgradeObject.Velocity.Y));
                  }

                  // At scale 1 the scale drops by 0.05 per fade frame and goes negative after
                  // about 21 frames, usually before currentFrame passes 30.
                  if (!upgradeObject.IsOnScreen || upgradeObject.currentFrame > 30 || upgradeObject.ObjectScale.X < 0 || upgradeObject.ObjectScale.Y < 0)
                  {
                     Remove(upgradeObject);
                  }
               }
            }
         }
      }
      // Private Methods (3) 

      protected override GameObject ResetState(GameObject gameObject)
      {
         UpgradeObject upgradeObject = gameObject as UpgradeObject;

         // Restores every field the fade changes, so a reused object starts unfaded, full size and
         // white; Velocity.X is left as it was.
         upgradeObject.Position = Vector2.Zero;
         upgradeObject.ObjectScale = new Vector2(game.GameScaleVector2.X, game.GameScaleVector2.Y);
         upgradeObject.Velocity.Y = 4 * game.GameScaleVector2.Y;
         upgradeObject.currentFrame = 1;
         upgradeObject.IsFadeOut = false;
         upgradeObject.Color = Color.White;

         return upgradeObject;
      }
    
      private UpgradeType GetRandomUpgradeType()
      {
         // Fixed order: Scope first, then BulletBurst, and a roll happens only once both are
         // owned.
         if (!HasScope)
         {
            return UpgradeType.Scope;
         }
         
         if (!HasBulletBurst)
         {
            return UpgradeType.BulletBurst;
         }

         // Below 700 gives a missile only while under the cap; above 850 gives rapid fire only if
         // not owned; anything else returns None, e.g. 720, 850, or 500 with missiles full.
         int randomNumber = RandomizationHelper.GetRandomNumber(0, 1000);

         if (randomNumber < 700 && MissilesRemaining < MaxMissiles)
         {
            return UpgradeType.Missile;
         }
         if (randomNumber > 850 && !HasRapidFireBullets)
         {
            return UpgradeType.RapidFire;
         }

         return UpgradeType.None;
      }

      /// <summary>
      /// With fadeOut true the object stays listed, and Update animates it and removes it later;
      /// otherwise removal is immediate.
      /// </summary>
      public void Remove(UpgradeObject upgradeObject, bool fadeOut)
      {
         if (fadeOut)
         {
            upgradeObject.IsFadeOut = fadeOut;
         }
         else
         {
            this.Remove(upgradeObject);
         }
      }

      #endregion Methods 

      public List<UpgradeType> FirstUpgrades = new List<UpgradeType>();
      public Dictionary<UpgradeType, Texture2D> UpgradeTypeToTextureMapping = new Dictionary<UpgradeType, Texture2D>();
   }
}
