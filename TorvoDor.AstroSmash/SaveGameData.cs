/*
 * Holds saved progress and settings: high score, level, tips flag, sound and music levels.
 */
using System.Xml.Serialization;

namespace TorvoDor.AstroSmash
{
    public class SaveGameData
    {
        public int HighScore;
        public int CurrentLevel;
        public bool ShowUpgradeTips = true;
        public int SoundLevel = 6;
        public int MusicLevel = 8;
    }
}
