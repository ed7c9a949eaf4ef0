/*
 * Keeps an ordered, vertically stacked list of menu items, moves one selection between enabled
 * items on up and down input, and passes Update and Draw on to every item. Selection is stored on
 * the items themselves through IsSelected, so SelectedItem and SelectedIndex scan the list on each
 * read, and each write clears the flag on all other items. Layout state is shared in
 * nextAvailablePosition: Add places a new item under the last one, while setting Position or
 * removing an item restacks all items from the menu position. Add assigns the item's position
 * before calling its LoadContent, so items are handed over unloaded. Dispose releases the pooled
 * move-sound instances and disposes every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace TorvoDor.GameLibrary.Controls
{
    /// <summary>
    /// Represents an area where menu buttons are drawn.
    /// </summary>
    public class Menu : ControlBase, IDisposable
    {
        /// <summary>
        /// List order is both the top-to-bottom layout order and the order that up and down
        /// navigation walks.
        /// </summary>
        private Collection<MenuItem> items = new Collection<MenuItem>();
        /// <summary>
        /// Running layout cursor: GetNextAvailablePosition only changes its Y, so its X comes from
        /// the last restack and stays zero until Position has been set.
        /// </summary>
        private Vector2 nextAvailablePosition = new Vector2();
        private Vector2 menuPosition = new Vector2();

        private Int32 vMargin = 20;

        public SoundEffect MenuMoveSound { get; set; }
        public SoundEffect MenuLevelIndicatorSound { get; set; }
        /// <summary>
        /// Pool of playback instances that PlayMenuMoveSound reuses, so quick moves can overlap
        /// without creating a new instance each time.
        /// </summary>
        private List<SoundEffectInstance> menuMoveSoundEffectInstances = new List<SoundEffectInstance>();

        public Menu(TorvoDorGame game)
            : base(game)
        {
            // The initializer value is replaced by 10 scaled to screen height and truncated, for
            // example a scale of 1.5 gives a 15 pixel gap between items.
            this.vMargin = (Int32)(10 * game.GameScaleVector2.Y);
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public MenuItem SelectedItem
        {
            get
            {
                Int32 i = -1;

                for (i = 0; i < items.Count; i++)
                {
                    if (items[i].IsSelected)
                    {
                        break;
                    }
                }

                // If no item is selected, the loop runs to the end and null is returned, which
                // also covers an empty menu.
                return i < items.Count ? items[i] : null;
            }
            
            set
            {
                // Values not in the list, including null, are ignored and the current selection is
                // kept.
                if (items.Contains(value))
                {
                    value.IsSelected = true;

                    foreach (MenuItem item in this.items)
                    {
                        if (item != value)
                        {
                            item.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        public Int32 SelectedIndex
        {
            get
            {
                Int32 i = -1;

                for (i = 0; i < items.Count; i++)
                {
                    if (items[i].IsSelected)
                    {
                        break;
                    }
                }

                // With no selected item, or an empty menu, the result is items.Count.
                return i;
            }
            
            set
            {
                // An index outside 0 to Count - 1 throws from the collection indexer before the
                // null check runs.
                if (items[value] != null)
                {
                    items[value].IsSelected = true;

                    foreach (MenuItem item in this.items)
                    {
                        if (item != items[value])
                        {
                            item.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the menu.
        /// </summary>
        public Vector2 Position
        {
            get {
                return menuPosition;
            }

            set
            {
                menuPosition = value;
                // Every existing item is restacked from the new position, so the menu can be moved
                // after items were added.
                ResetMenuItemPositions();
            } 
        }

        /// <summary>
        /// Adds item to the menu.
        /// </summary>
        /// <param name="item"></param>
        public void Add(MenuItem item)
        {
            // Null is ignored. The position is assigned while the item's texture is still
            // unloaded, so its Height is 0 and its own layout waits until LoadContent runs
            // SetPositions.
            if (item == null)
            {
                return;
            }

            // Load menu item position
            item.Position = this.GetNextAvailablePosition();

            // Add item to the collection
            this.items.Add(item);

            // Select first item by default
            if (items.Count == 1)
            {
                // Only the first item added is selected automatically; later additions leave the
                // selection alone.
                this.SelectedItem = item;
            }

            // Load the item content
            item.LoadContent();
        }

        /// <summary>
        /// Removes menu option.
        /// </summary>
        /// <param name="item"></param>
        public void Remove(MenuItem item)
        {
            if (item == null)
            {
                return;
            }

            items.Remove(item);
            // After any call, even for an item that was not in the list or not selected, the
            // selection resets to the first item; the removed item is not disposed here.
            if (items.Count > 0)
            {
                this.SelectedItem = this.items[0];
            }

            // Restacking closes the gap the removed item left.
            this.ResetMenuItemPositions();
        }

        #region XNA Overrides

        /// <summary>
        /// Updates Dpad controls.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Up is handled before down, so if both are reported in one frame the down move starts
            // from where the up move left the selection.
            if (InputHelper.IsMenuItemMoveUpPressed)
            {
                // cycles top to bottom
                if (this.SelectedIndex > 0)
                {
                    // Walks upward from just above the current item and selects the nearest
                    // enabled one, skipping disabled items.
                    for (Int32 i = (this.SelectedIndex-1); i >= 0; i--)
                    {
                        if (this.items[i].IsEnabled)
                        {
                            SelectedItem = this.items[i];
                            break;
                        }
                    }

                    this.PlayMenuMoveSound();
                }
            }

            // The Any check confirms an enabled item exists below before moving, so the sound
            // plays only when the selection will change.
            if (InputHelper.IsMenuItemMoveDownPressed) 
            {
                // cycles bottom to top
                if (this.SelectedIndex < this.items.Count - 1 &&
                    this.items.Skip(this.SelectedIndex + 1).Any(item => item.IsEnabled))
                {
                    for (Int32 i = (this.SelectedIndex + 1); i <= this.items.Count - 1; i++)
                    {
                        if (this.items[i].IsEnabled)
                        {
                            SelectedItem = this.items[i];
                            break;
                        }
                    }

                    this.PlayMenuMoveSound();
                }
            }

            // Every item gets Update, but MenuItem reacts to input only while selected, so clicks
            // and level changes reach the selected item alone.
            foreach (MenuItem item in this.items) 
            {
                item.Update(gameTime);
            }
        }

        /// <summary>
        /// Plays menu move sound
        /// </summary>
        private void PlayMenuMoveSound()
        {
            if (MenuMoveSound == null || MenuMoveSound.IsDisposed)
            {
                return;
            }

            SoundEffectInstance instance = null;

            // Select sound effect instance for playback
            foreach (SoundEffectInstance instanceItem in this.menuMoveSoundEffectInstances)
            {
                // A stopped instance is free to reuse; if all are playing, a new one is created
                // and kept, so the pool grows to the largest number of overlapping sounds.
                if (instanceItem.State == SoundState.Stopped)
                {
                    instance = instanceItem;
                    break;
                }
            }

            if (instance == null)
            {
                instance = MenuMoveSound.CreateInstance();
                this.menuMoveSoundEffectInstances.Add(instance);
            }

            // Play sound
            instance.Volume = (0.1f * game.SoundLevel);
            // Volume is a tenth of the game's SoundLevel, for example a SoundLevel of 5 plays at
            // 0.5.
            instance.Play();
        }

        /// <summary>
        /// Draws all active menu options.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            foreach (MenuItem item in this.items)
            {
                item.Draw(gameTime);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the next available position for a itemized
        /// menu item
        /// </summary>
        /// <returns></returns>
        public Vector2 GetNextAvailablePosition()
        {
            MenuItem lastItem = null;
            if (items.Count > 0)
            {
                lastItem = items[items.Count - 1];
            }

            if (lastItem != null)
            {
                // The next slot starts vMargin below the bottom of the last item, for example Y
                // 100 with Height 60 and vMargin 10 gives 170.
                this.nextAvailablePosition.Y = lastItem.Position.Y + vMargin + lastItem.Height;
            }

            // With no items, the cursor comes back unchanged: the start position from the last
            // restack, or zero before Position has been set.
            return nextAvailablePosition;
        }

        /// <summary>
        /// Places all menu items again, starting from the menu position.
        /// </summary>
        private void ResetMenuItemPositions()
        {
            this.nextAvailablePosition.X = this.Position.X;
            // Stacking starts 100 scaled pixels above the menu position, for example Position.Y
            // 400 at a scale of 1 puts the first item at 300.
            this.nextAvailablePosition.Y = this.Position.Y - 100 * game.GameScaleVector2.Y;

            foreach (MenuItem item in this.items)
            {
                item.Position = this.nextAvailablePosition;
                // Item Height is the unscaled texture height while vMargin is already scaled, and
                // MenuItem later multiplies the stacked Y by the screen scale.
                this.nextAvailablePosition.Y += vMargin + item.Height;
            }
        }

        #endregion

        /// <summary>
        /// Performs application-defined tasks associated 
        /// with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose sound effect instances
            foreach (SoundEffectInstance instance in this.menuMoveSoundEffectInstances)
            {
                if (!instance.IsDisposed)
                {
                    instance.Dispose();
                }
            }
            // After clearing, a later PlayMenuMoveSound creates fresh instances instead of picking
            // disposed ones.
            this.menuMoveSoundEffectInstances.Clear();

            // Dispose the object
            foreach (MenuItem item in this.items)
            {
                // The menu owns its items once added, so disposing it also releases each item's
                // sound instances.
                item.Dispose();
            }

            // Clear items from the list
            this.items.Clear();
        }
    }
}
