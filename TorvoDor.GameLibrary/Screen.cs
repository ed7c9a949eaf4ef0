using System;
using TorvoDor.GameLibrary.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace TorvoDor.GameLibrary
{
    /// <summary>
    /// Base for game screens. It holds the screen state, the fade-out overlay and the deferred exit
    /// request.
    /// </summary>
    public abstract class Screen
    {
        #region Declarations

        /// <summary>
        /// The constructor overwrites this with Active.
        /// </summary>
        private ScreenState screenState = ScreenState.Inactive;
        /// <summary>
        /// This is the alpha added per update. From 0, a step of 15 reaches 255 on the 17th update
        /// (15 × 17 = 255), and the fade completes on the next one.
        /// </summary>
        private int fadeStep = 15;
        private bool isExitRequested;
        protected Menu menu;
        protected Texture2D backgroundTexture;
        protected Vector2 backgroundTexturePosition;
        public Texture2D FadeTexture;
        public Vector2 FadeTexturePosition;
        public bool IsFadingOut;
        public bool IsFadeOperationComplete;
        protected Color fadeColor;
        protected bool isInitialized;
        protected TorvoDorGame game;

        #endregion

        #region Events

        public event EventHandler ExitRequested;
        public event ScreenStateChangedEventHandler ScreenStateChanged;

        #endregion

        #region Screen state monitoring properties

        public virtual ScreenState State
        {
            get
            {
                return screenState;
            }
            set
            {
                // Setting the state always goes through OnScreenStateChanged, so the event fires
                // even when the new value equals the old one.
                OnScreenStateChanged(value);
            }
        }

        public virtual bool CanDraw
        {
            // TransitionOn and InputDisabled draw but do not update. UpdateOnly updates but does
            // not draw. The remaining states do neither.
            get { return State == ScreenState.Active || State == ScreenState.DrawOnly || State == ScreenState.InputDisabled || State == ScreenState.TransitionOn; }            
        }

        public virtual bool CanUpdate
        {
            get { return State == ScreenState.Active || State == ScreenState.UpdateOnly; }
        }

        #endregion

        public Screen(TorvoDorGame game)
        {
            if (game == null)
            {
                throw (new ArgumentNullException("game"));
            }

            this.game = game;
            // The constructor reads the game's coordinates, which is why a null game is rejected
            // first.
            backgroundTexturePosition.X = this.game.ScreenCoordinates2D.Left;
            backgroundTexturePosition.Y = this.game.ScreenCoordinates2D.Top;
            
            //default
            this.screenState = ScreenState.Active;
        }

        protected virtual void OnScreenStateChanged(ScreenState newState)
        {
            //capture the current state. we need it when we raise the event
            ScreenState previousScreenState = State;

            //now override with new state
            screenState = newState;

            //raise the screen state changed event
            if (ScreenStateChanged != null)
            {
                // The event carries the state as it was before the assignment above.
                ScreenStateChanged(this, new ScreenStateChangedEventArgs(previousScreenState, screenState));
            }
        }

        public virtual void InitializeAndLoadContent()
        {
            // Fading draws FadeTexture, so this must run before any fade is started.
            FadeTexture = game.ScreenManager.DefaultFadeTexture;
            FadeTexturePosition = Vector2.Zero;
            isInitialized = true;
        }

        //can be overridden by derived classes
        public virtual void Draw(GameTime gameTime)
        {
            //check if we can actually draw
            if (!CanDraw)
            {
                return;
            }

            // The fade is drawn last so it covers whatever a derived screen drew before calling
            // this.
            DrawFade();
        }

        protected void DrawBackgroundTexture()
        {
            //draw the background
            game.SpriteBatch.Draw(backgroundTexture, backgroundTexturePosition, null, Color.White, 0.0f, Vector2.Zero,
                game.GameScaleVector2, SpriteEffects.None, 1.0f);
        }

        protected void DrawFade()
        {
            //draw the fade
            if (IsFadingOut)
            {
                // The overlay uses its own Begin/End pair. It must be called outside any other
                // Begin/End on the same SpriteBatch, which XNA rejects when nested.
                game.SpriteBatch.Begin();
                game.SpriteBatch.Draw(FadeTexture, FadeTexturePosition, null, fadeColor, 0,
                    Vector2.Zero, game.GameScaleVector2, SpriteEffects.None, 0);
                game.SpriteBatch.End();
            }
        }

        protected void DoFadeOut()
        {
            DoFadeOut(fadeStep);
        }

        protected void DoFadeOut(int fadeStep)
        {
            // The step is kept, so later calls to DoFadeOut() without an argument reuse it.
            this.fadeStep = fadeStep;

            IsFadeOperationComplete = false;
            IsFadingOut = true;
        }

        public virtual void Close()
        {
            //dispose the menu and screen
            if (menu != null)
            {
                menu.Dispose();
            }

            // Going through the property raises ScreenStateChanged with Closed.
            State = ScreenState.Closed;
        }

        public virtual void Update(GameTime gameTime)
        {
            //check if we can actually update
            if (!CanUpdate)
            {
                return;
            }

            //perform fade overlay updates here
            if (IsFadingOut)
            {
                // Completion is checked before stepping. Full alpha is reached on one update and
                // is drawn at least once before the fade ends on a later update. Alpha is reset to
                // 0 for the next fade.
                if (fadeColor.A >= 255)
                {
                    IsFadeOperationComplete = true;
                    IsFadingOut = false;
                    fadeColor.A = 0;

                    //check if someone requested for exit. perform it here after fading is complete
                    if (isExitRequested)
                    {
                        //reset the exit request
                        isExitRequested = false;
                                            
                        //now allow the event to raise
                        OnExitRequested(false);
                    }

                    return;
                }

                // Clamping here keeps the byte from wrapping. For example, 250 + 15 would
                // otherwise become 9.
                if (fadeColor.A + fadeStep > 255)
                {
                    fadeColor.A = 255;
                    return;
                }

                fadeColor.A += (byte)fadeStep;
            }
        }

        
        //Derived classes can choose to override this event and call this implementation
        //if fadeOut is true then we do not raise the event. We just set a flag and do fade the screen 
        //and on the next update call the event is raised
        protected virtual void OnExitRequested(bool fadeOut)
        {
            //only raise the event when the screen is active otherwise, the screen
            //that is exiting/fading out will react to the request and spoil the party
            //also, set isExitRequested which is used for mainly when fading out.
            //it will be assigned false after the event is raised

            if (State != ScreenState.Active)
            {
                return;
            }

            // A fading exit only sets a flag. The event fires later from Update, so the screen
            // must stay updatable (CanUpdate) until the fade finishes.
            if (fadeOut)
            {
                DoFadeOut();

                //designate that we have an exit request
                isExitRequested = true;
            }
            else
            {
                //raise the event    
                if (ExitRequested != null)
                {
                    ExitRequested(this, new EventArgs());
                }
            }
        }
    }
}
