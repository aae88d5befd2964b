using ServerBase.Config;

namespace Game
{
    /// <summary>
    /// An ordinary item won at the end of a level: its row, its count and the Item shown for it,
    /// kept so that the double-reward ad can grant the count once more through that Item.
    /// </summary>
    public class Reward
    {
        /// <summary>
        /// The item's row.
        /// </summary>
        public ItemReference ItemReference;

        /// <summary>
        /// How many were won.
        /// </summary>
        public int Count;

        /// <summary>
        /// The Item that shows the reward.
        /// </summary>
        public Item Item;
    }
}
