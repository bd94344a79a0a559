/*
 * A trigger volume that sends every coin entering it back to its pool. During the tutorial, mask
 * and goddess coins are also regenerated.
 */
using UnityEngine;

/// コインを削除する
public class RemoverController : MonoBehaviour {
	static private bool sIsTutorial;

	//	仮面チュートリアル用
	private		CoinGenerator		mCoinGenerator;

	// Use this for initialization
	void Start () {
		sIsTutorial = !Tutorial.IsFinish();
	}
	
	void OnTriggerEnter(Collider iOther) {
		ReuseCoinObject target = iOther.transform.GetComponent<ReuseCoinObject>();

		//	仮面・女神の場合、初期生成モードと同様に再生成する
		if( sIsTutorial ) {
			// The generator is looked up by tag the first time it is needed and then cached.
			if( mCoinGenerator == null ) {
				GameObject	go = GameObject.FindWithTag("CoinGenerator");
				mCoinGenerator = go.GetComponent<CoinGenerator>();
			}
		
			if( target.name == "Coin_Mask" ) {
				mCoinGenerator.TutorialMaskCoinGenerate();
			}
			if( target.name == "Coin_Goddess" ) {
				mCoinGenerator.TutorialGoddessCoinGenerate();
			}
		}
		
		target.InvalidateOuter();
	}

	static public void SetTutorialEnd() {
		sIsTutorial = false;
	}
}
