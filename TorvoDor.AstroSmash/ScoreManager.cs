/*
 * Animates floating score labels. Each ScoreObject passed to DisplayScore is drawn as a string and
 * grows and drifts from its start for a set number of frames. It then fades channel by channel and
 * is removed once its color is all zero. Object caching is on in the base manager, and ResetState
 * puts a cached label back to its starting values. Growth and fade are both timed against
 * CurrentFrame, which Update advances once per frame for each label.
 */
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.AstroSmash {
    public sealed class ScoreManager : GameObjectManager2D {
        /// <summary>
        /// All four channels are zero; a label whose color reaches this is removed on the next
        /// update.
        /// </summary>
        private Color TransparentBlack = new Color(0, 0, 0, 0);
        public ScoreManager(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates, typeof(ScoreObject)) {
            UseGameObjectCaching = true;
        }

        public override void Draw(GameTime gameTime) {
            if (status == ManagerStatus.Running) {
                game.SpriteBatch.Begin();
                foreach (ScoreObject scoreObject in gameObjects) {
                    game.SpriteBatch.DrawString(
                        scoreObject.Font,
                        scoreObject.Score,
                        scoreObject.Position,
                        scoreObject.FontColor,
                        0f,
                        Vector2.Zero,
                        scoreObject.ObjectScale,
                        SpriteEffects.None,
                        0f);
                }
                game.SpriteBatch.End();
            }
        }

        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
            if (status == ManagerStatus.Running) {
                // Iterates backward so removing the current label does not skip the next one.
                for (int i = gameObjects.Count - 1; i >= 0; i--) {
                    ScoreObject scoreObject = gameObjects[i] as ScoreObject;
                    if (scoreObject.FontColor == TransparentBlack) {
                        // score is completely transparent so remove it and continue
                        this.Remove(scoreObject);
                        continue;
                    }
                    // Fading starts once CurrentFrame passes WaitToFadeFrameCount. Each channel
                    // drops by its velocity and is clamped at 0. The subtraction is done in int,
                    // so a step below zero is caught instead of wrapping the byte: A 25 with
                    // VelocityA 10 gives 15, 5, then 0.
                    if (scoreObject.CurrentFrame > scoreObject.WaitToFadeFrameCount) {
                        // Alpha only falls while R, G and B are all above zero, and otherwise
                        // snaps to 0. With the default blue (0, 0, 255, 255), the first fade frame
                        // therefore sets A to 0.
                        if (scoreObject.FontColor.A - scoreObject.VelocityA > 0 &&
                            scoreObject.FontColor.R > 0 &&
                            scoreObject.FontColor.G > 0 &&
                            scoreObject.FontColor.B > 0) {
                            scoreObject.FontColor.A -= scoreObject.VelocityA;
                        }
                        else {
                            scoreObject.FontColor.A = 0;
                        }

                        if (scoreObject.FontColor.R - scoreObject.VelocityR > 0) {
                            scoreObject.FontColor.R -= scoreObject.VelocityR;
                        }
                        else {
                            scoreObject.FontColor.R = 0;
                        }

                        if (scoreObject.FontColor.G - scoreObject.VelocityG > 0) {
                            scoreObject.FontColor.G -= scoreObject.VelocityG;
                        }
                        else {
                            scoreObject.FontColor.G = 0;
                        }

                        if (scoreObject.FontColor.B - scoreObject.VelocityB > 0) {
                            scoreObject.FontColor.B -= scoreObject.VelocityB;
                        }
                        else {
                            scoreObject.FontColor.B = 0;
                        }

                    }
                    // Until IncreaseScaleStopPointFrameCount, the label grows and stays centered
                    // on OriginalPosition.X. Velocity.X is half Size.X times the scale, so Size.X
                    // 40 at scale 0.5 gives X = original - 10. Y moves by Velocity.Y each frame.
                    if (scoreObject.IncreaseScaleStopPointFrameCount > scoreObject.CurrentFrame) {
                        scoreObject.ObjectScale = new Vector2(scoreObject.ObjectScale.X + scoreObject.ScaleIncrease.X, scoreObject.ObjectScale.Y + scoreObject.ScaleIncrease.Y);
                        scoreObject.Velocity.X = (scoreObject.Size.X / 2) * scoreObject.ObjectScale.X;
                        scoreObject.Position = new Vector2(scoreObject.OriginalPosition.X - scoreObject.Velocity.X, scoreObject.Position.Y + scoreObject.Velocity.Y);
                    }
                    scoreObject.CurrentFrame++;
                }
            }
        }

        public void DisplayScore(ScoreObject scoreObject) {
            if (scoreObject != null) {
                // Records the start point that anchors the label horizontally while it grows. A
                // null label is ignored.
                scoreObject.OriginalPosition = scoreObject.Position;
                this.Add(scoreObject);
            }
        }

        /// <summary>
        /// Restores a cached label to the ScoreObject defaults at half the game scale, with an
        /// upward step of twice that scale: at game scale 1, the scale is 0.5 and Velocity is (0,
        /// -1).
        /// </summary>
        protected override GameObject ResetState(GameObject gameObject) {
            ScoreObject scoreObject = gameObject as ScoreObject;
            scoreObject.Score = null;
            scoreObject.Font = null;
            scoreObject.ScaleIncrease = Vector2.Zero;
            scoreObject.VelocityA = 0;
            scoreObject.VelocityR = 0;
            scoreObject.VelocityG = 0;
            scoreObject.VelocityB = 0;
            scoreObject.Size = Vector2.Zero;
            scoreObject.OriginalPosition = Vector2.Zero;
            scoreObject.WaitToFadeFrameCount = 0;
            scoreObject.IncreaseScaleStopPointFrameCount = 0;
            scoreObject.CurrentFrame = 1;
            scoreObject.FontColor = new Color(0, 0, 255, 255);
            scoreObject.ObjectScale = new Vector2(game.GameScaleVector2.X / 2, game.GameScaleVector2.Y / 2);
            scoreObject.Velocity = new Vector2(0, scoreObject.ObjectScale.Y * -2);
            return scoreObject;
        }
    }
}
