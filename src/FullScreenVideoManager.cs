/*
 * Lazily created, scene-persistent singleton that counts scaled game time since its creation or
 * the last ResetTime call; GetInstance builds its GameObject on first use.
 */
using UnityEngine;


public class FullScreenVideoManager : MonoBehaviour
{

    private float time=0;
    private static FullScreenVideoManager Instance { get; set; }
    public static FullScreenVideoManager GetInstance()
    {
        if (Instance == null)
        {
            var obj = new GameObject("FullScreenVideoManager");
            var instance = obj.AddComponent<FullScreenVideoManager>();
            DontDestroyOnLoad(obj);
            Instance = instance;
        }
        return Instance;
    }

    
    void Update()
    {
        // Uses Time.deltaTime, so the count pauses while timeScale is 0.
        time += Time.deltaTime;
    }

    public void ResetTime() {
        time = 0;
    }

    public float GetTime() { 
        return time;
    }
}
