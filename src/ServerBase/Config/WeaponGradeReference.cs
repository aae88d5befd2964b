namespace ServerBase.Config
{
    /// <summary>
    /// One row of the weapon grade table: one weapon at one forge grade.
    /// </summary>
    public class WeaponGradeReference
    {
        /// <summary>
        /// WeaponReference.ID.
        /// </summary>
        public int WeaponID { get; set; }

        /// <summary>
        /// Grade from 0.
        /// </summary>
        public int Grade { get; set; }

        /// <summary>
        /// Damage added per hit.
        /// </summary>
        public int Attack { get; set; }

        /// <summary>
        /// Critical rate per mille added.
        /// </summary>
        public int CritRate { get; set; }

        /// <summary>
        /// Power gained per hit.
        /// </summary>
        public float AddPower { get; set; }

        /// <summary>
        /// Fire rate shown in the forge.
        /// </summary>
        public float AttackInterval { get; set; }

        /// <summary>
        /// Skill strength: projectile count or seconds.
        /// </summary>
        public float Special { get; set; }

        /// <summary>
        /// Attack range.
        /// </summary>
        public float Range { get; set; }

        /// <summary>
        /// Projectile speed.
        /// </summary>
        public int BulletSpeed { get; set; }

        /// <summary>
        /// SkillReference.SkillID of the weapon skill.
        /// </summary>
        public int SkillID { get; set; }

        /// <summary>
        /// ItemReference.ID of the first forge cost.
        /// </summary>
        public int Item1 { get; set; }

        /// <summary>
        /// Amount of Item1.
        /// </summary>
        public int Item1Count { get; set; }

        /// <summary>
        /// ItemReference.ID of the second forge cost.
        /// </summary>
        public int Item2 { get; set; }

        /// <summary>
        /// Amount of Item2.
        /// </summary>
        public int Item2Count { get; set; }
    }
}
