namespace ServerBase.Config
{
    /// <summary>
    /// One row of the stage table.
    /// </summary>
    public class StageReference
    {
        /// <summary>
        /// Stage from 1.
        /// </summary>
        public int Stage { get; set; }

        /// <summary>
        /// Theme the stage belongs to.
        /// </summary>
        public int Theme { get; set; }

        /// <summary>
        /// Scene name, a digit "1".."5".
        /// </summary>
        public string Scene { get; set; }

        /// <summary>
        /// Name in Chinese.
        /// </summary>
        public string ChineseName { get; set; }

        /// <summary>
        /// Name in English.
        /// </summary>
        public string EnglishName { get; set; }

        /// <summary>
        /// Sprite in the Scene atlas.
        /// </summary>
        public string Icon { get; set; }
    }
}
