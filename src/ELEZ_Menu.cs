using UnityEngine;
using System.Collections;

/// <summary>
/// メニュー基底
/// Shown (its object active) while booted, hidden otherwise. Boot(resume) runs BringIn at once and
/// OnBootFinish one frame later. When the resume object is a menu, that menu becomes the parent: it
/// gets OnBringIn when the child appears, OnBringInFinish when the child's boot finishes and
/// OnDismiss after the child has closed, and it is not enabled (takes no button presses) while a
/// child is up.
/// </summary>
public class ELEZ_Menu : MonoBehaviour
{
	/// <summary>起動中</summary>
	private bool mIsBoot = false;
	/// <summary>親メニュー</summary>
	private ELEZ_Menu mParent = null;
	/// <summary>起動中の子メニューの数</summary>
	private int mChildCount = 0;

	public bool IsBoot()
	{
		return mIsBoot;
	}

	/// <summary>起動中で、子メニューに覆われていない</summary>
	public bool IsEnable()
	{
		return mIsBoot && mChildCount == 0;
	}

	public virtual void Boot( GameObject iResumeObject )
	{
		if( iResumeObject != null )
		{
			mParent = iResumeObject.GetComponent<ELEZ_Menu>();
		}
		if( mParent != null )
		{
			++mParent.mChildCount;
		}

		mIsBoot = true;
		BringIn( iResumeObject );

		if( mParent != null )
		{
			mParent.OnBringIn( this );
		}

		StartCoroutine( BootProcess() );
	}

	public void BootChild( ELEZ_Menu iMenu )
	{
		iMenu.Boot( gameObject );
	}

	/// <summary>すぐに閉じる（起動していなければ何もしない）</summary>
	public virtual void Terminate()
	{
		if( !mIsBoot )
		{
			return;
		}

		mIsBoot = false;
		gameObject.SetActiveRecursively( false );

		if( mParent != null )
		{
			--mParent.mChildCount;
			mParent.OnDismiss( this );
			mParent = null;
		}
	}

	public virtual void OnButtonPressed( ELEZ_ButtonAction iButton )
	{
	}

	protected virtual void Awake()
	{
	}

	/// <summary>出現：メニュー全体を表示し直すので、派生側は base の後で各部の状態を設定する</summary>
	protected virtual void BringIn( GameObject iResumeObject )
	{
		gameObject.SetActiveRecursively( true );
	}

	protected virtual void OnBootFinish()
	{
	}

	protected virtual void OnBringIn( ELEZ_Menu iMenu )
	{
	}

	protected virtual void OnBringInFinish( ELEZ_Menu iMenu )
	{
	}

	protected virtual void OnDismiss( ELEZ_Menu iMenu )
	{
	}

	/// <summary>プレハブに置かれたメニューは、最初のフレームまでに起動されなければ隠れる</summary>
	private void Start()
	{
		if( !mIsBoot )
		{
			gameObject.SetActiveRecursively( false );
		}
	}

	/// <summary>Terminate で隠すとこのコルーチンも止まるので、閉じた起動が後から終わることはない</summary>
	private IEnumerator BootProcess()
	{
		yield return null;

		OnBootFinish();

		if( mParent != null )
		{
			mParent.OnBringInFinish( this );
		}
	}
}
