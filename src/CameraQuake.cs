/*
 * Requests one camera shake from the CameraController after Delay seconds, then disables itself.
 */
using UnityEngine;

public class CameraQuake : MonoBehaviour {
  public QuakeType Type;
  public Vector2 Amplitude;
  public float Seconds;
  public float Delay;

	private float mSeconds;

	private void Awake() { mSeconds = 0.0f; }
	private void Update() {
		// Checked before time is added, so a Delay of 0 fires on the first Update.
		if (Delay <= mSeconds) {
			CameraController cameraController = CameraController.GetInstance();
			if (cameraController != null) {
				cameraController.Quake(Type, Amplitude, Seconds);
			}
			enabled = false;
		}
		mSeconds += Time.deltaTime;
	}
}
