namespace ServerBase.Config
{
    /// <summary>
    /// One row of the skin price table.
    /// </summary>
    public class SkinPriceReference
    {
        /// <summary>
        /// Number of the skin being unlocked, counting owned skins + 1.
        /// </summary>
        public int UnlockTime { get; set; }

        /// <summary>
        /// Price in diamonds.
        /// </summary>
        public int Price { get; set; }
    }
}
