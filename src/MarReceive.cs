/*
 * Bridges Unity and the Android activity in both directions. Outgoing commands go through
 * SendMessageToAndroid, which calls ReciveMessageFromUnity on UnityPlayer.currentActivity with an
 * integer type code and a string payload. The flag and channel getters instead call named Java
 * methods directly and return their result synchronously. Incoming messages arrive as JSON text at
 * recieveMessageFromAndroid, which extracts type and msg and hands them to Dowork. Dowork
 * dispatches to whichever listeners were registered through the init methods, so they must be
 * registered before the matching messages arrive.
 */
using LitJson;
using UnityEngine;

public class MarReceive : MonoBehaviour
{
    /// <summary>
    /// Values of the incoming type field; Dowork switches on these same numbers written as
    /// literals.
    /// </summary>
    public class FromAndroid
    {
        public const int InitSDKSuccessful = 0;//SDK初始化成功
        public const int InitSDKFail = 1;//SDK初始化失败
        public const int LoginSuccess = 2;//登录成功
        public const int LoginFail = 3;//登录失败
        public const int Exit = 4; //安卓界面退出结果
        public const int PayResult = 5;//支付结果
        public const int onRedeemResult = 6; //水平兑任务结果;
        public const int onResult = 7; //返回下载结果
        public const int onResourceResult = 8; //返回素材拉取结果
    }
    /// <summary>
    /// Outgoing type codes; the command methods below pass the same numbers as literals, for
    /// example Login sends 1 and ShowSplash 11.
    /// </summary>
    public class SendAndroid
    {
        public const int InitSDK = 0;
        public const int Login = 1;
        public const int Pay = 2;
        public const int ShowInterVideo = 3;
        public const int BannerAD = 4;
        public const int ShowRewardedVideo = 5;
        public const int Gift = 6;
        public const int payOK = 7;
        public const int Exit = 8;
        public const int ShowSplash = 11;
        public const int queryGameData = 12;
        public const int OpenMoment = 13;
        public const int HideBanner = 14;
        public const int getBigNativeFlag = 15;
        public const int hideBigNative = 16;
        public const int checkBigNative = 17;
        public const int OpenMoreGame = 18;
        public const int showBigNative = 19;
        public const int reqeustChannelValue = 20 ;
        public const int reportPointEvent = 21 ;
        public const int getNavigatePasterFlag = 22;
        public const int showNavigatePaster = 23;
        public const int hideNavigatePaster = 24;
        public const int openProtocol = 25 ;
        

    }

    public bool isLogin;

    public bool isgebug = true;
    /// <summary>
    /// Assigned only by GetInstance; Awake does not set it.
    /// </summary>
    public static MarReceive instance;

    public ADListener adListener;
    private LoginListener loginListener;
    private PayListener payListener;
    private GiftListener giftListener;
    private QueryGameDataListener QueryGameDataListener;

    public static MarReceive GetInstance()
    {
        // Looks the object up by name on every call, relying on Awake's rename; if no active
        // object has that name, Find returns null and GetComponent throws.
        instance = GameObject.Find("MarReceive").GetComponent<MarReceive>();
        return instance;
    }
    /// <summary>
    /// Each init method replaces the previous listener, so only one listener of each kind is held.
    /// </summary>
    public void initADListener(ADListener adListener)
    {
        this.adListener = adListener;
    }

    public void initLoginListener(LoginListener loginListener)
    {
        this.loginListener = loginListener;
    }

    public void initPayListener(PayListener payListener)
    {
        this.payListener = payListener;
    }

    public void initGiftListener(GiftListener giftListener)
    {
        this.giftListener = giftListener;
    }
    
    public void initQueryGameDataListener(QueryGameDataListener QueryGameDataListener)
    {
        this.QueryGameDataListener = QueryGameDataListener;
    }

    void Awake()
    {
        // Renaming is what lets GetInstance find this object by name.
        gameObject.name = "MarReceive";
        // Keeps the bridge and its registered listeners alive across scene loads.
        GameObject.DontDestroyOnLoad(this);
    }

    ///接收Android消息的方法
    public void recieveMessageFromAndroid(string data)
    {
        // Expects a JSON object such as {"type":7,"msg":"abc"}, which results in Dowork(7, "abc");
        // type may be a number or numeric text because it is parsed from its string form.
        JsonReader reader = new JsonReader(data);
        JsonData jd = JsonMapper.ToObject(reader);
        int Type = int.Parse(jd["type"].ToString());
        string msg = jd["msg"].ToString();
        Dowork(Type, msg);
    }


    public void Dowork(int Type, string msg)
    {
        // Cases 0 to 3 log and then skip silently when no login listener is registered; 4 and
        // unknown codes are ignored.
        switch (Type)
        {
            case 0:
                Debug.Log("Unity InitSDKSuccessful ================================= BRADANOR =============================== 调用成功");
                if (loginListener != null)
                {
                    loginListener.InitSDKSuccessful();
                }
                break;
            case 1:
                Debug.Log("Unity InitSDKFail ================================= BRADANOR =============================== 调用失败");
                if (loginListener != null)
                {
                    loginListener.InitSDKFail();
                }
                break;
            case 2:
                Debug.Log("Unity LoginSuccess=================================BRADANOR===============================调用成功");
                if (loginListener != null)
                {
                    loginListener.LoginSuccess();
                }
                break;
            case 3:
                Debug.Log("Unity LoginFail====================================BRADANOR===============================调用失败");
                if (loginListener != null)
                {
                    loginListener.LoginFail();
                }
                break;
                
            case 5:
                // Here msg is itself JSON, e.g. {"payResult":0,"productId":"p1","orderId":"o1"},
                // and the pay listener must already be registered.
                JsonData jd55 = JsonMapper.ToObject(new JsonReader(msg));
                int payResult = int.Parse(jd55["payResult"].ToString());
                string productId = jd55["productId"].ToString();
                string orderId = jd55["orderId"].ToString();
                payListener.PayResult(payResult, productId, orderId);
                break;
            case 6:
                JsonData jd65 = JsonMapper.ToObject(new JsonReader(msg));
                // propNumber is cast directly from the JSON value instead of being parsed from
                // text as payResult is.
                int propNumber = (int)jd65["propNumber"];
                string propType = jd65["propType"].ToString();
                string content = jd65["msg"].ToString();
                giftListener.onRedeemResult(propNumber, propType, content);
                break;
            case 8:
                // The raw msg string is passed through without parsing.
                QueryGameDataListener.onResourceResult(msg);
                break;
            case 7:
                // The msg string is passed as the reward result code; adListener must be set, by
                // initADListener or as a serialized public field.
                adListener.RewardVideo(msg);
                break;
            
            // Exit results from Android are received but produce no action.
            case 4:
                break;
            default:
                break;
        }
    }

