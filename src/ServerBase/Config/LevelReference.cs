namespace ServerBase.Config
{
    /// <summary>
    /// One row of the level table, shared by the energy, damage and offline levels.
    /// </summary>
    public class LevelReference
    {
        /// <summary>
        /// Level from 1.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Hero max HP at this energy level.
        /// </summary>
        public int Energy { get; set; }

        /// <summary>
        /// Gold for the next damage level.
        /// </summary>
        public int WeaponLevelNeedGold { get; set; }

        /// <summary>
        /// Gold for the next energy level.
        /// </summary>
        public int EnergyNeedGold { get; set; }

        /// <summary>
        /// Gold for the next offline level.
        /// </summary>
        public int OfflineNeedGold { get; set; }

        /// <summary>
        /// Gold earned per 5 offline minutes.
        /// </summary>
        public int Offline { get; set; }

        /// <summary>
        /// Move speed per mille added at this damage level.
        /// </summary>
        public int Speed { get; set; }
    }
}
