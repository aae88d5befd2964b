namespace ServerBase.Config
{
    /// <summary>
    /// One row of the text table, keyed by its index.
    /// </summary>
    public class LanguageReference
    {
        /// <summary>
        /// Text index.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Chinese text.
        /// </summary>
        public string Chinese { get; set; }

        /// <summary>
        /// English text.
        /// </summary>
        public string English { get; set; }
    }
}
