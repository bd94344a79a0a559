/*
 * Base state for scenes in the scene state machine. Enter runs the subclass's SceneInitialize
 * coroutine and then the owner's SceneStart. A LOADING_START interrupt runs SceneTerminate, then
 * the owner's DestroyScene for this state's ID, then the owner's SceneTerminate.
 */
using UnityEngine;
using System.Collections;

public class Scene : EL_FSMState<Game.Scene, SceneManager> {
/// <summary>
/// Interruptとして飛んでくるパラメータ
/// </summary>
	public const int INTERRUPT_FADE_OUT_START = 1;	//	フェードアウト開始
	public const int INTERRUPT_FADE_OUT_FINISH = 2;	//	フェードアウト終了
	public const int INTERRUPT_LOADING_START = 3;	//	ロード開始
	public const int INTERRUPT_LOADING_FINISH = 4;	//	ロード終了
	public const int INTERRUPT_FADE_IN_START = 5;	//	フェードイン開始
	public const int INTERRUPT_FADE_IN_FINISH = 6;	//	フェードイン終了

	protected virtual IEnumerator SceneInitialize()
	{
		yield return null;
	}

	protected virtual IEnumerator SceneTerminate()
	{
		yield return null;
	}

	/// <summary>
	/// Sealed so that subclasses can change behaviour only through the two coroutine hooks.
	/// </summary>
	public sealed override void Enter() {
		GetThis().StartCoroutine(EnterProcess());
	}

	public sealed override void Exit() {
		// Enter時にロードを食わせているので、ここには来ない
	}

	public IEnumerator EnterProcess(){
		yield return GetThis().StartCoroutine(SceneInitialize());
		GetThis().SceneStart();
	}

	// 強制的に、シーンの破棄処理
	IEnumerator ExitProcess(){
		yield return GetThis().StartCoroutine(SceneTerminate());
		//状態遷移によるシーン破棄を呼び出し
		yield return GetThis().StartCoroutine(GetThis().DestroyScene(this.GetID()));
		
		GetThis().SceneTerminate();
	}

	// ロードとか
	public override int Interrupt(int iParameter){
		if(iParameter == INTERRUPT_LOADING_START){
			GetThis().StartCoroutine(ExitProcess());
		}
		// Returns 1 for every parameter; only LOADING_START has any effect.
		return 1;
	}

}
