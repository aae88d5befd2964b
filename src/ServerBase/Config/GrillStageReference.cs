namespace ServerBase.Config
{
    /// <summary>
    /// One row of the grill stage table.
    /// </summary>
    public class GrillStageReference
    {
        /// <summary>
        /// Stage id, 1..K.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Grill stage level from which the next stage may be entered.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Meat one batch costs.
        /// </summary>
        public int Meat { get; set; }

        /// <summary>
        /// Factor on the gold of a batch.
        /// </summary>
        public float GoldMultiplier { get; set; }
    }
}