    /**
     * 获取大原生cell的开关是否打开
     */
    public bool getBigNativeFlag()
    {
        // These getters need the Android player, where UnityPlayer.currentActivity exists; each
        // call builds a fresh Java class reference.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("getBigNativeFlag");
    }

    /**
     * 获取插屏是否打开
     */
    public bool getIntersFlag()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("getIntersFlag");
    }

    /**
     * 获取激励视频开关是否打开
     */
    public bool getVideoFlag()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("getVideoFlag");
    }

    /*
     * 界面管理后台定时调用,大原生什么时候红点
     */
    public void showBigNative()
    {
        // Uses code 19 from SendAndroid.showBigNative with an empty payload.
        SendMessageToAndroid(19, "");
    }

    /*
     * 关闭大原生红点
     */
    public void hideBigNative()
    {
        // Uses code 16, SendAndroid.hideBigNative.
        SendMessageToAndroid(16, "");
    }
    
    public void checkBigNative()
    {
        SendMessageToAndroid(17, "");
    }
    public void OpenMoreGame(){
        SendMessageToAndroid(18, "");
    }

    //用户协议，GDPR
    public void openProtocol(){
        SendMessageToAndroid(25,"");
    }

    //获取打包渠道
    public string getChannelName()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Calls the Java method by name directly rather than sending code 20 through the message
        // channel.
        return jo.Call<string>("reqeustChannelValue");
    }

    //获取展示退出按钮
    public bool isSupportExit()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("isSupportExit");
    }

    ///给安卓大厅发消息的方法
    public void SendMessageToAndroid(int Type, string msg)
    {
        // Every outgoing command funnels through here; the activity receives the type code and
        // payload as an int and a string.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ReciveMessageFromUnity", Type, msg);
    }

    /// <summary>
    /// 调起登录
    /// </summary>
    public void Login()
    {

        // Code 1 is SendAndroid.Login; the outcome returns later as incoming type 2 or 3.
        SendMessageToAndroid(1, "");
       
        Debug.Log("Unity调用登录");
    }
    /// <summary>
    /// 支付请求
    /// </summary>
    /// <param name="Price">价格</param>
    /// <param name="ProductId">支付点ID</param>
    /// <param name="ProductName">支付名称</param>
    public void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
    {
        // Serializes to a payload like
        // {"Price":600,"ProductId":"p1","ProductName":"Gems","ProductDesc":"..."}, sent with code
        // 2.
        JsonData jd = new JsonData();
        jd["Price"] = Price;
        jd["ProductId"] = ProductId;
        jd["ProductName"] = ProductName;
        jd["ProductDesc"] = ProductDesc;
        string data = jd.ToJson();
        SendMessageToAndroid(2, data);
    }
    
    /// <summary>
    /// 告知发货完成
    /// </summary>
    /// <param name="orderId">订单id</param>
    public void setPropDeliveredComplete(string orderId)
    {
        //通知安卓确支付完成
        SendMessageToAndroid(7, orderId);
    }

    /// <summary>
    /// 兑换任务
    /// </summary>
    /// <param name="msg">任务描述</param>
    public void Gift(string msg)
    {
       // The msg text is forwarded unchanged as the payload of code 6.
       SendMessageToAndroid(6,msg);
    }

    /// <summary>
    /// 显示横幅 
    /// </summary>
    public void ShowBanner(string msg)
    {
        // Forwards msg unchanged with code 4; HideBanner uses code 14 instead.
        SendMessageToAndroid(4, msg); ;
    }
    public void HideBanner()
    {
        SendMessageToAndroid(14, "");
    }



    /// <summary>
    /// 显示开屏
    /// </summary>
    public void ShowSplash()
    {
        SendMessageToAndroid(11, "");
    }

    /// <summary>
    /// 播放插屏
    /// </summary>
    public void ShowInters()
    {
        // Checks the Java flag synchronously first; when it is false nothing is sent and no result
        // comes back.
        if(getIntersFlag()){
            SendMessageToAndroid(3, "");
        }   
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public void ShowReward()
    {
        // When the video flag is false no request is sent, so adListener.RewardVideo is not
        // triggered by this call.
        if(getVideoFlag()){
            SendMessageToAndroid(5, "");
        }
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void Exit()
    {
        SendMessageToAndroid(8, "");
    }

    /// <summary>
    /// 拉取营销接口，当返回回调为0，则说明拉取到缓存数据
    /// </summary>
    public void queryGameData(string Url)
    {
        // The URL is sent unchanged as the payload of code 12.
        SendMessageToAndroid(12, Url);
    }

    public void Openforum()
    {
        // Code 13 is named OpenMoment in SendAndroid.
        SendMessageToAndroid(13, "");
    }

}
