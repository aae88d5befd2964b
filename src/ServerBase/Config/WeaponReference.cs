namespace ServerBase.Config
{
    /// <summary>
    /// One row of the weapon table.
    /// </summary>
    public class WeaponReference
    {
        /// <summary>
        /// Weapon id, equal to its WeaponType.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Sprite in the Item atlas.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Define.WeaponType.
        /// </summary>
        public int WeaponType { get; set; }

        /// <summary>
        /// ItemReference.ID of its weapon item (ItemType 8).
        /// </summary>
        public int ItemID { get; set; }

        /// <summary>
        /// Name in Chinese.
        /// </summary>
        public string ChineseName { get; set; }

        /// <summary>
        /// Name in English.
        /// </summary>
        public string EnglishName { get; set; }
    }
}
