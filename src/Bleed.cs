/*
 * Pooled blood-splash effect: after a factory calls Init it counts its own lifetime and flags
 * Restore once more than two seconds have passed, or at once when CheckRestore is called.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class Bleed : MonoBehaviour, IAutoRestoreChecker
{
    private ParticleSystem particleSystem;
    private ParticleSystem sparks;
    public float time;

    private void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
        // Needs a child named "Sparks" with its own ParticleSystem; Find returns null otherwise
        // and GetComponent on it throws.
        sparks = particleSystem.transform.Find("Sparks").GetComponent<ParticleSystem>();

        // 根据运行平台设置颜色
        switch (Application.platform)
        {
            // Only the Windows editor and Android switch both systems to white; every other
            // platform keeps the prefab's colors.
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.Android:
                // 在 Windows 编辑器和安卓平台上使用白色
                particleSystem.startColor = Color.white;
                sparks.startColor = Color.white;
                break;
        }
    }

    public void Init()
    {
        // Runs on each reuse, so the two-second timer restarts from zero.
        time = 0.0f;
        Restore = false;
    }

    void Update()
    {
        time += Time.deltaTime;

        if (time > 2)
        {
            Restore = true;
        }
    }

    public void CheckRestore()
    {
        Restore = true;
    }

    public bool Restore { get; private set; }
}
