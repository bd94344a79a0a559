/*
 * Plays the coin collision sound on the first collision only, by removing this component
 * afterward.
 */
using UnityEngine;
using System.Collections; // 「IEnumerator」使うのに必要

public class CoinCollisionSound : MonoBehaviour {
	void OnCollisionEnter () {
		SoundManager.Play(SE.COIN_COLLISION);
		Destroy(this);
	}
}
