/*
 * Simple mouse-driven viewer that aims the camera at the world origin and, while the left button
 * is held, pans, orbits or moves toward the look point. The mode is picked in an on-screen grid
 * whose labels come from the ControlType names, and an Initialize button restores the starting
 * distance.
 */
using UnityEngine;
using System.Collections; // 「IEnumerator」使うのに必要

public class EasyViewerCamera : MonoBehaviour {
  public enum ControlType : int {
    // 左右上下移動
    TRANSRATE,
    // 回転
    ROTATION,
    // 拡大縮小
    ZOOM,
    MAX
  }

  // リンクしているTransform.
  private Transform mTransform;
  // 軸操作タイプの名前一覧.
  private string[] mControlTypeNames;
  // 選ばれている軸操作タイプ.
  private int mControlType;
  // 初期距離.
  private float mInitialLength;
  // 見ている距離.
  private float mLookAtLength;
  // 前回のマウス位置.
  private Vector3 mPreviousPosition;

  /// <summary>一定距離で垂直移動する速さ.</summary>
  public float TransrateRate = 0.5f;
  /// <summary>一定位置から回転する速さ.</summary>
  public float RotationRate  = 1.0f;
  /// <summary>画角変化する速さ.</summary>
  public float ZoomRate      = 0.5f;

  // コントロールボタンの生成位置(左上原点).
  private static readonly Rect INITIALIZE_BUTTON_AREA = new Rect(
      0, 0, 128, 64
  );
  /// <summary>
  /// Placed 32 pixels right of the Initialize button, so it starts at x 160.
  /// </summary>
  private static readonly Rect CONTROL_GRID_AREA = new Rect(
      INITIALIZE_BUTTON_AREA.x + INITIALIZE_BUTTON_AREA.width + 32, 0, 256, 64
  );

  //============================================================
  // 更新関数群.
  //------------------------------------------------------------
  //! キャッシュ.
  private void Awake() {
    mTransform = transform;
    // 軸操作タイプの個数を取得.
    var nType = (int)ControlType.MAX;
    // 軸操作タイプの個数だけ要素を確保する
    mControlTypeNames = new string[nType];
    // 現在の軸操作タイプ.
    mControlType = (int)ControlType.TRANSRATE;
    // 軸操作タイプの個数分だけ名前を設定する
    var controlType = ControlType.TRANSRATE;
    // Incrementing the enum walks its declared order, giving the labels TRANSRATE, ROTATION and
    // ZOOM to grid indices 0 to 2.
    for (int i = 0; i < mControlTypeNames.Length; ++i) {
      mControlTypeNames[i] = controlType.ToString();
      ++controlType;
    }
    mInitialLength  = 0;
    mLookAtLength   = 0;
    mPreviousPosition = Vector3.zero;
    // カメラの向きを原点を向かせる.
    mTransform.LookAt(Vector3.zero);
    // 原点を見ているために、ポジションの大きさ＝距離となる.
    mLookAtLength   = mTransform.position.magnitude;
    mInitialLength  = mLookAtLength;
  }

  //------------------------------------------------------------
  //! 更新.
  private void Update() {
    if (!Input.GetMouseButton(0)) return;
    // On the press frame no move is applied, because mPreviousPosition still holds where the last
    // drag ended; only the position is recorded below.
    if (!Input.GetMouseButtonDown(0)) {
      var now = Input.mousePosition;
      // 向かせたい移動ベクトルを得る.
      var move = now - mPreviousPosition;
      switch ((ControlType)mControlType) {
      case ControlType.TRANSRATE:
        // 移動する.
        move *= TransrateRate;
        // The scaled mouse delta is applied below in camera space, panning the view along its own
        // X and Y.
        break;
      case ControlType.ROTATION:
        // 回転する.
        move *= RotationRate;
        // The look point is found, the camera is rotated, then it is placed mLookAtLength behind
        // that same point, so it orbits without drifting; move is cleared to skip the later
        // translation.
        var lookAtPoint = mTransform.position + mTransform.rotation * (Vector3.forward * mLookAtLength);
        mTransform.rotation = mTransform.rotation * Quaternion.Euler(-move.y, move.x, 0);
        mTransform.position = lookAtPoint + mTransform.rotation * (Vector3.back * mLookAtLength);
        move = Vector3.zero;
        break;
      case ControlType.ZOOM:
        // 拡大縮小する.
        move *= ZoomRate;
        // ぐるりと見れるようなZoomで提供できるようにしたいので、
        // マウススクロールイン（zが＋）の場合は距離分までに、
        // マウススクロールアウト（zが－）ならそのまま、
        // 両方やって欲しい.
        move.z = (0 < move.y) ? Mathf.Min(move.y, mLookAtLength) : (move.y);
        move.x = 0;
        move.y = 0;
        mLookAtLength -= move.z;
        break;
      }
      // 移動ベクトルをかける.
      mTransform.position += mTransform.rotation * move;
    }
    mPreviousPosition = Input.mousePosition;
  }
  //------------------------------------------------------------
  //! ボタン処理.
  private void OnGUI() {
    if (GUI.Button(INITIALIZE_BUTTON_AREA, "Initialize")) {
      mLookAtLength = mInitialLength;
      // The camera returns to the negative Z axis at the starting distance facing the origin, not
      // to its starting position if that lay elsewhere.
      mTransform.position = Vector3.back * mLookAtLength;
      mTransform.LookAt(Vector3.zero);
    }
    mControlType = GUI.SelectionGrid(
        CONTROL_GRID_AREA, mControlType, mControlTypeNames, mControlTypeNames.Length);
  }
}
