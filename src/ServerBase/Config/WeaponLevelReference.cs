namespace ServerBase.Config
{
    /// <summary>
    /// One row of the weapon level table: one weapon at one damage level.
    /// </summary>
    public class WeaponLevelReference
    {
        /// <summary>
        /// WeaponReference.ID.
        /// </summary>
        public int WeaponID { get; set; }

        /// <summary>
        /// Damage level from 1.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Damage per hit.
        /// </summary>
        public int Attack { get; set; }

        /// <summary>
        /// Critical rate per mille.
        /// </summary>
        public int CritRate { get; set; }

        /// <summary>
        /// ItemReference.ID of the first upgrade cost.
        /// </summary>
        public int Item1 { get; set; }

        /// <summary>
        /// Amount of Item1.
        /// </summary>
        public int Item1Count { get; set; }

        /// <summary>
        /// ItemReference.ID of the second upgrade cost.
        /// </summary>
        public int Item2 { get; set; }

        /// <summary>
        /// Amount of Item2.
        /// </summary>
        public int Item2Count { get; set; }
    }
}
