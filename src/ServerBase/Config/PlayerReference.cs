namespace ServerBase.Config
{
    /// <summary>
    /// One row of the player table: the hero (PlayerType 1) or a robot ally (PlayerType 2).
    /// </summary>
    public class PlayerReference
    {
        /// <summary>
        /// Row id; robots' nickname key.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Define.PlayerType: 1 hero, 2 robot.
        /// </summary>
        public int PlayerType { get; set; }

        /// <summary>
        /// Spawn X.
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Spawn Z.
        /// </summary>
        public float Z { get; set; }

        /// <summary>
        /// Power needed to release the skill.
        /// </summary>
        public int Power { get; set; }

        /// <summary>
        /// HTML colour of the default skin.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Move speed in units per second.
        /// </summary>
        public float MoveSpeed { get; set; }

        /// <summary>
        /// Power gained per regen tick.
        /// </summary>
        public float PowerReplySpeed { get; set; }

        /// <summary>
        /// HP gained per regen tick.
        /// </summary>
        public float HpReplySpeed { get; set; }

        /// <summary>
        /// Weapon held at first launch (hero) or always (robot).
        /// </summary>
        public int DefaultWeaponID { get; set; }

        /// <summary>
        /// Default hero name in Chinese.
        /// </summary>
        public string ChineseName { get; set; }

        /// <summary>
        /// Default hero name in English.
        /// </summary>
        public string EnglishName { get; set; }
    }
}
