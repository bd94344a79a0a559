/// <summary>
/// EL_FSM の状態
/// S: 状態ＩＤ、O: 持ち主。ＩＤと持ち主は EL_FSM.AddState で設定される。
/// </summary>
public class EL_FSMState<S, O>
{
	/// <summary>状態ＩＤ</summary>
	internal S mID;
	/// <summary>持ち主</summary>
	internal O mThis;

	/// <summary>状態ＩＤの取得</summary>
	public S GetID()
	{
		return mID;
	}

	/// <summary>持ち主の取得</summary>
	protected O GetThis()
	{
		return mThis;
	}

	/// <summary>状態に入った時</summary>
	public virtual void Enter()
	{
	}

	/// <summary>状態から出る時</summary>
	public virtual void Exit()
	{
	}

	/// <summary>毎フレーム</summary>
	public virtual void Update()
	{
	}

	/// <summary>割り込み　0以外を返すと状態が処理を引き受けたことになる</summary>
	public virtual int Interrupt( int iParameter )
	{
		return 0;
	}
}
