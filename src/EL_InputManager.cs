using UnityEngine;

/// <summary>
/// 入力管理
/// One touch from the mouse: Began on the frame of the press, Moved or Stationary while held,
/// Ended on the frame of the release.
/// </summary>
public class EL_InputManager
{
	/// <summary>タッチ情報</summary>
	public struct Touch
	{
		public TouchPhase	phase;
		/// <summary>画面上の位置（ピクセル）</summary>
		public Vector2		position;
	}

	/// <summary>前のフレームのタッチ位置</summary>
	private static Vector2 sLastPosition = Vector2.zero;
	/// <summary>今のフレームのタッチ位置（前のフレームとの比較用）</summary>
	private static Vector2 sPosition = Vector2.zero;
	/// <summary>sPosition を記録したフレーム</summary>
	private static int sFrame = -1;

	/// <summary>
	/// タッチの取得　タッチが無い時は false（oTouch は既定値）
	/// </summary>
	public static bool GetTouch( out Touch oTouch )
	{
		oTouch = new Touch();

		Vector3 aMouse = Input.mousePosition;
		oTouch.position = new Vector2( aMouse.x, aMouse.y );

		if( sFrame != Time.frameCount )
		{
			sFrame = Time.frameCount;
			sLastPosition = sPosition;
			sPosition = oTouch.position;
		}

		if( Input.GetMouseButtonDown( 0 ) )
		{
			oTouch.phase = TouchPhase.Began;
		}
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			oTouch.phase = TouchPhase.Ended;
		}
		else if( Input.GetMouseButton( 0 ) )
		{
			oTouch.phase = ( oTouch.position.x != sLastPosition.x || oTouch.position.y != sLastPosition.y ) ? TouchPhase.Moved : TouchPhase.Stationary;
		}
		else
		{
			oTouch = new Touch();
			return false;
		}

		return true;
	}
}
