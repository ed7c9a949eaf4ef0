/*
 * A screen that slides a background texture from above the top edge down to the vertical centre,
 * and keeps its owner's input disabled while it is shown. Update runs a small state machine. When
 * the box is idle (neither sliding nor slide-complete) it polls the enabled buttons. While sliding
 * it moves the texture each frame. Once slide-complete it acts on the button that started the
 * slide-out. A button press only sets a flag and starts the slide-out. The matching event, Close
 * and the owner's reactivation wait until that slide finishes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework.Audio;

namespace TorvoDor.AstroSmash
{
  /// <summary>
  /// A message box that slides onto the screen and reacts to the controller buttons.
  /// </summary>
  public class MessageBox : Screen
  {
    private ScreenCoordinates screenCoordinates;

    /// <summary>
    /// Its State is set to InputDisabled in the constructor and back to Active only after a
    /// button's slide-out finishes, so a non-null owner is required.
    /// </summary>
    public Screen Owner;
    /// <summary>
    /// Every flag defaults to false, and a button is ignored until its flag is set, so a caller
    /// must enable at least one button or the box can never close.
    /// </summary>
    public bool IsButtonAEnabled, IsButtonBEnabled, IsButtonXEnabled, IsButtonYEnabled;

    public SoundEffect OpenSound, CloseSound;

    /// <summary>
    /// Raised from Update after the slide-out ends, before Close and before the owner is
    /// reactivated.
    /// </summary>
    public event EventHandler ButtonAClicked;
    public event EventHandler ButtonBClicked;
    public event EventHandler ButtonXClicked;
    public event EventHandler ButtonYClicked;

    // We'll use these flags instead of Click() to allow the animtion to finish...
    bool isButtonAPressed, isButtonBPressed, isButtonXPressed, isButtonYPressed;

    // Sliding support...
    bool isSliding, isSlideComplete;
    /// <summary>
    /// directionY is +1 to move down or -1 to move up; velocityY is the step per frame before
    /// scaling; destinationY is the Y to reach.
    /// </summary>
    float directionY, velocityY, destinationY; // Could be a "Destination" Vector2.

    /// <summary>
    /// Initializes a new instance of MessageBox.
    /// </summary>
    /// <param name="game">THe game object.</param>
    /// <param name="screenCoordinates">The location the character.</param>
    public MessageBox(
      TorvoDorGame game, Texture2D texture, 
      ScreenCoordinates screenCoordinates, Screen owner)
      : base(game)
    {
      this.backgroundTexture = texture;

      this.screenCoordinates = screenCoordinates;

      // Load the sounds...
      OpenSound = this.game.Content.Load<SoundEffect>(@"Sound/OpenMessageBoxSound");
      CloseSound = this.game.Content.Load<SoundEffect>(@"Sound/CloseMessageBoxSound");

      Owner = owner;
      Owner.State = ScreenState.InputDisabled;
    }

    #region Initialize and Load Content Methods

    /// <summary>
    /// The content is loaded only one time.
    /// </summary>
    public override void InitializeAndLoadContent()
    {
      // Calculate the position of the texture...
      backgroundTexturePosition = new Vector2(
        screenCoordinates.Center.X - (backgroundTexture.Width * game.GameScaleVector2.X / 2),
        screenCoordinates.Top - (backgroundTexture.Height * game.GameScaleVector2.Y));

      // Slides in from just above Top. With scale 1, height 200, Top 0 and Center.Y 360, the box
      // starts at -200 and steps 40 per frame, reaching 160 after nine frames.
      DoSlide(40, 1, screenCoordinates.Center.Y - (backgroundTexture.Height * game.GameScaleVector2.Y / 2));

      base.InitializeAndLoadContent();
    }

    #endregion

    #region Update Methods
    public override void Update(GameTime gameTime)
    {
      if (CanUpdate)
      {
        base.Update(gameTime);

        // Idle state: only here is input read, and the else-if chain handles at most one button
        // per frame, with A checked first.
        if (!isSliding && !isSlideComplete)
        {
          if (InputHelper.IsButtonAPressed && IsButtonAEnabled)
          {
            isButtonAPressed = true;
            DoSlide(40, 1, screenCoordinates.Bottom);
          }
          else if (InputHelper.IsButtonBPressed && IsButtonBEnabled)
          {
            isButtonBPressed = true;
            // B sends the box back up past the top edge; A, X and Y drop it down to Bottom.
            DoSlide(40, -1, screenCoordinates.Top - (backgroundTexture.Height * game.GameScaleVector3.Y));
          }
          else if (InputHelper.IsButtonXPressed && IsButtonXEnabled)
          {
            isButtonXPressed = true;
            DoSlide(40, 1, screenCoordinates.Bottom);
          }
          else if (InputHelper.IsButtonYPressed && IsButtonYEnabled)
          {
            isButtonYPressed = true;
            DoSlide(40, 1, screenCoordinates.Bottom);
          }
        }
        else
        {
          if (isSliding)
          {
            // Keeps stepping while the box is still short of destinationY in its direction of
            // travel; the step is not clamped, so the final Y can pass the target by less than one
            // step.
            if ((directionY > 0 && backgroundTexturePosition.Y < destinationY) ||
                (directionY < 0 && backgroundTexturePosition.Y > destinationY))
            {
              // The step is scaled like the texture; at scale 1.5 a velocity of 40 moves 60 per
              // frame.
              backgroundTexturePosition.Y += directionY * (velocityY * game.GameScaleVector2.Y);
            }
            else
            {
              isSliding = false;
              // Dispatch happens on the next Update, in the slide-complete branch.
              isSlideComplete = true;
            }
          }
          else if (isSlideComplete)
          {
            // Use the isPressed flags...
            if (isButtonAPressed)
            {
              isButtonAPressed = false;
              if (ButtonAClicked != null)
              {
                // The handler runs while the owner's input is still disabled, because Close and
                // the reactivation come after it.
                ButtonAClicked(this, new EventArgs());
              }

              this.Close();
              Owner.State = ScreenState.Active;
            }
            else if (isButtonBPressed)
            {
              isButtonBPressed = false;
              if(ButtonBClicked != null)
              {
                ButtonBClicked(this, new EventArgs());
              }

              this.Close();
              Owner.State = ScreenState.Active;
            }
            else if (isButtonXPressed)
            {
              isButtonXPressed = false;
              if (ButtonXClicked != null)
              {
                ButtonXClicked(this, new EventArgs());
              }

              this.Close();
              Owner.State = ScreenState.Active;
            }
            else if (isButtonYPressed)
            {
              isButtonYPressed = false;
              if (ButtonYClicked != null)
              {
                ButtonYClicked(this, new EventArgs());
              }

              this.Close();
              Owner.State = ScreenState.Active;
            }

            // This also runs after the opening slide-in, when no pressed flag is set, which
            // returns the box to idle input polling.
            isSlideComplete = false;
          }
        }
      }
    }

    // The speed passed in is to keep things smooth across different GUIs.
    private void DoSlide(float velocityY, float directionY, float destinationY)
    {
      this.velocityY = velocityY;
      this.directionY = directionY;
      this.destinationY = destinationY;

      // Setting isSliding takes Update out of input polling until the slide ends. The sound choice
      // below depends on the caller setting a pressed flag before the call; the opening slide has
      // none set, so it plays OpenSound.
      isSliding = true;
      isSlideComplete = false;

      // Play the slide: a pressed button closes the box
      if (isButtonAPressed || isButtonBPressed || isButtonXPressed || isButtonYPressed)
      {
        CloseSound.Play();
      }
      else
      {
        OpenSound.Play();
      }
    }
    #endregion

    #region Draw Method

    public override void Draw(GameTime gameTime)
    {
      if (CanDraw)
      {
        // The background is drawn in its own Begin/End batch, at the slid position and scaled by
        // GameScaleVector2, before base.Draw runs.
        game.SpriteBatch.Begin();

        // Draw the background...
        game.SpriteBatch.Draw(
          backgroundTexture,
          backgroundTexturePosition,
          null,
          Color.White,
          0,
          Vector2.Zero,
          game.GameScaleVector2,
          SpriteEffects.None,
          1);

        game.SpriteBatch.End();

        base.Draw(gameTime);
      }
    }
    #endregion
  }
}
