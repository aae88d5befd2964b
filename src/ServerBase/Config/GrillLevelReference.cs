namespace ServerBase.Config
{
    /// <summary>
    /// One row of the grill level table.
    /// </summary>
    public class GrillLevelReference
    {
        /// <summary>
        /// Grill level, 1..N.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Experience needed to leave this level.
        /// </summary>
        public int NeedExp { get; set; }

        /// <summary>
        /// Seconds one batch takes.
        /// </summary>
        public int Time { get; set; }

        /// <summary>
        /// Experience one batch gives.
        /// </summary>
        public int Exp { get; set; }

        /// <summary>
        /// Gold one batch gives.
        /// </summary>
        public int Gold { get; set; }
    }
}
