/*
 * Turns XNA gamepad, keyboard and mouse polling into true/false answers about what the player
 * wants to do. Update stores gamepad snapshots for the game's chosen player index, and nearly all
 * gamepad properties read the default dead zone snapshot, so Update must run each frame before
 * they are read. Many getters are edge-triggered: a private static flag latches on the first read
 * that sees the press and clears only once the input is released. Reading such a property
 * therefore changes state, and two reads in one frame yield true at most once. Until a player
 * index exists, the Start and A getters try to claim one from any connected pad.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary
{
	/// <summary>
	/// Supports mouse, Gamepad, and Keyboard Input
	/// Breif Example 
	/// <code>
	///private void Update(GameTime gameTime)
	///		{
	///			InputHelper.Update();
	///		}</code>
	/// </summary>
	public static class InputHelper
	{
		/// <summary>
		/// Latches for the menu getters below; they stay set while the stick or D-pad that
		/// triggered them is held.
		/// </summary>
		private static bool isMenuItemLevelIndicatorIncreasePressed = false;
		private static bool isMenuItemLevelIndicatorDecreasePressed = false;
		private static bool isAKeyPressed = false;
		private static bool isGoBackPressed = false;
		private static bool isMenuItemMoveUpPressed = false;
		private static bool isMenuItemMoveDownPressed = false;
		
		private static bool isButtonBPressed = false;
		private static bool isButtonXPressed = false;
		private static bool isButtonYPressed = false;
		private static bool isFullScreenTogglePressed = false;

		/// <summary>
		/// Latches for the edge-triggered gamepad getters; a flag set while its input is held
		/// suppresses repeats.
		/// </summary>
		private static bool isGamePadStartPressed = false;
		private static bool isGamePadLeftTriggerPressed = false;
		private static bool isGamePadRightTriggerPressed = false;
		private static bool isGamePadDPadRightPressed = false;
		private static bool isGamePadDPadLeftPressed = false;
		private static bool isGamePadDPadUpPressed = false;
		private static bool isGamePadDPadDownPressed = false;
		private static bool isGamePadAButtonPressed = false;
		private static bool isGamePadBButtonPressed = false;
		private static bool isGamePadXButtonPressed = false;
		private static bool isGamePadYButtonPressed = false;

		private static bool isRightMouseButtonPressed = false;
		/// <summary>
		/// Frames left before IsRightMouseButtonPressedWithDelay reports a held button again; 0
		/// means the next press is reported at once.
		/// </summary>
		private static int rightMouseButtonPressedFrameCount = 0;
        
        private static bool isLeftMouseButtonPressed = false;
        private static int leftMouseButtonPressedFrameCount = 0;

		/// <summary>
		/// Update reads this without a null check, so it must be assigned before the first Update;
		/// the getters instead return false while it is null.
		/// </summary>
		public static TorvoDorGame Game
		{
			set;
			get;
		}

		public static GamePadState GamePadStateCircularDeadZone
		{
			set;
			get;
		}
		/// <summary>
		/// Read by nearly every gamepad getter; it keeps its last value, initially the default
		/// struct with nothing pressed, while no player index is set.
		/// </summary>
		public static GamePadState GamePadStateDefaultDeadZone
		{
			set;
			get;
		}

		/// <summary>
		/// Call only once per update to avoid inconsitances
		/// </summary>
		public static void Update()
		{
			// With no player index the snapshots are not refreshed, so gamepad getters keep seeing
			// the last polled state.
			if (Game.IsPlayerIndexSet)
			{
				GamePadStateCircularDeadZone = GamePad.GetState(Game.PlayerIndex, GamePadDeadZone.Circular);
				GamePadStateDefaultDeadZone = GamePad.GetState(Game.PlayerIndex);
			}
		}

		public static bool IsMouseOnScreen(ScreenCoordinates boundary)
		{
			MouseState mouseState = Mouse.GetState();
			// The comparisons are strict, so a cursor exactly on an edge counts as off screen;
			// with Left = 0, X = 0 gives false.
			return mouseState.Y > boundary.Top && mouseState.Y < boundary.Bottom && mouseState.X > boundary.Left && mouseState.X < boundary.Right;
		}
        
        #region Public Players Intentions... see readme...
		/// <summary>
		/// Level-triggered: true on every frame the left stick is pushed past 0.5 to the right.
		/// </summary>
		public static bool IsMoveRightPressed
		{
			get
			{
				return (IsGamePadMoveRightPressed);
			}
		}

		/// <summary>
		/// To Players Left
		/// </summary>
		public static bool IsMoveLeftPressed
		{
			get
			{
				return (IsGamePadMoveLeftPressed);
			}
		}

        public static bool IsFireBulletPressed
        {
            get
            {
                // The right trigger getter is edge-triggered, so holding the trigger reports one
                // shot per pull.
                return (IsGamePadRightTriggerPressed);
            }
        }

		#endregion

		#region Gamepad Shortcuts

		public static bool IsMenuItemLevelIndicatorIncreasePressed
		{
			get
			{
				// A held D-pad reads true only on its first frame, because its own getter latches.
				// This latch therefore mainly holds back a held stick: one step per push past 0.5.
				if (IsGamePadMoveRightPressed  || IsGamePadDPadRightPressed )
				{
					if (!isMenuItemLevelIndicatorIncreasePressed)
					{
						isMenuItemLevelIndicatorIncreasePressed = true;
						return (true);
					}
				}
				// Clears only when neither the stick nor a fresh D-pad press is seen on this read.
				if (!IsGamePadMoveRightPressed && !IsGamePadDPadRightPressed)
				{
					isMenuItemLevelIndicatorIncreasePressed = false;
				}
				return (false);
			}
		}

		public static bool IsMenuItemLevelIndicatorDecreasePressed
		{
			get
			{
				// Mirrors the increase getter for leftward stick or D-pad input.
				if (IsGamePadMoveLeftPressed || IsGamePadDPadLeftPressed)
				{
					if (!isMenuItemLevelIndicatorDecreasePressed)
					{
						isMenuItemLevelIndicatorDecreasePressed = true;
						return (true);
					}
				}
				if (!IsGamePadMoveLeftPressed && !IsGamePadDPadLeftPressed)
				{
					isMenuItemLevelIndicatorDecreasePressed = false;
				}
				return (false);
			}
		}

		public static bool IsMenuItemPressed
		{
			get
			{
				// Delegates to the A button getter, so this read can also claim the player index.
				return (IsGamePadAButtonPressed);
			}
		}

		public static bool IsGoBackPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// B and Back share one latch, and it clears only when both are released. This
					// is a separate latch from IsGamePadBButtonPressed.
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.B) || GamePadStateDefaultDeadZone.IsButtonDown(Buttons.Back))
					{
						if (!isGoBackPressed)
						{
							isGoBackPressed = true;
							return (true);
						}
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.B) && !GamePadStateDefaultDeadZone.IsButtonDown(Buttons.Back))
					{
						isGoBackPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsMenuItemMoveUpPressed
		{
			get
			{
				// Uses the same stick-or-D-pad latching scheme as the level indicator getters.
				if (IsGamePadMoveUpPressed || IsGamePadDPadUpPressed)
				{
					if (!isMenuItemMoveUpPressed)
					{
						isMenuItemMoveUpPressed = true;
						return (true);
					}
				}
				if (!IsGamePadMoveUpPressed && !IsGamePadDPadUpPressed)
				{
					isMenuItemMoveUpPressed = false;
				}
				return (false);
			}
		}

		public static bool IsMenuItemMoveDownPressed
		{
			get
			{
				if (IsGamePadMoveDownPressed || IsGamePadDPadDownPressed)
				{
					if (!isMenuItemMoveDownPressed)
					{
						isMenuItemMoveDownPressed = true;
						return (true);
					}
				}
				if (!IsGamePadMoveDownPressed && !IsGamePadDPadDownPressed)
				{
					isMenuItemMoveDownPressed = false;
				}
				return (false);
			}
		}

		public static bool IsButtonAPressed
		{
			get
			{
				// Routes through IsMenuItemPressed, so reads of either property share the A button
				// latch.
				return (IsMenuItemPressed);
			}
		}

		public static bool IsButtonBPressed
		{
			get
			{
				// Goes through IsGoBackPressed, so Back also counts as B here, and the go-back
				// latch is shared.
				return (IsGoBackPressed);
			}
		}

		public static bool IsButtonXPressed
		{
			get
			{
				return (IsGamePadXButtonPressed);
			}
		}
		
		public static bool IsButtonYPressed
		{
			get
			{
				return (IsGamePadYButtonPressed);
			}
		}

		public static bool IsFullScreenTogglePressed
		{
			get
			{
				// Alt+Enter reports once. The latch clears only on a read where Alt is still down
				// and Enter is up.
				if (Keyboard.GetState().IsKeyDown(Keys.LeftAlt) || Keyboard.GetState().IsKeyDown(Keys.RightAlt))
				{
					if (Keyboard.GetState().IsKeyDown(Keys.Enter) && !isFullScreenTogglePressed)
					{
						isFullScreenTogglePressed = true;
						return (true);
					}
				}
				if (Keyboard.GetState().IsKeyDown(Keys.LeftAlt) || Keyboard.GetState().IsKeyDown(Keys.RightAlt))
				{
					if (!Keyboard.GetState().IsKeyDown(Keys.Enter))
					{
						isFullScreenTogglePressed = false;
					}
				}
				return (false);
			}
		}

		#endregion

		#region GamePad State

		/// <summary>
		/// Is the right analog stick active?
		/// ( To the Up )
		/// </summary>
		public static bool IsGamePadRightTSActive
		{
			get
			{
				// Returns true only for upward deflection; a purely sideways or downward
				// deflection gives false.
				if (GamePadStateDefaultDeadZone.ThumbSticks.Right.X != 0 || GamePadStateDefaultDeadZone.ThumbSticks.Right.Y != 0)
				{
					return (GamePadStateDefaultDeadZone.ThumbSticks.Right.Y > 0);
				}
				return (false);
			}
		}

		/// <summary>
		/// Represents the pressed attribute of gamepad state 
		/// datastructure for menu button or pause features.
		/// </summary>
		public static bool IsGamePadStartPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// Before a player index exists, Start or A on any connected pad claims it, and
					// the result of that attempt is returned. The latch is set so a Start still
					// held after claiming does not fire again.
					if (!Game.IsPlayerIndexSet)
					{
						isGamePadStartPressed = true;
						return (TrySetPlayerIndex());
					}
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.Start) && !isGamePadStartPressed)
					{
						isGamePadStartPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.Start))
					{
						isGamePadStartPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsPreSignInGamePadBackPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// Scans all four pads regardless of the player index and keeps no latch, so it
					// is true on every frame Back is held on any connected pad.
					for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
					{
						GamePadState state = GamePad.GetState(playerIndex);
						if (state.IsConnected)
						{
							if (GamePad.GetState(playerIndex).IsButtonDown(Buttons.Back))
							{
								return (true);
							}
						}
					}
				}
				return (false);
			}
		}

		/// <summary>
		/// Checks all controlers to see who pressed Start,
		/// the first one to do so then becomes the player One
		/// and other gamepad controls are ignored.
		/// </summary>
		public static bool TrySetPlayerIndex()
		{
			// Pads are checked from One to Four, so if two pads press at once the lower index
			// wins.
			for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
			{
				GamePadState state = GamePad.GetState(playerIndex);
				if (state.IsConnected)
				{
					if (GamePad.GetState(playerIndex).IsButtonDown(Buttons.Start) || GamePad.GetState(playerIndex).IsButtonDown(Buttons.A))
					{
						Game.PlayerIndex = playerIndex;
						// Refreshes the snapshots at once so getters read in the same frame see
						// the newly chosen pad.
						Update();
						return (true);
					}
				}
			}
			return (false);
		}

		public static bool IsGamePadMoveUpPressed
		{
			get
			{
				// Level-triggered threshold of 0.5 on the default dead zone stick; for example, Y
				// = 0.4 gives false.
				return (GamePadStateDefaultDeadZone.ThumbSticks.Left.Y > 0.5f);
			}
		}
        
        /// <summary>
        /// Xbox 360 Right Thumb Stick
        /// </summary>
        public static bool IsGamePadRightThumbStickActive
        {
            get
            {
                // Any nonzero right stick deflection counts; beyond the dead zone there is no
                // threshold.
                return IsGamePadRightThumbStickUp || IsGamePadRightThumbStickRight || IsGamePadRightThumbStickLeft || IsGamePadRightThumbStickDown;
            }
        }

        public static bool IsGamePadRightThumbStickRight
        {
            get
            {
                // Level-triggered; these four directional getters keep no latch.
                return GamePadStateDefaultDeadZone.ThumbSticks.Right.X > 0;
            }
        }

        public static bool IsGamePadRightThumbStickLeft
        {
            get
            {
                return GamePadStateDefaultDeadZone.ThumbSticks.Right.X < 0;
            }
        }

        public static bool IsGamePadRightThumbStickUp
        {
            get
            {
                return GamePadStateDefaultDeadZone.ThumbSticks.Right.Y > 0;
            }
        }

        public static bool IsGamePadRightThumbStickDown
        {
            get
            {
                return GamePadStateDefaultDeadZone.ThumbSticks.Right.Y < 0;
            }
        }

		public static bool IsGamePadMoveDownPressed
		{
			get
			{
				return (GamePadStateDefaultDeadZone.ThumbSticks.Left.Y < -0.5f);
			}
		}

		public static bool IsGamePadMoveRightPressed
		{
			get
			{
				return (GamePadStateDefaultDeadZone.ThumbSticks.Left.X > 0.5f);
			}
		}

		public static bool IsGamePadMoveLeftPressed
		{
			get
			{
				return (GamePadStateDefaultDeadZone.ThumbSticks.Left.X < -0.5f);
			}
		}

		public static bool IsGamePadLeftTriggerPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// A trigger counts as pulled above 0.5. A value of 0.3 reports nothing and
					// clears the latch.
					if (GamePadStateDefaultDeadZone.Triggers.Left > 0.5f && !isGamePadLeftTriggerPressed)
					{
						isGamePadLeftTriggerPressed = true;
						return (true);
					}
					// The latch clears only when the trigger drops to 0.5 or below.
					if (!( GamePadStateDefaultDeadZone.Triggers.Left > 0.5f))
					{
						isGamePadLeftTriggerPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadRightTriggerPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					if (GamePadStateDefaultDeadZone.Triggers.Right > 0.5f && !isGamePadRightTriggerPressed)
					{
						isGamePadRightTriggerPressed = true;
						return (true);
					}
					if (!(GamePadStateDefaultDeadZone.Triggers.Right > 0.5f))
					{
						isGamePadRightTriggerPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadDPadRightPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// D-pad getters report once per press; the latch clears when the button is up
					// on a read.
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadRight) && !isGamePadDPadRightPressed)
					{
						isGamePadDPadRightPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadRight))
					{
						isGamePadDPadRightPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadDPadLeftPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadLeft) && !isGamePadDPadLeftPressed)
					{
						isGamePadDPadLeftPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadLeft))
					{
						isGamePadDPadLeftPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadDPadUpPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadUp) && !isGamePadDPadUpPressed)
					{
						isGamePadDPadUpPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadUp))
					{
						isGamePadDPadUpPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadDPadDownPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadDown) && !isGamePadDPadDownPressed)
					{
						isGamePadDPadDownPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.DPadDown))
					{
						isGamePadDPadDownPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadAButtonPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// Like Start, the A button claims a player index while none is set, and it
					// returns whether that succeeded.
					if (!Game.IsPlayerIndexSet)
					{
						isGamePadAButtonPressed = true;
						return (TrySetPlayerIndex());
					}
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.A) && !isGamePadAButtonPressed)
					{
						isGamePadAButtonPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.A))
					{
						isGamePadAButtonPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadBButtonPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					// Separate from IsGoBackPressed, so B reads through this getter do not consume
					// the go-back latch.
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.B) && !isGamePadBButtonPressed)
					{
						isGamePadBButtonPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.B))
					{
						isGamePadBButtonPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadXButtonPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.X) && !isGamePadXButtonPressed)
					{
						isGamePadXButtonPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.X))
					{
						isGamePadXButtonPressed = false;
					}
				}
				return (false);
			}
		}

		public static bool IsGamePadYButtonPressed
		{
			get
			{
				if (Game != null && Game.IsActive)
				{
					if (GamePadStateDefaultDeadZone.IsButtonDown(Buttons.Y) && !isGamePadYButtonPressed)
					{
						isGamePadYButtonPressed = true;
						return (true);
					}
					if (!GamePadStateDefaultDeadZone.IsButtonDown(Buttons.Y))
					{
						isGamePadYButtonPressed = false;
					}
				}
				return (false);
			}
		}
		#endregion

        #region Mouse Methods

        public static bool IsRightMouseButtonPressed
        {
            get
            {
                if (Game == null)
                {
                    return false;
                }
                // When the game is inactive or the cursor is off screen, the latch is left
                // unchanged and nothing is reported.
                if (Game.IsActive && IsMouseOnScreen(Game.ScreenCoordinates2D))
                {
                    MouseState currentMouseState = Mouse.GetState();
                    // The click is reported only on the first read that sees the button down.
                    if (currentMouseState.RightButton == ButtonState.Pressed)
                    {
                        if (!isRightMouseButtonPressed)
                        {
                            isRightMouseButtonPressed = true;
                            return (true);
                        }
                    }
                    if (Mouse.GetState().RightButton != ButtonState.Pressed)
                    {
                        isRightMouseButtonPressed = false;
                    }
                }
                return (false);
            }
        }

        /// <summary>
        /// Only returns true if right mouse button is held.
        /// This method is only needed for single player apps.
        /// </summary>
        public static bool IsRightMouseButtonPressedWithDelay(int delayRepeatFrameCount)
        {
            if (Game == null)
            {
                return false;
            }
            if (Game.IsActive && IsMouseOnScreen(Game.ScreenCoordinates2D))
            {
                MouseState currentMouseState = Mouse.GetState();
                if (currentMouseState.RightButton == ButtonState.Pressed)
                {
                    // Auto-repeat trace with delay 3: frame 1 sets the count to 3 and reports.
                    // Frames 2 to 4 count down to 0, and frame 5 reports again, so a held button
                    // fires every delay + 1 frames. With delay 0 it fires on every frame.
                    if (rightMouseButtonPressedFrameCount == 0)
                    {
                        rightMouseButtonPressedFrameCount = delayRepeatFrameCount;
                        return (true);
                    }
                }

                MouseState mouseState = Mouse.GetState();
                // The reporting frame returns early, so the decrement starts on the following
                // frame.
                if (mouseState.RightButton == ButtonState.Pressed)
                {
                    rightMouseButtonPressedFrameCount--;
                }
                else if (Mouse.GetState().RightButton != ButtonState.Pressed)
                {
                    // Releasing the button resets the count, so the next press reports
                    // immediately.
                    rightMouseButtonPressedFrameCount = 0;
                }
            }
            return (false);
        }

        
        
        public static bool IsLeftMouseButtonPressed
        {
            get
            {
                if (Game == null)
                {
                    return false;
                }
                if (Game.IsActive && IsMouseOnScreen(Game.ScreenCoordinates2D))
                {
                    MouseState currentMouseState = Mouse.GetState();
                    if (currentMouseState.LeftButton == ButtonState.Pressed)
                    {
                        if (!isLeftMouseButtonPressed)
                        {
                            isLeftMouseButtonPressed = true;
                            return (true);
                        }
                    }
                    if (Mouse.GetState().LeftButton != ButtonState.Pressed)
                    {
                        isLeftMouseButtonPressed = false;
                    }
                }
                return (false);
            }
        }

        /// <summary>
        /// Same auto-repeat scheme as the right button, using its own counter.
        /// </summary>
        public static bool IsLeftMouseButtonPressedWithDelay(int delayRepeatFrameCount)
        {
            if (Game == null)
            {
                return false;
            }
            if (Game.IsActive && IsMouseOnScreen(Game.ScreenCoordinates2D))
            {
                MouseState currentMouseState = Mouse.GetState();
                if (currentMouseState.LeftButton == ButtonState.Pressed)
                {
                    if (leftMouseButtonPressedFrameCount == 0)
                    {
                        leftMouseButtonPressedFrameCount = delayRepeatFrameCount;
                        return (true);
                    }
                }

                MouseState mouseState = Mouse.GetState();
                if (mouseState.LeftButton == ButtonState.Pressed)
                {
                    leftMouseButtonPressedFrameCount--;
                }
                else if (Mouse.GetState().LeftButton != ButtonState.Pressed)
                {
                    leftMouseButtonPressedFrameCount = 0;
                }
            }
            return (false);
        }

        #endregion

        #region Keyboard Methods

        public static bool IsExitGamePressed
        {
            get
            {
                // Level-triggered and does not check whether the game is active: true on every
                // frame Escape is held.
                if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                {
                    return (true);
                }
                return (false);
            }
        }

        /// <summary>
        /// Return Start
        /// </summary>
        public static bool IsPauseGamePressed
        {
            get
            {
                // Shares the Start latch, so pausing can also claim the player index.
                return (IsGamePadStartPressed);
            }
        }

        #endregion

    }
}
