/*
 * Describes a screen rectangle whose width, height and centre are derived from its edges, and can
 * convert it to a centre-origin form for 3D objects. The constructor computes the derived values
 * once. The private setters are used only on the copy that GetScreenCoordinatesFor3DObjects
 * returns.
 */
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary
{
    public struct ScreenCoordinates
    {
        private int top, left, right, bottom, height, width;
        private Point center;
        private bool is3DCoordinates;

        /// <summary>
        /// Arguments come in top, left, bottom, right order. Example: (0, 0, 480, 800, false) gives
        /// width 800, height 480 and centre (400, 240); odd sums are rounded toward zero by integer
        /// division.
        /// </summary>
        public ScreenCoordinates(int top, int left, int bottom, int right, bool is3DCoordinates)
        {
            this.is3DCoordinates = is3DCoordinates;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;

            width = this.right - this.left;
            height = this.bottom - this.top;
            center = new Point((this.right + this.left) / 2, (this.bottom + this.top) / 2);
        }

        public int Top
        {
            get
            {
                return top;
            }
            private set
            {
                top = value;
            }
        }

        public int Bottom
        {
            get
            {
                return bottom;
            }
            private set
            {
                bottom = value;
            }
        }

        public int Right
        {
            get
            {
                return right;
            }
            private set
            {
                right = value;
            }
        }

        public int Left
        {
            get
            {
                return left;
            }
            private set
            {
                left = value;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
            private set
            {
                width = value;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
            private set
            {
                height = value;
            }
        }

        public Point Center
        {
            get
            {
                return center;
            }
            private set
            {
                center = value;
            }
        }

        public bool Is3DCoordinates
        {
            get { return is3DCoordinates;}
            private set
            {
                is3DCoordinates = value;
            }    
        }

        /// <summary>
        /// Moves the origin to the middle of the full screen and flips Y so that up is positive.
        /// Coordinates already marked 3D come back unchanged, so a second call does not shift them
        /// again. Example for an 800x480 screen: left 0 and right 800 become -400 and 400, and top
        /// 0 and bottom 480 become 240 and -240. Width and Height carry over from the copy, and
        /// Center is set to zero.
        /// </summary>
        public ScreenCoordinates GetScreenCoordinatesFor3DObjects(int fullScreenWidth, int fullScreenHeight)
        {
            if (Is3DCoordinates)
            {
                return this;
            }

            //returns the other coordinates - 3d coordinates
            ScreenCoordinates tmp = this;
            int halfFullScreenWidth = fullScreenWidth / 2;
            int halfFullScreenHeight = fullScreenHeight / 2;
            
            //set new coordinates
            tmp.Left = Left - halfFullScreenWidth;
            tmp.Right = Right - halfFullScreenWidth;
            tmp.Top = halfFullScreenHeight - Top;
            tmp.Bottom = halfFullScreenHeight - Bottom;
            tmp.Center = Point.Zero;
            tmp.Is3DCoordinates = true;

            return tmp;
        }
    }
}
