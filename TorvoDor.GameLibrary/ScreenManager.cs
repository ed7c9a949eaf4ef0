/*
 * Holds the live screens and drives them each frame. Add only queues a screen. Update first moves
 * queued screens into the live list and calls InitializeAndLoadContent on each, then updates every
 * live screen, and finally drops those whose State is Closed. Draw visits live screens in the
 * order they were added, so later screens are drawn after earlier ones. Screens take the white
 * fade texture built here as their default.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary
{
    public class ScreenManager
    {
        #region Declarations

        private List<Screen> screens = new List<Screen>();
        private List<Screen> pendingNewScreens = new List<Screen>();
        private TorvoDorGame game;
        public Texture2D DefaultFadeTexture;

        #endregion

        /// <summary>
        /// GraphicsDevice must already exist when this runs; the texture is sized to the native
        /// resolution and every pixel is opaque white, so a screen can tint it with its fade color.
        /// </summary>
        public ScreenManager(TorvoDorGame game)
        {
            this.game = game;

            //create a default fade texture
            DefaultFadeTexture = new Texture2D(this.game.GraphicsDevice, this.game.NativeScreenResolution.Width,
                    this.game.NativeScreenResolution.Height);

            Color[] data = new Color[this.game.NativeScreenResolution.Width * this.game.NativeScreenResolution.Height];

            for (int index = 0; index < data.Length; index++)
            {
                data[index] = new Color(255, 255, 255, 255);
            }

            DefaultFadeTexture.SetData<Color>(data);
        }

        /// <summary>
        /// Remove all screens
        /// </summary>
        public void Reset()
        {
            // Also clears queued screens so none reappear on the next Update; Close is not called
            // on the dropped screens.
            pendingNewScreens.Clear();
            screens.Clear();
        }

        public void Add(Screen screen)
        {
            if (screen == null)
            {
                return;
            }

            // Queuing lets a screen call Add from its own Update without changing the list that
            // the foreach in Update is enumerating, which would throw.
            pendingNewScreens.Add(screen);
        }

        /// <summary>
        /// Only live screens count, so a screen queued since the last Update is reported as absent.
        /// </summary>
        public bool Exists(Screen screen)
        {
            if(screens.IndexOf(screen) > -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// called from Update event of the game
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Each screen joins the live list before it loads, and a screen that is added while
            // loading gets queued and handled in this same loop.
            while (pendingNewScreens.Count > 0)
            {
                screens.Add(pendingNewScreens[0]);
                pendingNewScreens[0].InitializeAndLoadContent();
                pendingNewScreens.Remove(pendingNewScreens[0]);
            }

            foreach (Screen screen in screens)
            {
                screen.Update(gameTime);
            }

            // Walks backwards so RemoveAt does not shift screens still to be checked; a screen
            // that closed during this Update is removed in the same call, before Draw.
            for (int i = screens.Count - 1; i >= 0; i--)
            {
                if (screens[i].State == ScreenState.Closed)
                {
                    RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// called from Draw event of the game after the game makes a call to ScreenManager.Draw
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(GameTime gameTime)
        {
            foreach (Screen screen in screens)
            {
                screen.Draw(gameTime);
            }
        }

        private void Remove(Screen screen)
        {
            if (screen != null)
            {
                screens.Remove(screen);
            }
        }

        private void RemoveAt(int index)
        {
            Screen currentScreen = screens[index];
            Remove(currentScreen);
        }

        /// <summary>
        /// Builds a new list on every read with only screens in the Active state; changing that
        /// list does not change the manager.
        /// </summary>
        public List<Screen> ActiveScreens
        {
            get
            {
                List<Screen> activeScreens = new List<Screen>();

                foreach (Screen screen in screens)
                {
                    if (screen.State == ScreenState.Active)
                    {
                        activeScreens.Add(screen);
                    }
                }

                return activeScreens;
            }
        }
    }
}
