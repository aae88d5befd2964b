namespace ServerBase.Config
{
    /// <summary>
    /// One row of the nickname table for robot players.
    /// </summary>
    public class NickNameReference
    {
        /// <summary>
        /// Nickname id.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Chinese nickname.
        /// </summary>
        public string ChineseNickName { get; set; }

        /// <summary>
        /// English nickname.
        /// </summary>
        public string EnglishNickName { get; set; }
    }
}
