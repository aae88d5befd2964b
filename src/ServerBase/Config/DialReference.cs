namespace ServerBase.Config
{
    /// <summary>
    /// One row of the dial table: one weapon slot.
    /// </summary>
    public class DialReference
    {
        /// <summary>
        /// Weapon in this slot.
        /// </summary>
        public int WeaponID { get; set; }
    }
}
