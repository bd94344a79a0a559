/*
 * Turns the object each frame to match the main camera's rotation, optionally keeping its own X or
 * Z Euler angle.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
  public bool IsNotX = false;
  public bool IsNotZ = false;
  private void Update() {
    Transform target = transform;
    Vector3 targetEuler = target.rotation.eulerAngles;
    Vector3 eulerAngles = Camera.main.transform.rotation.eulerAngles;
    if (IsNotX) { eulerAngles.x = targetEuler.x; }
    if (IsNotZ) { eulerAngles.z = targetEuler.z; }
    target.rotation = Quaternion.Euler(eulerAngles);
  }
}
