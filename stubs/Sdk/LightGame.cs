// Stand-in for the com.valvito.LightGame ad-channel SDK's callback types: the ad event and its
// type and result codes. Rewarded video is type 0 (the game tests `(int)type == 0`), named Video,
// Reward and RewardVideoAD by different callers.
namespace com.valvito.LightGame
{
    /// <summary>Ad types.</summary>
    public enum ADType
    {
        /// <summary>Rewarded video.</summary>
        Video = 0,
        /// <summary>Rewarded video, by another name.</summary>
        Reward = 0,
        /// <summary>Rewarded video, by a third name.</summary>
        RewardVideoAD = 0
    }

    /// <summary>How an ad ended.</summary>
    public enum ADCode
    {
        /// <summary>Closed after it was watched through.</summary>
        CloseWithSucceed
    }

    /// <summary>An ad channel event.</summary>
    public class ADEventArgs
    {
        /// <summary>The ad's type.</summary>
        public ADType type;

        /// <summary>How it ended.</summary>
        public ADCode code;
    }
}
