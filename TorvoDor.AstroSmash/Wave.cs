/*
 * Plain data for one wave. Each new Wave starts with MaxPerRun 1, an empty TextureName and its own
 * new AsteroidObjectBehavior.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.AstroSmash
{
    public class Wave
    {
        public int WaveNumber;
        public int Criteria;
        public Vector2 VehicleStartPosition;
        public WaveType Type;
        public int MaxPerRun = 1;
        public string TextureName = string.Empty;

        public AsteroidObjectBehavior AsteroidBehavior = new AsteroidObjectBehavior();
    }
}
