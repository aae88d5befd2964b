namespace ServerBase.Config
{
    /// <summary>
    /// One row of the reward table: six item slots rolled when a stage is won.
    /// </summary>
    public class RewardReference
    {
        /// <summary>
        /// StageReference.Stage.
        /// </summary>
        public int Stage { get; set; }

        /// <summary>
        /// ItemReference.ID of slot 1.
        /// </summary>
        public int Item1 { get; set; }

        /// <summary>
        /// Chance of slot 1 per mille.
        /// </summary>
        public int Item1Rate { get; set; }

        /// <summary>
        /// Amount of slot 1.
        /// </summary>
        public int Item1Count { get; set; }

        /// <summary>
        /// ItemReference.ID of slot 2.
        /// </summary>
        public int Item2 { get; set; }

        /// <summary>
        /// Chance of slot 2 per mille.
        /// </summary>
        public int Item2Rate { get; set; }

        /// <summary>
        /// Amount of slot 2.
        /// </summary>
        public int Item2Count { get; set; }

        /// <summary>
        /// ItemReference.ID of slot 3.
        /// </summary>
        public int Item3 { get; set; }

        /// <summary>
        /// Chance of slot 3 per mille.
        /// </summary>
        public int Item3Rate { get; set; }

        /// <summary>
        /// Amount of slot 3.
        /// </summary>
        public int Item3Count { get; set; }

        /// <summary>
        /// ItemReference.ID of slot 4.
        /// </summary>
        public int Item4 { get; set; }

        /// <summary>
        /// Chance of slot 4 per mille.
        /// </summary>
        public int Item4Rate { get; set; }

        /// <summary>
        /// Amount of slot 4.
        /// </summary>
        public int Item4Count { get; set; }

        /// <summary>
        /// ItemReference.ID of slot 5.
        /// </summary>
        public int Item5 { get; set; }

        /// <summary>
        /// Chance of slot 5 per mille.
        /// </summary>
        public int Item5Rate { get; set; }

        /// <summary>
        /// Amount of slot 5.
        /// </summary>
        public int Item5Count { get; set; }

        /// <summary>
        /// ItemReference.ID of slot 6.
        /// </summary>
        public int Item6 { get; set; }

        /// <summary>
        /// Chance of slot 6 per mille.
        /// </summary>
        public int Item6Rate { get; set; }

        /// <summary>
        /// Amount of slot 6.
        /// </summary>
        public int Item6Count { get; set; }
    }
}
