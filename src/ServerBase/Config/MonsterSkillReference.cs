namespace ServerBase.Config
{
    /// <summary>
    /// One skill entry parsed from MonsterReference.Skills.
    /// </summary>
    public class MonsterSkillReference
    {
        /// <summary>
        /// SkillReference.SkillID.
        /// </summary>
        public int SkillID { get; set; }

        /// <summary>
        /// HP percent above which the skill is usable.
        /// </summary>
        public int UseMin { get; set; }

        /// <summary>
        /// HP percent up to which the skill is usable.
        /// </summary>
        public int UseMax { get; set; }
    }
}
