using Com.ObjectPool.Pool.U3D;
using ServerBase.Config;
using UnityEngine;

/// <summary>
/// 雪人工厂
/// </summary>
public class SnowmanFactory : MonoBehaviour
{
	/// <summary>
	/// 创建对象池
	/// </summary>
	private U3DAutoRestoreObjectPool pool;

	/// <summary>
	/// 全局创建途径
	/// </summary>
	public static SnowmanFactory Instance { get; private set; }

	/// <summary>
	/// 初始化对象
	/// </summary>
	private void Awake()
	{
		// The last factory to wake becomes the global instance, and OnDestroy clears it.
		Instance = this;

		pool = GetComponent<U3DAutoRestoreObjectPool>();
	}

	/// <summary>
	/// 创建雪人
	/// </summary>
	/// <param name="reference"></param>
	public Snowman CreateSnowman(MonsterReference reference)
	{
		var suspected = pool.Take();

		GameObject go = suspected.Get();

		Snowman snowman = go.GetComponent<Snowman>();
		if (snowman == null) snowman = go.AddComponent<Snowman>();

		// Init runs before activation, so position and texture are set before the first visible
		// frame.
		snowman.Init(reference);

		go.SetActive(true);

		// The pool polls the snowman's Restore flag to know when to reclaim the object.
		suspected.Restore = snowman;

		return snowman;
	}

	/// <summary>
	/// 销毁对象
	/// </summary>
	private void OnDestroy()
	{
		Instance = null;
	}
}
