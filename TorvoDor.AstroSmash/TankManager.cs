/*
 * Drives the player's tank: each Update moves it, either scripted by velocity and acceleration in
 * animation mode or by left and right input kept inside the screen edges, and sets its tint for
 * damage pulses or blast-zone flashing. A private SmokeTrailManager owns the particle trails that
 * the thruster methods attach to the tank, and this class updates and draws it alongside the tank.
 * A looping side-to-side sound instance is created lazily or in Start, paused and resumed with the
 * manager, and disposed in Stop.
 */
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// This manager class is responsible for managing ship tank objects
    /// on the screen.
    /// </summary>
    public class TankManager : GameObjectManager2D
    {
        #region Private Variables
        /// <summary>
        /// Created on first use or in Start and disposed and set to null in Stop, so every use
        /// checks it for null first.
        /// </summary>
        private SoundEffectInstance ShipMoveSideToSideSoundEffect;
        /// <summary>
        /// Owns every trail engine created here; it is updated inside the tank loop and drawn
        /// before the tank sprites.
        /// </summary>
        private SmokeTrailManager smokeTrailManager;
        /// <summary>
        /// Shared by the manager rather than stored per tank; it holds the colour the blast-zone
        /// flash shows next and flips every 10 frames.
        /// </summary>
        Color nextBlastZoneColor = Color.Red;
        #endregion

        /// <summary>
        /// This constructor intializes this manager.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="screenCoordinates"></param>
        public TankManager(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates, typeof(TankObject))
        {
            // With one tank allowed, the shared blast-zone colour and sound instance serve that
            // single object.
            MaxGameObjects = 1;

            // Built once here and reused across Start and Stop; RemoveSmokeTrails empties it.
            smokeTrailManager = new SmokeTrailManager(this.game);
        }

        /// <summary>
        /// This method will play a sound effect on intervals depending on how fast
        /// the ship is moving from side to side.
        /// </summary>
        private void PlayShipMoveSideToSideSoundEffect()
        {
            // Lazy creation lets movement play the sound even if Start has not built the instance
            // yet; volume is a tenth of SoundLevel, e.g. 0.5 gives 0.05.
            if (ShipMoveSideToSideSoundEffect == null)
            {
                ShipMoveSideToSideSoundEffect = game.Content.Load<SoundEffect>("Sound/ShipMoveSideToSide").CreateInstance();
                ShipMoveSideToSideSoundEffect.Volume = game.SoundLevel * .1f;
            }

            // Playing only from Stopped means calls made every frame while moving do not restart
            // it; it replays back to back while input is held.
            if (ShipMoveSideToSideSoundEffect.State == SoundState.Stopped)
            {
                ShipMoveSideToSideSoundEffect.Play();
            }
        }

        /// <summary>
        /// This method is responsible for updating all the game objects in this manager.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // While paused or stopped neither the base update nor any movement, tint or trail
            // update runs.
            if (status == ManagerStatus.Running)
            {
                base.Update(gameTime);

                // Iterates backwards by index, the same pattern used where items can be removed
                // during the loop.
                for (int i = gameObjects.Count - 1; i >= 0; i--)
                {
                    TankObject tankObject = gameObjects[i] as TankObject;

                    if (tankObject != null)
                    {
                        if (tankObject.IsAnimationMode == true)
                        {
                            // Velocity and Direction multiply per component, so in animation mode
                            // the tank can move on both axes.
                            tankObject.Position += tankObject.Velocity * tankObject.Direction;

                            // If ship is at bottom of screen, slow it down to a stop.
                            // Ship is at the top of the screen, increase its velocity.
                            if ((tankObject.Velocity.Y > 1 * game.GameScaleVector2.Y && tankObject.Direction.Y > 0) ||
                                (tankObject.Velocity.Y < 10 * game.GameScaleVector2.Y && tankObject.Direction.Y < 0))
                            {
                                // Ship is at bottom of screen, slow it down to a stop.
                                tankObject.Velocity += tankObject.Acceleration;
                            }
                        }
                        else if (InputHelper.IsMoveLeftPressed && tankObject.Position.X > screenCoordinates.Left)
                        {
                            // Velocity.X is 6 × the horizontal game scale after ResetState, so
                            // each frame with input held moves the tank that many pixels.
                            tankObject.Direction = new Vector2(-1, 0);
                            tankObject.Position += tankObject.Velocity * tankObject.Direction;

                            // only remove trails when it is required - don't remove trails if already on
                            if ((tankObject.DirectionType == TankDirectionType.Stationary) ||
                                    (tankObject.DirectionType == TankDirectionType.Right))
                            {
                                // Stationary or Right means the last frame was not moving left, so
                                // any trails present belong to another state and are cleared
                                // before the left-side pair is requested.
                                tankObject.RemoveTrails();
                            }

                            // ObjectSide.Left places the exhaust at the ship's right-hand offset,
                            // behind the direction of travel.
                            ManageThrusterSmokeTrail(tankObject, ObjectSide.Left);
                            tankObject.DirectionType = TankDirectionType.Left;
                            
                            PlayShipMoveSideToSideSoundEffect();
                        }
                        else if (InputHelper.IsMoveRightPressed && 
                            (tankObject.Position.X + (tankObject.Texture.Width * game.GameScaleVector3.X) < screenCoordinates.Right))
                        {
                            // The right edge check uses the scaled texture width, so the whole
                            // sprite stays on screen; the left check only tests Position.X.
                            tankObject.Direction = new Vector2(1, 0);
                            tankObject.Position += tankObject.Velocity * tankObject.Direction;

                            // only remove trails when it is required - don't remove trails if already on
                            if ((tankObject.DirectionType == TankDirectionType.Stationary) ||
                                    (tankObject.DirectionType == TankDirectionType.Left))
                            {
                                tankObject.RemoveTrails();
                            }

                            // If a thruster pair already exists from earlier frames this call
                            // changes nothing.
                            ManageThrusterSmokeTrail(tankObject, ObjectSide.Right);
                            tankObject.DirectionType = TankDirectionType.Right;

                            PlayShipMoveSideToSideSoundEffect();
                        }
                        else
                        {
                            // With no input, or when pressed against an edge, trails are cleared
                            // every frame and the tank is marked Stationary.
                            tankObject.RemoveTrails();
                            tankObject.DirectionType = TankDirectionType.Stationary;
                        }

                        if (tankObject.UpdateColorRequired)
                        {
                            // Alpha is forced to 0 on every frame of the pulse and again after any
                            // bounce.
                            tankObject.Color.A = 0; // opacity
                            // Casting a negative step to byte and adding it wraps modulo 256, so a
                            // step of -51 subtracts 51: 255, 204, 153, 102, 51, 0.
                            tankObject.Color.R += (byte)tankObject.ColorIncrease;
                            tankObject.Color.G += (byte)tankObject.ColorIncrease;
                            tankObject.Color.B += (byte)tankObject.ColorIncrease;

                            // the byte wraps round when the step goes past 0 or 255
                            if (tankObject.Color.R < tankObject.ColorIncrease || tankObject.Color.R > 255 + tankObject.ColorIncrease)
                            {
                                // Trace with the reset step -51: from R 0 the next add gives 205,
                                // which exceeds 255 + (-51) = 204, so the step becomes 51 and 205
                                // + 51 wraps to 0; climbing 51…255, the next add gives 50, below
                                // 51, so the step flips back and 50 + 205 = 255. R thus bounces
                                // between 0 and 255.
                                tankObject.ColorIncrease *= -1;
                                tankObject.Color.A = 0; // opacity
                                tankObject.Color.R += (byte)tankObject.ColorIncrease;
                                tankObject.Color.G += (byte)tankObject.ColorIncrease;
                                tankObject.Color.B += (byte)tankObject.ColorIncrease;
                            }

                            // The pulse counter starts at 1 from ResetState or the previous pulse,
                            // so the pulse lasts 180 updates.
                            tankObject.currentFrame++;

                            if (tankObject.currentFrame > 180)
                            {
                                // Ends the pulse with full white and resets the counter so a later
                                // pulse or blast-zone flash starts counting from 1.
                                tankObject.Color = Color.White; // opacity
                                tankObject.UpdateColorRequired = false;
                                tankObject.currentFrame = 1;
                            }
                        }
                        else if (tankObject.IsInBlastZone == true)
                        {
                            // The colour is assigned before the toggle below, so a flipped colour
                            // first shows on the next update; each colour lasts 10 frames.
                            tankObject.Color = nextBlastZoneColor; 
                            tankObject.currentFrame++;

                            // The counter is shared with the pulse branch, which has priority; a
                            // blast zone during a pulse waits until the pulse ends.
                            if (tankObject.currentFrame > 10)
                            {
                                if (nextBlastZoneColor == Color.Red)
                                {
                                    nextBlastZoneColor = Color.White;
                                }
                                else
                                {
                                    nextBlastZoneColor = Color.Red;
                                }

                                tankObject.currentFrame = 1;
                            }
                        }
                        else if (tankObject.IsInBlastZone == false && tankObject.UpdateColorRequired == false)
                        {
                            // Reached only when neither pulse nor blast zone applies, so the tint
                            // returns to normal every frame.
                            tankObject.Color = Color.White;
                        }
                    }

                    // Inside the loop, trails advance once for each managed object per Update.
                    smokeTrailManager.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Adds two upward-pointing pairs of smoke and fire trails at the tank's lower corners,
        /// only when none of the four thruster slots is filled, so repeated calls do not stack
        /// trails.
        /// </summary>
        public void ManageReverseThrusters(TankObject tankObject)
        {
            if (tankObject.SmokeTrailThruster == null && tankObject.FireTrailThruster == null &&
              tankObject.SmokeTrailThruster2 == null && tankObject.FireTrailThruster2 == null)
            {
                // Right-hand nozzle: for a 100-pixel-wide, 100-pixel-high texture at scale 1, this
                // is (X + 78, Y + 60).
                Vector2 trailPosition = new Vector2((tankObject.Position.X + (tankObject.Texture.Width - 22) *
                       tankObject.ObjectScale.X), tankObject.Position.Y + (tankObject.Texture.Height - 40) * tankObject.ObjectScale.Y);

                // Left-hand nozzle, 14 scaled pixels in from the left edge at the same height; the
                // first pair below uses this position.
                Vector2 trailPosition2 = new Vector2((tankObject.Position.X + (14 * tankObject.ObjectScale.X)),
                        tankObject.Position.Y + (tankObject.Texture.Height - 40) * tankObject.ObjectScale.Y);

                // These fill the same SmokeTrailThruster and FireTrailThruster slots that
                // ManageThrusterSmokeTrail checks, so while they exist side thruster trails are
                // not created.
                tankObject.SmokeTrailThruster = new SmokeTrailParticleEngine(game, tankObject, "Images/smoke", trailPosition2,
                       BlendState.AlphaBlend, 0.03f, 0.05f, 0.15f, 0.3f, 0, 10, 250, 350);
                tankObject.FireTrailThruster = new SmokeTrailParticleEngine(game, tankObject, "Images/Explosion2", trailPosition2,
                        BlendState.Additive, 0.03f, 0.05f, 0.12f, 0.25f, 0, 10, 200, 300);
                tankObject.SmokeTrailThruster.Direction = new Vector2(0, -1);
                tankObject.FireTrailThruster.Direction = new Vector2(0, -1);

                tankObject.SmokeTrailThruster2 = new SmokeTrailParticleEngine(game, tankObject, "Images/smoke", trailPosition,
                       BlendState.AlphaBlend, 0.03f, 0.05f, 0.15f, 0.3f, 0, 10, 250, 350);
                tankObject.FireTrailThruster2 = new SmokeTrailParticleEngine(game, tankObject, "Images/Explosion2", trailPosition,
                        BlendState.Additive, 0.03f, 0.05f, 0.12f, 0.25f, 0, 10, 200, 300);

                tankObject.SmokeTrailThruster2.Direction = new Vector2(0, -1);
                tankObject.FireTrailThruster2.Direction = new Vector2(0, -1);   

                // Registering with the manager is what makes the engines update and draw; the tank
                // only keeps references for later removal.
                smokeTrailManager.Add(tankObject.SmokeTrailThruster);
                smokeTrailManager.Add(tankObject.FireTrailThruster);
                smokeTrailManager.Add(tankObject.SmokeTrailThruster2);
                smokeTrailManager.Add(tankObject.FireTrailThruster2);
            }
        }

        /// <summary>
        /// This method adds smoke trails to a ship object if they do not already exist.
        /// The smoke trails (2 trails) are added based on the ship's movement direction.
        /// </summary>
        /// <param name="tankObject"></param>
        private void ManageThrusterSmokeTrail(TankObject tankObject, ObjectSide objectSide)
        {
            // Only the first thruster pair is checked, so a call made while trails exist does
            // nothing.
            if (tankObject.SmokeTrailThruster == null && tankObject.FireTrailThruster == null)
            {
                Vector2 trailPosition = Vector2.Zero;

                if (objectSide == ObjectSide.Left)
                {
                    // Moving left puts the exhaust 105 scaled pixels in from the left; for a
                    // 100-pixel-high texture at scale 1 its Y is Position.Y + 92.
                    trailPosition = new Vector2((tankObject.Position.X + (105 * tankObject.ObjectScale.X)),
                        tankObject.Position.Y + (tankObject.Texture.Height - 8) * tankObject.ObjectScale.Y);
                }
                else
                {
                    // Moving right puts the exhaust 20 scaled pixels behind the left edge.
                    trailPosition = new Vector2((tankObject.Position.X - (20 * tankObject.ObjectScale.X)),
                        tankObject.Position.Y + (tankObject.Texture.Height - 8) * tankObject.ObjectScale.Y);                   
                }

                // These engines keep the constructor's default direction, unlike the reverse and
                // main engine trails, which set theirs explicitly.
                tankObject.SmokeTrailThruster = new SmokeTrailParticleEngine(game, tankObject, "Images/smoke", trailPosition, 
                    BlendState.AlphaBlend, 0.04f, 0.08f, 0.18f, 0.36f);
                tankObject.FireTrailThruster = new SmokeTrailParticleEngine(game, tankObject, "Images/Explosion2", trailPosition, 
                    BlendState.Additive, 0.04f, 0.08f, 0.12f, 0.25f);           

                smokeTrailManager.Add(tankObject.SmokeTrailThruster);
                smokeTrailManager.Add(tankObject.FireTrailThruster);
            }
        }

        /// <summary>
        /// This method adds smoke trails to a ship object if they do not already exist.
        /// The smoke trails (2 trails) are added based on the ship's movement direction.
        /// </summary>
        /// <param name="tankObject"></param>
        public void ManageMainEngineSmokeTrail(TankObject tankObject)
        {
            // Creates the trail pair below the ship only if neither main engine slot is filled.
            if (tankObject.SmokeTrailMainEngine == null && tankObject.FireTrailMainEngine == null)
            {
                // Centred horizontally and placed 15 scaled pixels below the sprite; for a
                // 100-pixel-wide, 100-pixel-high texture at scale 1 this is (X + 46, Y + 115).
                Vector2 trailPosition = new Vector2((tankObject.Position.X + (tankObject.Texture.Width - 8) / 2f * tankObject.ObjectScale.X),
                        tankObject.Position.Y + (tankObject.Texture.Height + 15) * tankObject.ObjectScale.Y);

                tankObject.SmokeTrailMainEngine = new SmokeTrailParticleEngine(game, tankObject, "Images/smoke", trailPosition,
                    BlendState.AlphaBlend, 0.08f, 0.14f, 0.5f, 1.0f, 0, 10, 300, 500);
                tankObject.FireTrailMainEngine = new SmokeTrailParticleEngine(game, tankObject, "Images/Explosion2", trailPosition,
                    BlendState.Additive, 0.08f, 0.14f, 0.5f, 0.1f, 0, 10, 300, 500);

                // Direction (0, 1) points the exhaust down the screen, opposite to the (0, -1)
                // used by the reverse thrusters.
                tankObject.SmokeTrailMainEngine.Direction = new Vector2(0, 1);
                tankObject.FireTrailMainEngine.Direction = new Vector2(0, 1);

                smokeTrailManager.Add(tankObject.SmokeTrailMainEngine);
                smokeTrailManager.Add(tankObject.FireTrailMainEngine);
            }
        }

        /// <summary>
        /// This method will draw all the game objects in this manager.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            if (status == ManagerStatus.Running)
            {
                // Trails are drawn in their own pass before the tank batch, so the tank sprite
                // paints over them.
                smokeTrailManager.Draw(gameTime);

                game.SpriteBatch.Begin();

                foreach (TankObject tankObject in gameObjects)
                {
                    game.SpriteBatch.Draw(tankObject.Texture, tankObject.Position, null, tankObject.Color,
                        tankObject.Rotation, Vector2.Zero, tankObject.ObjectScale, SpriteEffects.None, 1);
                }

                game.SpriteBatch.End();
            }
        }

        /// <summary>
        /// This method will display the tank on the screen (world)
        /// </summary>
        /// <param name="tank"></param>
        public void DisplayTank(TankObject tank)
        {
            // Adds through the base manager, which applies its own rules such as MaxGameObjects.
            Add(tank);
        }

        /// <summary>
        /// Clears each tank's trail references and then empties the trail manager, so no engine
        /// keeps drawing after the tank drops them.
        /// </summary>
        public void RemoveSmokeTrails()
        {
            foreach (TankObject tankObject in GameObjects)
            {
                tankObject.RemoveTrails();
            }

            smokeTrailManager.RemoveAll();
        }

        /// <summary>
        /// This method restores the TankObjects new object state.
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        protected override GameObject ResetState(GameObject gameObject)
        {
            // The object must be a TankObject; any other type makes the cast null and the next
            // line throws.
            TankObject tank = gameObject as TankObject;

            tank.RegularTexture = game.Content.Load<Texture2D>("Images/ShipStationary");
            tank.ReverseThrustersTexture = game.Content.Load<Texture2D>("Images/ShipReverseThrusters");
            tank.Texture = tank.RegularTexture;
            // Only X is set, so horizontal movement covers 6 scaled pixels per frame and any
            // vertical speed left from animation mode is cleared.
            tank.Velocity = new Vector2(6 * game.GameScaleVector3.X, 0);
            tank.DirectionType = TankDirectionType.Stationary;

            tank.Color = Color.White;
            tank.currentFrame = 1;
            tank.UpdateColorRequired = false;
            tank.IsInBlastZone = false;
            // A step of -51 starts the pulse by darkening from white.
            tank.ColorIncrease = -51;
            // Returns the tank to input control; animation mode must be set again after a reset.
            tank.IsAnimationMode = false;

            return tank;
        }

        /// <summary>
        /// This method is responsible for determining if the specified game object (3D)
        /// collides with any objects (2D) in this manager.
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        public override bool IsCollision(GameObject3D gameObject, out GameObject2D gameObject2D)
        {
            bool isCollision = false;

            TankObject tankObject;

            foreach (GameObject2D go in GameObjects)
            {
                tankObject = go as TankObject;

                foreach (BoundingSphere sphereGameObject in gameObject.TransformedBoundingSpheres)
                {
                    // BoundingSphere is a struct, so shrinking and flattening this copy leaves the
                    // object's own spheres untouched.
                    BoundingSphere sphere = sphereGameObject;
                    // A radius of 10 becomes 8, making hits require closer overlap than the full
                    // sphere.
                    sphere.Radius = sphere.Radius * .8f;
                    // Z is set to 0 so the sphere lies in the same plane as the tank's boxes.
                    sphere.Center.Z = 0;

                    foreach (BoundingBox box in tankObject.BoundingBoxes3D)
                    {
                        if (sphere.Intersects(box))
                        {
                            // Returns the first box hit; remaining spheres and tanks are not
                            // checked.
                            gameObject2D = tankObject;
                            isCollision = true;
                            return isCollision;
                        }
                    }
                }
            }

            // The out parameter must be assigned on every path, so no hit yields null with false.
            gameObject2D = null;
            return isCollision;
        }

        /// <summary>
        /// This method resumes this manager from a previous suspension.
        /// </summary>
        public override void Resume()
        {
            if (ShipMoveSideToSideSoundEffect != null)
            {
                // Volume is re-read from SoundLevel on resume, so a change made while paused takes
                // effect.
                ShipMoveSideToSideSoundEffect.Volume = game.SoundLevel * .1f;

                // Only a sound paused by Pause is restarted; a stopped one waits until the tank
                // moves again.
                if (ShipMoveSideToSideSoundEffect.State == SoundState.Paused)
                {
                    ShipMoveSideToSideSoundEffect.Play();
                }
            }

            base.Resume();
        }

        /// <summary>
        /// This method suspends this manager from updating and drawing.
        /// </summary>
        public override void Pause()
        {
            // Pausing only a playing instance lets Resume tell, by the Paused state, which sound
            // to restart.
            if (ShipMoveSideToSideSoundEffect != null && ShipMoveSideToSideSoundEffect.State == SoundState.Playing)
            {
                ShipMoveSideToSideSoundEffect.Pause();
            }

            base.Pause();
        }

        /// <summary>
        /// This method stops this manager.
        /// </summary>
        public override void Stop()
        {
            if (ShipMoveSideToSideSoundEffect != null && ShipMoveSideToSideSoundEffect.IsDisposed == false)
            {
                // Setting the field to null after Dispose lets Start or the next move create a new
                // instance.
                ShipMoveSideToSideSoundEffect.Dispose();
                ShipMoveSideToSideSoundEffect = null;
            }

            base.Stop();
        }

        /// <summary>
        /// This method starts up this manager.
        /// </summary>
        public override void Start()
        {
            // Builds the instance ahead of movement with the same tenth-of-SoundLevel volume used
            // on lazy creation.
            if (ShipMoveSideToSideSoundEffect == null)
            {
                ShipMoveSideToSideSoundEffect = game.Content.Load<SoundEffect>("Sound/ShipMoveSideToSide").CreateInstance();
                ShipMoveSideToSideSoundEffect.Volume = game.SoundLevel * .1f;
            }

            base.Start();
        }
    }
}
