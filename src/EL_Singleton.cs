using UnityEngine;

/// <summary>
/// シングルトン基底
/// The first instance to wake registers itself and runs Initialize in Awake; a later instance
/// while that one is alive destroys its own object. A destroyed instance compares equal to null,
/// so the next one to wake takes its place.
/// </summary>
public class EL_Singleton<T> : MonoBehaviour
	where T : EL_Singleton<T>
{
	/// <summary>登録されたインスタンス</summary>
	private static T sInstance = null;

	/// <summary>インスタンスの取得</summary>
	public static T GetInstance()
	{
		return sInstance;
	}

	/// <summary>初期化（派生クラスで実装）</summary>
	protected virtual void Initialize()
	{
	}

	protected virtual void Awake()
	{
		if( sInstance != null )
		{
			Destroy( gameObject );
			return;
		}

		sInstance = (T)this;
		Initialize();
	}
}
