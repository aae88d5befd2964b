/*
 * Static helpers shared across the game: a lazily created singleton that survives scene loads, a
 * cache of sprite atlases keyed by name, a forward-cone check, blend-mode switching for materials,
 * a reward particle effect and two random pickers. InitSpritePacker fills the cache, and the
 * SetSprite overloads that take an atlas name look it up by key, so it must run before them. The
 * cache and the singleton are static, so every caller shares one copy.
 */
using System.Collections.Generic;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Random = System.Random;
using Vector3 = UnityEngine.Vector3;

public class Global : MonoBehaviour
{
    /// <summary>
    /// Keyed by the short atlas name passed to AddSpritePacker, not by the Resources path.
    /// </summary>
    public static Dictionary<string, SpriteAtlas> spriteAtlases = new Dictionary<string, SpriteAtlas>();

    public static List<Sprite> sprites = new List<Sprite>();

    private static Global Instance { get; set; }

    public static Global GetInstance()
    {
        // Creates a persistent GameObject only when no instance is registered. Awake runs inside
        // AddComponent, so Instance is already set before the assignment below.
        if (Instance == null)
        {
            GameObject go = new GameObject("Global");
            Global global = go.AddComponent<Global>();
            // Keeps the object alive across scene loads, so later calls return the same instance.
            DontDestroyOnLoad(go);
            Instance = global;
        }

        return Instance;
    }

    private void Awake()
    {
        // Lets a Global placed in a scene register itself, so GetInstance then returns it and
        // creates no second object.
        Instance = this;
    }

    /// <summary>
    /// Call this once only: AddSpritePacker uses Dictionary.Add, which throws on a duplicate key.
    /// </summary>
    public static void InitSpritePacker()
    {
        AddSpritePacker("Main");
        AddSpritePacker("Skill");
        AddSpritePacker("Item");
        AddSpritePacker("Scene");
        AddSpritePacker("Weapon");
        AddSpritePacker("Barbecue");
        AddSpritePacker("Forge");
        AddSpritePacker("Buff");
        AddSpritePacker("Skin");
        AddSpritePacker("Settlement");
    }

    public static void AddSpritePacker(string atlas)
    {
        // Resources.Load returns null if no atlas exists at SpriteAtlases/{atlas}. That null is
        // stored, and a later SetSprite on that key would then throw.
        SpriteAtlas spriteAtlas = Resources.Load<SpriteAtlas>($"SpriteAtlases/{atlas}");
        spriteAtlases.Add(atlas, spriteAtlas);
    }

    public static void SetSprite(Image image, string atlas, string name, bool nativeSize = false)
    {
        // Throws KeyNotFoundException if the atlas was never added.
        Sprite sprite = spriteAtlases[atlas].GetSprite(name);
        image.sprite = sprite;
        if (nativeSize)
        {
            image.SetNativeSize();
            RectTransform rectTransform = image.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        }
    }

