namespace ServerBase.Config
{
    /// <summary>
    /// One row of the daily mission table.
    /// </summary>
    public class DailyMissionReference
    {
        /// <summary>
        /// Mission id (Define.DailyMissionType).
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Progress needed to finish.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gold paid on claim.
        /// </summary>
        public int GoldReward { get; set; }

        /// <summary>
        /// Chinese description.
        /// </summary>
        public string DescriptionChinese { get; set; }

        /// <summary>
        /// English description.
        /// </summary>
        public string DescriptionEnglish { get; set; }
    }
}
