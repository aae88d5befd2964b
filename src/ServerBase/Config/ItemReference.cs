namespace ServerBase.Config
{
    /// <summary>
    /// One row of the item table: currencies, fragments, skins and weapon items.
    /// </summary>
    public class ItemReference
    {
        /// <summary>
        /// Item id.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Kind of item (Define.ItemType).
        /// </summary>
        public int ItemType { get; set; }

        /// <summary>
        /// Prefab name under Prefabs/Models (skins and weapon items).
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Fragments needed to own it; 0 for the default skin.
        /// </summary>
        public int ComposeCount { get; set; }

        /// <summary>
        /// Sprite name of the icon.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Sprite name of the locked skin.
        /// </summary>
        public string Shadow { get; set; }
    }
}
