namespace ServerBase.Config
{
    /// <summary>
    /// One row of the buff table.
    /// </summary>
    public class BuffReference
    {
        /// <summary>
        /// Buff id, 1..N.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Kind of buff (Define.BuffType).
        /// </summary>
        public int BuffType { get; set; }

        /// <summary>
        /// Strength in thousandths.
        /// </summary>
        public int BuffValue { get; set; }

        /// <summary>
        /// Sprite name in the Buff atlas.
        /// </summary>
        public string BuffIcon { get; set; }

        /// <summary>
        /// Chinese name.
        /// </summary>
        public string ChineseName { get; set; }

        /// <summary>
        /// English name.
        /// </summary>
        public string EnglishName { get; set; }
    }
}