    public static void SetSprite(Image image, string atlas, string name, float size)
    {
        Sprite sprite = spriteAtlases[atlas].GetSprite(name);
        image.sprite = sprite;
        // Sizes the rect to the sprite's pixel size, then scales it. For example, a 64x32 sprite
        // with size 1.5 gives a sizeDelta of 96x48.
        image.SetNativeSize();
        RectTransform rectTransform = image.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y) * size;
    }

    /// <summary>
    /// Same as the name-based overload, but takes the atlas directly and skips the cache, so it
    /// needs no prior InitSpritePacker call.
    /// </summary>
    public static void SetSprite(Image image, SpriteAtlas spriteAtlas, string name, bool nativeSize = false)
    {
        Sprite sprite = spriteAtlas.GetSprite(name);
        image.sprite = sprite;
        if (nativeSize)
        {
            image.SetNativeSize();
            RectTransform rectTransform = image.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        }
    }

    public static void SetSprite(SpriteRenderer spriteRenderer, string atlas, string name)
    {
        Sprite sprite = spriteAtlases[atlas].GetSprite(name);
        spriteRenderer.sprite = sprite;
    }

    /// <summary>
    /// 判断目标方向
    /// </summary>
    /// <param name="self">源transform</param>
    /// <param name="target">目标</param>
    /// <returns>是否目标</returns>
    public static bool CheckTargetDirection(Transform self, Transform target)
    {
        bool retval = false;
        // If both positions match, delta.normalized is the zero vector, the dot product is 0, and
        // the method returns false.
        Vector3 delta = target.position - self.position;
        //z轴点乘判断
        float dotValue = Vector3.Dot(self.forward, delta.normalized);
        //dotValue>0 判断目标在自身前方
        //计算两个向量夹角 Acos求反函数，返回值为弧度，需要*Rad2Deg转为角度
        float angle = Mathf.Acos(Vector3.Dot(self.forward.normalized, delta.normalized)) * Mathf.Rad2Deg;
        Debug.Log(angle);
        // True only inside a 45-degree half-angle cone around forward. A target straight ahead
        // gives an angle of 0 and returns true. A target at the side gives a dot of 0 and an angle
        // of 90, and returns false.
        if (dotValue > 0 && angle <= 45f)
        {
            retval = true;
        }

        return retval;
    }

    public static void SetMaterialRenderingMode(Material material, Define.RenderingMode renderingMode)
    {
        // Sets the blend factors, depth write, keywords and render queue used by Unity's Standard
        // shader. Enum values with no case leave the material unchanged.
        switch (renderingMode)
        {
            case Define.RenderingMode.Opaque:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // A queue of -1 makes the material use the shader's own queue.
                material.renderQueue = -1;
                break;
            case Define.RenderingMode.Cutout:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // 2450 is Unity's AlphaTest queue, so cutout geometry draws after opaque geometry.
                material.renderQueue = 2450;
                break;
            case Define.RenderingMode.Fade:
                // Fade scales the colour by alpha, so even highlights fade out. Transparent below
                // uses premultiplied alpha (One, OneMinusSrcAlpha) instead.
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // 3000 is Unity's Transparent queue. Depth write is off so objects behind stay
                // visible.
                material.renderQueue = 3000;
                break;
            case Define.RenderingMode.Transparent:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
        }
    }

    public static void PlayRewardsEffect(Vector3 position)
    {
        // The collector spawns at the player, not at the given position. The scatter effects below
        // spawn at position's x and z.
        GameObject collect = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/Collect"));
        collect.name = "Collect";
        collect.transform.position = PlayerSystem.Player.transform.position;
        // Needs a child named Collect with a CapsuleCollider. The particle triggers below register
        // this collider so particles react on reaching the player.
        CapsuleCollider collectCapsuleCollider = collect.transform.Find("Collect").GetComponent<CapsuleCollider>();
        //表现-针状物-火花
        GameObject goldScattering = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/GoldScattering"));
        goldScattering.transform.position = new Vector3(position.x, 4.73f, position.z);
        goldScattering.GetComponent<ParticleSystem>().Play();
        goldScattering.transform.Find("Gold").GetComponent<ParticleSystem>().Play();
        ParticleSystem goldScatteringCollect = goldScattering.transform.Find("Collect").GetComponent<ParticleSystem>();
        // Trigger slot 0 is overwritten with the player-side collider.
        goldScatteringCollect.trigger.SetCollider(0, collectCapsuleCollider);
        goldScatteringCollect.Play();

        GameObject diamondScattering = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/DiamondScattering"));
        diamondScattering.transform.position = new Vector3(position.x, 4.73f, position.z);
        diamondScattering.GetComponent<ParticleSystem>().Play();
        diamondScattering.transform.Find("Diamond").GetComponent<ParticleSystem>().Play();
        ParticleSystem diamondScatteringCollect =
            diamondScattering.transform.Find("Collect").GetComponent<ParticleSystem>();
        diamondScatteringCollect.trigger.SetCollider(0, collectCapsuleCollider);
        diamondScatteringCollect.Play();
    }

    /// <summary>
    /// 随机每日任务
    /// </summary>
    /// <param name="dailyMissions"></param>
    /// <param name="count"></param>
    public static List<int> RandomMums(List<DailyMissionReference> dailyMissions, int count)
    {
        // Returns count distinct mission IDs drawn without replacement. count must not exceed
        // dailyMissions.Count, or myList runs out and indexing throws.
        List<int> myList = new List<int>();
        int[] myArray = new int[count];
        for (int i = 0; i < dailyMissions.Count; i++)
        {
            DailyMissionReference dailyMissionReference = dailyMissions[i];
            myList.Add(dailyMissionReference.ID);
        }

        for (int i = 0; i < count; i++)
        {
            int rand = UnityEngine.Random.Range(0, myList.Count);
            myArray[i] = myList[rand];
            // Removing the drawn ID stops it being picked again. For IDs [3,7,9] and count 2,
            // drawing index 1 gives 7 and leaves [3,9] for the next draw.
            myList.RemoveAt(rand);
        }

        return new List<int>(myArray);
    }

    /// <summary>
    /// 生成指定不重复个数的数
    /// </summary>
    /// <param name="len">长度</param>
    /// <param name="allLen">总长度</param>
    /// <returns></returns>
    public static List<int> GetNoRepeatRandNumber(int len, int allLen)
    {
        List<int> retval = new List<int>();
        // Seeded from the current tick count cast to int.
        Random ran = new Random((int)System.DateTime.Now.Ticks);

        do
        {
            // Values fall in 1..allLen inclusive. The loop ends only after len distinct values are
            // found, so len must be at most allLen. Output keeps draw order, for example [4,1,5]
            // for len 3 and allLen 5.
            int i = ran.Next(allLen) + 1;
            if (!retval.Contains(i))
                retval.Add(i);
        } while (retval.Count < len); //检测列表个数是否已经达到需求

        return retval;
    }

    private void OnDestroy()
    {
        // Clearing the reference makes the next GetInstance build a fresh object.
        Instance = null;
    }
}
