using UnityEngine;

/// <summary>
/// 画面フェード
/// Fade(true) fades in (to clear), Fade(false) fades out (to black), one step a frame over
/// FADE_SECONDS whatever Time.timeScale is. When a fade ends the named message is sent to the given
/// object. The first call makes its own object "EL_ScreenFade" to tick on; once that is destroyed
/// (it compares equal to null) the next call makes a new one.
/// </summary>
public class EL_ScreenFade : MonoBehaviour
{
	/// <summary>フェードにかかる時間（秒）</summary>
	private const float FADE_SECONDS = 0.5f;
	/// <summary>１フレームの時間（秒）</summary>
	private const float FRAME_SECONDS = 1.0f / 60.0f;

	/// <summary>動いているインスタンス</summary>
	private static EL_ScreenFade sInstance = null;

	/// <summary>画面の暗さ（0:透明～1:真っ黒）</summary>
	private float mAlpha = 0.0f;
	/// <summary>目標の暗さ</summary>
	private float mTargetAlpha = 0.0f;
	/// <summary>フェード中か</summary>
	private bool mIsFading = false;
	/// <summary>終了通知先</summary>
	private GameObject mReceiver = null;
	/// <summary>終了通知メッセージ</summary>
	private string mMessage = null;

	/// <summary>フェード開始（true:フェードイン、false:フェードアウト）</summary>
	public static void Fade( bool iIsFadeIn )
	{
		Fade( iIsFadeIn, null, null );
	}

	/// <summary>フェード開始　終了時に iReceiver へ iMessage を送る</summary>
	public static void Fade( bool iIsFadeIn, GameObject iReceiver, string iMessage )
	{
		if( sInstance == null )
		{
			sInstance = new GameObject( "EL_ScreenFade" ).AddComponent<EL_ScreenFade>();
		}

		sInstance.mTargetAlpha = iIsFadeIn ? 0.0f : 1.0f;
		sInstance.mIsFading = true;
		sInstance.mReceiver = iReceiver;
		sInstance.mMessage = iMessage;
	}

	/// <summary>フェード中か</summary>
	public static bool IsFading()
	{
		return sInstance.mIsFading;
	}

	private void Update()
	{
		if( !mIsFading )
		{
			return;
		}

		float aStep = FRAME_SECONDS / FADE_SECONDS;
		mAlpha = ( mTargetAlpha > mAlpha ) ? Mathf.Min( mAlpha + aStep, mTargetAlpha ) : Mathf.Max( mAlpha - aStep, mTargetAlpha );
		if( mAlpha != mTargetAlpha )
		{
			return;
		}

		mIsFading = false;
		if( mReceiver != null )
		{
			mReceiver.SendMessage( mMessage );
		}
	}
}
