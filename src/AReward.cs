using UnityEngine;
public class AReward : MonoBehaviour
{
    /// <summary>
    /// 广告类型
    /// </summary>
    public enum ADtype
    {
        Banner, // 横幅广告
        Native, // 原生广告
        Inters, // 插页广告
        Vides, // 视频广告
    }

    /// <summary>
    /// 广告开关
    /// </summary>
    public enum SwitchValue
    {
        /// <summary>
        /// off is 0 and on is 1, so a stored int 0 casts to off.
        /// </summary>
        off,
        on,
    }
    /// <summary>
    /// 广告操作类型
    /// </summary>
    public enum operType
    {
        Resurrection, // 复活
        Recharge, // 加成
        Buy, // 购买
    }
    /// <summary>
    /// 广告数据
    /// </summary>
    public struct ADData
    {
        // 广告类型
        public ADtype adtype;

        // 广告回调
        public System.Action<bool, int> SuccesscCallback;

        // 操作类型
        public int OperValue;
    }
    
    /// <summary>
    /// 生成广告数据结构
    /// </summary>
    /// <param name="S">回调</param>
    /// <param name="T">广告类型</param>
    /// <param name="V">操作类型</param>
    /// <returns></returns>
    public static ADData ADStructure(System.Action<bool, int> S = null, ADtype T = ADtype.Vides, int V = 0)
    {
        // With no arguments this gives a video ad, OperValue 0 and a null callback, so check the
        // callback for null before invoking it.
        return new ADData { adtype = T, SuccesscCallback = S, OperValue = V };
    }
}
