/*
 * Fades a Unity Light between an on and an off intensity and color over a set number of seconds.
 * ChangeLightState records the starting values and the difference for the chosen direction, then
 * enables the component. Update interpolates linearly by wall-clock time since the start and
 * disables itself at the end. A forced change sets the end values at once. Awake makes the most
 * recently awakened instance the one GetInstance returns.
 */
using System;
using UnityEngine;

/// <summary>指定時間かけてライトをON/OFF⇔OFF/ONするヤツ</summary>
public class LightUpdater : MonoBehaviour
{
	/// <summary>インスタンス</summary>
	private static LightUpdater sInstance;

	/// <summary>照明のON/OFF</summary>
	private bool mNextState;
	
	/// <summary>intensityのベース</summary>
	private float mNewIntensityBase;
	
	/// <summary>変化にかかる秒数</summary>
	private float mChangeSeconds;
	
	/// <summary>明るさの差分</summary>
	private float mIntensitySub;
	
	/// <summary>色味の差分</summary>
	private Color mColorSub;
	
	/// <summary>色味のベース</summary>
	private Color mColorBase;
	
	/// <summary>ライト</summary>
	private Light mDirectionalLight;

	/// <summary>変化を開始した時刻</summary>
	private DateTime mPastDateTime;

	/// <summary>ON状態の照明の明るさ</summary>
    public float IntensityOn = 0.5f;
    
    /// <summary>OFF状態の照明の明るさ</summary>
    public float IntensityOff = 0.25f;
    
    /// <summary>ON状態の色味</summary>
    public Color ColorOn = Color.white;
    
    /// <summary>OFF状態の色味</summary>
    public Color ColorOff = Color.black;
    
    /// <summary>ONからOFFに変わるまでの秒数</summary>
    public float ChangeSecondsOnToOff = 2;
    
    /// <summary>OFFからONに変わるまでの秒数</summary>
    public float ChangeSecondsOffToOn = 2;

	public void Awake()
	{
		mIntensitySub = IntensityOn - IntensityOff;
		mDirectionalLight = GetComponent<Light>();
		// Disabled until a change starts, so Update does not run while nothing fades.
		enabled = false;
		
		sInstance = this;
	}
	
	//
	// Unityメッセージ
	//

    private void Update()
    {
    	// 時間を計る
		TimeSpan	aDiffTime	= DateTime.Now - mPastDateTime;
		// Elapsed time comes from DateTime.Now, not frame time, so it does not follow
		// Time.timeScale. It is capped at mChangeSeconds so the fade ends exactly on the target
		// values. For example, with defaults, one second into a two-second off-to-on fade the
		// intensity is 0.25 + 0.5 × 0.25 = 0.375.
		float		aTimeSecond	= Mathf.Min( (float) aDiffTime.TotalSeconds, mChangeSeconds );

		// ライト情報を動かす
		mDirectionalLight.intensity = mNewIntensityBase + (aTimeSecond / mChangeSeconds) * mIntensitySub;
		// Color uses the same fraction; with the default colors an off-to-on fade goes from black
		// to white.
		mDirectionalLight.color     = mColorBase + (aTimeSecond / mChangeSeconds) * mColorSub;

		// 変化が終わったら動作をとめる
        if( aTimeSecond == mChangeSeconds )
        {
            // The cap above makes this equality exact, so the fade stops on its final frame.
            enabled = false;
        }
    }

	/// <summary>ライトの状態を変更する</summary>
	/// <param name="iNextState">次ののライトON/OFF状態</param>
	/// <param name="iForce">フェードを強制終了させるかどうか</param>
	public void ChangeLightState( bool iNextState, bool iForce )
    {
        if ( iForce )
        {
        	// 強制的に値を変更する
            mNextState = iNextState;
            // This sets the values at once and stops a running fade, so it cannot overwrite them.
            enabled = false;
            // mNextState is updated here too, so a later non-forced request for the same state is
            // ignored.
            mDirectionalLight.intensity = iNextState ? IntensityOn : IntensityOff;
            mDirectionalLight.color = iNextState ? ColorOn : ColorOff;
        }
        else
        {
        	// 通常変化を反映する
            ChangeLightState( iNextState );
        }
    }
    
	/// <summary>ライトの状態を変更する</summary>
	/// <param name="iNextState">次ののライトON/OFF状態</param>
    public void ChangeLightState( bool iNextState )
    {
    	// 現在の状態と一緒なら処理を抜ける
        if ( mNextState == iNextState )
        {
            // Requesting the state already targeted does nothing, even while a fade toward it is
            // still running.
            return;
        }
        
        // 動作をONにする
        enabled = true;

        mNextState              = iNextState;
        // Each fade starts from the opposite end value, not from the light's current value, so
        // reversing mid-fade first jumps to that end.
        mNewIntensityBase       = mNextState ? IntensityOff : IntensityOn;
        mIntensitySub           = mNextState ? IntensityOn - IntensityOff : IntensityOff - IntensityOn;
        mColorBase              = mNextState ? ColorOff : ColorOn;
        mColorSub               = mNextState ? ColorOn - ColorOff : ColorOff - ColorOn;
        mChangeSeconds          = mNextState ? ChangeSecondsOffToOn : ChangeSecondsOnToOff;
        mPastDateTime           = DateTime.Now;
    }

	/// <summary>インスタンス取得</summary>
	public static LightUpdater GetInstance()
	{
		return sInstance;
	}
}
