using System;
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary
{
    /// <summary>
    /// All callers share one Random. System.Random is not safe for concurrent use, so call these
    /// methods from one thread.
    /// </summary>
    public static class RandomizationHelper
    {
        //you can define your own random seed below to get a different generation of random numbers each time
        private static Random random = new Random();

        public static int GetRandomNumber(int min, int max)
        {
            // max is exclusive. GetRandomNumber(0, 3) returns 0, 1 or 2.
            return random.Next(min, max);
        }

        public static float GetRandomNumber(float min, float max)
        {
            // The result is in [min, max). NextDouble is below 1, so max itself is never returned.
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Next(0, 100) gives 0 to 99, so values of 50 and above are exactly half the outcomes.
        /// </summary>
        public static SignType GetRandomSignType()
        {
            //random number that holds the result
            SignType signType;

            //we want the result to be from 0 to 100
            int randomNo = random.Next(0, 100);

            //logic to figure out negative or positive
            //i think knowing below logic is overkill, so just use the code (no need to understand below)
            //in case you want to know, i am setting this such that if someone pops out of 100 sided dice, then return a negative
            //else return a positive. I could have also used 50% sided dice
            if (randomNo >= 50)
            {
                //set it to negative
                signType = SignType.Negative;
            }
            else
            {
                //set it to positive
                signType = SignType.Positive;
            }

            return signType;
        }

        /// <summary>
        /// Returns -1 or 1 with equal chance, by the same half split as GetRandomSignType.
        /// </summary>
        public static int GetRandomSign()
        {
            //we want the result to be from 0 to 100
            int randomNo = random.Next(0, 100);

            //logic to figure out negative or positive
            if (randomNo >= 50)
            {
                //return it to negative
                return -1;
            }
       
            //else return it to positive
            return 1;
        }

        public static Vector2 GetRandomDirection()
        {
            //get an angle
            float theta = GetRandomNumber(0, MathHelper.TwoPi);
            // A cosine/sine pair always has length 1, so this is a unit vector in a uniformly
            // chosen direction.
            return new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta));
        }
    }
}
