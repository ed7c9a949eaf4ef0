using System.Collections.Generic;

namespace TorvoDor.AstroSmash
{
    public class Level
    {
        public int LevelNumber;
        public string LevelName;
        public Wave CurrentWave;
        public int MaxMissiles;
        public int MaxRapidFireFrames;
        public bool EnableUnstableAsteroids;
        public bool EnableFrozenAsteroid;
        public bool EnableAcidDrops;
        public bool EnableFriendlyVehicles;
        public int FriendlyVehicleMaxIntervalFrames;
        public int FriendlyVehicleMinIntervalFrames;
        public int AcidDropsMaxIntervalFrames;
        public int AcidDropsMinIntervalFrames;
        public string EnterNewLevelTexturePath;

        /// <summary>
        /// A stack returns waves in reverse order of adding, so the wave added last is played
        /// first.
        /// </summary>
        Stack<Wave> Waves = new Stack<Wave>();
        public List<UpgradeType> Upgrades = new List<UpgradeType>();

        public Level(int number, string name)
        {
            LevelName = name;
            LevelNumber = number;
        }

        public void LoadNextWave()
        {
            // Pop throws InvalidOperationException when no waves remain, so check WaveCount before
            // calling.
            CurrentWave = Waves.Pop();
        }

        public void AddWave(Wave item)
        {
            if (item != null)
            {
                Waves.Push(item);
                // Only non-null waves are counted. LoadNextWave never lowers MaxWaves, so it keeps
                // the original total while WaveCount shrinks.
                MaxWaves++;
            }
        }

        /// <summary>
        /// Returns the next wave without removing it
        /// and without setting the current wave
        /// </summary>
        public Wave NextWave
        {
            // Peek throws InvalidOperationException on an empty stack.
            get { return Waves.Peek(); }
        }

        /// <summary>
        /// How many waves the level has
        /// </summary>
        public int WaveCount
        {
            get { return Waves.Count; }
        }

        /// <summary>
        /// the max waves the level originally had
        /// </summary>
        public int MaxWaves { get; set; }
    }
}
