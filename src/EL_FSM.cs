using System.Collections.Generic;

/// <summary>
/// 状態機械
/// S: 状態ＩＤ、O: 持ち主（状態の GetThis が返すもの）
/// </summary>
public class EL_FSM<S, O>
{
	/// <summary>持ち主</summary>
	private O mOwner;
	/// <summary>登録された状態</summary>
	private Dictionary<S, EL_FSMState<S, O>> mStates = new Dictionary<S, EL_FSMState<S, O>>();
	/// <summary>現在の状態（まだ無ければ null）</summary>
	private EL_FSMState<S, O> mCurrentState = null;

	/// <summary>初期化</summary>
	public void Initialize( O iOwner )
	{
		mOwner = iOwner;
	}

	/// <summary>状態の登録</summary>
	public void AddState( S iID, EL_FSMState<S, O> iState )
	{
		iState.mID = iID;
		iState.mThis = mOwner;
		mStates[ iID ] = iState;
	}

	/// <summary>現在の状態ＩＤ（まだ状態が無ければ既定値）</summary>
	public S GetCurrentState()
	{
		return ( mCurrentState != null ) ? mCurrentState.GetID() : default( S );
	}

	/// <summary>
	/// 状態の切り替え：現在の状態の Exit、次の状態の Enter。
	/// iIsSkipExit が true の時は Exit を呼ばない（状態が自分で終了処理を済ませた時）
	/// </summary>
	public void ChangeState( S iID, bool iIsSkipExit = false )
	{
		if( mCurrentState != null && !iIsSkipExit )
		{
			mCurrentState.Exit();
		}
		mCurrentState = mStates[ iID ];
		mCurrentState.Enter();
	}

	/// <summary>現在の状態に割り込みを送る（状態が無ければ 0）</summary>
	public int Interrupt( int iParameter )
	{
		return ( mCurrentState != null ) ? mCurrentState.Interrupt( iParameter ) : 0;
	}

	/// <summary>毎フレーム　現在の状態を更新</summary>
	public void Update()
	{
		if( mCurrentState != null )
		{
			mCurrentState.Update();
		}
	}
}
