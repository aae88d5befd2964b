namespace ServerBase.Config
{
    /// <summary>
    /// One row of the monster table: one monster of one wave of one stage.
    /// </summary>
    public class MonsterReference
    {
        /// <summary>
        /// Row id.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Define.MonsterType kind 1..20 (odd small, even boss).
        /// </summary>
        public int MonsterType { get; set; }

        /// <summary>
        /// Hit points; the game overwrites it at spawn while MonsterSystem.Monster_HP is on.
        /// </summary>
        public int Hp { get; set; }

        /// <summary>
        /// Define.Model name: the pool and prefab.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Spawn point X.
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Spawn point Z.
        /// </summary>
        public float Z { get; set; }

        /// <summary>
        /// Base move speed in units per second.
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// Base damage.
        /// </summary>
        public int Attack { get; set; }

        /// <summary>
        /// Boss bar name in Chinese.
        /// </summary>
        public string ChineseName { get; set; }

        /// <summary>
        /// Boss bar name in English.
        /// </summary>
        public string EnglishName { get; set; }

        /// <summary>
        /// Wave 1..n of the stage; 0 for split pieces, never spawned by a wave.
        /// </summary>
        public int Wave { get; set; }

        /// <summary>
        /// StageReference.Stage.
        /// </summary>
        public int Stage { get; set; }

        /// <summary>
        /// ID of the row this piece splits from; 0 if none.
        /// </summary>
        public int MonsterID { get; set; }

        /// <summary>
        /// "min,max,skillID" entries joined by '/': the skill is usable at HP percent in (min, max].
        /// </summary>
        public string Skills { get; set; }
    }
}
