/*
 * Pooled explosion effect: Init resets a two-second lifetime, plays the Bomb sound and starts the
 * ParticleSystem on itself and on its direct children, and Update flags Restore once more than two
 * seconds have passed.
 */
using Com.ObjectPool.Pool;
using UnityEngine;

public class FireExplosion : MonoBehaviour, IAutoRestoreChecker
{
    public float time;

    public void Init()
    {
        time = 0.0f;
        Restore = false;
        AudioManager.GetInstance().SoundPlay(Define.Audio.Bomb, false);

        //自己
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        if (particleSystem != null)
        {
            particleSystem.Play();
        }

        //子物体
        foreach (Transform transform in transform)
        {
            // Only direct children are visited, so a ParticleSystem deeper in the hierarchy is not
            // restarted by this loop.
            particleSystem = transform.GetComponent<ParticleSystem>();

            if (particleSystem != null)
            {
                particleSystem.Play();
            }
        }
    }

    void Update()
    {
        time += Time.deltaTime;

        if (time > 2)
        {
            Restore = true;
        }
    }

    public bool Restore { get; private set; }
}
