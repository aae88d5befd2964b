namespace ServerBase.Config
{
    /// <summary>
    /// One row of the sign-in table: one day.
    /// </summary>
    public class SignReference
    {
        /// <summary>
        /// Kind of reward item (Define.ItemType).
        /// </summary>
        public int ItemType { get; set; }

        /// <summary>
        /// Reward amount shown.
        /// </summary>
        public int Reward { get; set; }

        /// <summary>
        /// Chinese day title.
        /// </summary>
        public string DayChinese { get; set; }

        /// <summary>
        /// English day title.
        /// </summary>
        public string DayEnglish { get; set; }
    }
}
