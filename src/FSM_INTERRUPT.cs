/// <summary>
/// シーン遷移中に EL_FSM.Interrupt で現在の状態へ送る通知（送る順に１～６、Scene の INTERRUPT_* と同じ値）
/// </summary>
public enum FSM_INTERRUPT
{
	START_FADEOUT		= 1,	//	フェードアウト開始
	START_LOADING		= 2,	//	フェードアウト終了、ロード表示開始
	START_SCENE_CHANGE	= 3,	//	ロード表示が出た：古いシーンを破棄して遷移
	START_FADEIN		= 4,	//	新しいシーンの初期化終了
	START_UPDATE		= 5,	//	最後のフェードイン開始
	FINISH_FADEIN		= 6,	//	フェードイン終了
}
