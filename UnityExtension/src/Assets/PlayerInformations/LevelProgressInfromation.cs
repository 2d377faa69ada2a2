/*
 * Holds one level's saved progress (index, seed, unlock and finish flags, scene path) and renews
 * its random seed at most once per 24 hours unless forced. The seed time is kept as an
 * invariant-culture string for serialization, and the DateTime property parses it back; an empty
 * string reads as DateTime.MinValue, so a level that was never seeded always counts as stale.
 */
using Localization;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Assets.PlayerInformations
{
    public class LevelProgressInfromation
    {
        public int LevelIndex { get; set; }

        public string LevelName { get { return Localizer.Instance.GetTranslation("Level.Name", LevelIndex); } }

        public int Seed { get; set; }

        public bool Unlocked { get; set; }

        public string LevelPath { get; set; }

        public string DateTimeLastSeedGeneratedForSaving { get; set; }

        [XmlIgnore]
        public DateTime DateTimeLastSeedGenerated
        {
            get
            {
                if (string.IsNullOrEmpty(DateTimeLastSeedGeneratedForSaving))
                {
                    return DateTime.MinValue;
                }

                return DateTime.Parse(DateTimeLastSeedGeneratedForSaving, CultureInfo.InvariantCulture);
            }
            set
            {
                DateTimeLastSeedGeneratedForSaving = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool LevelFinished { get; set; }

        public LevelProgressInfromation Clone()
        {
            // Every field is an int, bool or string, so this shallow copy can be changed without
            // affecting the source.
            return (LevelProgressInfromation)MemberwiseClone();
        }

        public void SetNewSeed(int seed)
        {
            Seed = seed;
            DateTimeLastSeedGenerated = DateTime.UtcNow;
        }

        public void UpdateSeed(bool overwriteTimeContraint = false)
        {
            // A forced call, or more than 24 hours since the last seed, picks a new seed, stamps
            // it with UtcNow and saves the whole player state through the Player singleton.
            if (overwriteTimeContraint || (DateTime.UtcNow - DateTimeLastSeedGenerated).TotalHours > 24)
            {
                var random = new Random();
                SetNewSeed(random.Next());
                Player.Instance.PlayerState.Save();
            }
        }
    }
}
