using UnityEngine;

/// <summary>
/// 負荷テスト用キャラクター生成制御クラス
/// 生成する負荷テストキャラクターは自身の子以下に設定して下さい
/// </summary>
public class LoadTestManager :MonoBehaviour
{
	/// <summary>
	/// True only after a successful creation.
	/// </summary>
	private bool				mEnable =false;

	private EL_ObjectLinker[]	mLoadTestCharacters = null;		// 負荷テスト用キャラクター

	/// <summary>初期化</summary>
	private void Awake()
	{
		mEnable = false;										// デフォルトはオフ
		// The characters are components on this object, so the creation count is limited by how
		// many there are.
		mLoadTestCharacters = GetComponents< EL_ObjectLinker >();// 負荷テストキャラクターを取得しておく
	}

	/// <summary>
	/// 負荷テストキャラクター生成状態の取得
	/// </summary>
	public bool IsEnable()
	{
		return mEnable;
	}

	/// <summary>
	/// 負荷テストキャラクターの生成
	/// </summary>
	/// <param name="iEnable">true:生成、false:削除</param>
	/// <param name="iCount">生成数</param>
	public void SetEnable( bool iEnable ,int iCount )
	{
		if( iEnable )
		{
			mEnable = CreateLoadTestCharacters(iCount);
		}
		else
		{
			TrashLoadTestCharacters();
			mEnable = false;
		}
	}

	/// <summary>
	/// 指定数ぶんの負荷テストキャラクターの生成
	/// </summary>
	/// <returns>true:生成完了</returns>
	/// <param name="iCreateCount">生成数</param>
	private bool CreateLoadTestCharacters(int iCreateCount)
	{
		// Counts of 0 or less, or larger than the number of components, create nothing and report
		// failure.
		if( iCreateCount <= 0 || mLoadTestCharacters.Length < iCreateCount )
		{// 生成する値がおかしい時は何もしない
			return false;
		}

		for( int i = 0 ; i < iCreateCount ; i++ )
		{// 生成処理
			mLoadTestCharacters[i].Create();
		}

		return true;
	}

	/// <summary>
	/// 生成した負荷テストキャラクターの削除
	/// </summary>
	/// <returns>true:削除した</returns>
	private bool TrashLoadTestCharacters()
	{
		// 子のトランスフォームを取得（非アクティブになっているものの取得は想定していない）
		Transform[] aChilds = GetComponentsInChildren<Transform>();

		for( int i = 0 ; i < aChilds.Length ; i++ )
		{// 全子検索
			// Only children whose names start with "attack" are removed; the objects created must
			// be named that way, or they remain.
			if( aChilds[i].name.StartsWith( "attack" ) )
			{// 生成したものを削除する
				// Destroy is deferred to the end of the frame, so the objects are still present
				// until then.
				Object.Destroy( aChilds[i].gameObject );
			}
		}

		return true;
	}

	/// <summary>
	/// 	負荷テスト用キャラクターの数の取得
	/// </summary>
	public int GetLoadTestCharactersCount()
	{
		return mLoadTestCharacters.Length;
	}
}
