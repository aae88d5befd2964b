namespace ServerBase.Config
{
    /// <summary>
    /// One row of the skill table: a hero weapon skill (1xx) or a monster skill (2xx).
    /// </summary>
    public class SkillReference
    {
        /// <summary>
        /// Skill id.
        /// </summary>
        public int SkillID { get; set; }

        /// <summary>
        /// Define.SkillType.
        /// </summary>
        public int SkillType { get; set; }

        /// <summary>
        /// Damage per mille of the attack.
        /// </summary>
        public float AttackPercent { get; set; }

        /// <summary>
        /// Seconds before the next skill is rolled.
        /// </summary>
        public float SkillTimeCycle { get; set; }

        /// <summary>
        /// Reach or area radius.
        /// </summary>
        public float Radius { get; set; }

        /// <summary>
        /// Number of projectiles.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Trigger or travel distance.
        /// </summary>
        public float Range { get; set; }

        /// <summary>
        /// Seconds between ticks or shots.
        /// </summary>
        public float IntervalTime { get; set; }

        /// <summary>
        /// Speed per mille.
        /// </summary>
        public float SpeedPercent { get; set; }

        /// <summary>
        /// Seconds a projectile or circle lasts.
        /// </summary>
        public float SustainTime { get; set; }

        /// <summary>
        /// 1 knocks the player down.
        /// </summary>
        public int IsKnockDown { get; set; }

        /// <summary>
        /// Effect prefab under Prefabs/Effects.
        /// </summary>
        public string Effect { get; set; }

        /// <summary>
        /// 1 parents the effect to its caster.
        /// </summary>
        public int IsFollow { get; set; }
    }
}
