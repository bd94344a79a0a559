/*
 * Static front end for BGM and sound effects. It loads prefabs from Resources by enum number,
 * instantiates them under "BGM" or "SE" container objects created in Initialize, and controls each
 * one through its Sound component. Only one BGM is tracked at a time; stopping or replacing it
 * fades the old one out and destroys it after the same number of seconds. Each sound effect is a
 * fresh instance, destroyed after its clip length. The on/off switches and volumes combine into a
 * master volume pushed to every Sound under the matching container.
 */
using UnityEngine;


/// <summary>
/// 音管理
/// </summary>
public class SoundManager : EL_Singleton<SoundManager>
{
    /// <summary>
    /// The enum's integer value is zero-padded to three digits, so value 5 loads "Sounds/BGM_005".
    /// </summary>
    private const string RESOURCE_PATH_FORMAT_BGM = "Sounds/BGM_{0:000}";
    private const string RESOURCE_PATH_FORMAT_SE  = "Sounds/SE_{0:000}";

    /// <summary>
    /// When off, the master volume is 0, but sounds are still created and played.
    /// </summary>
    private static bool		sIsBGM;			///< BGMのON/OFF
    private static bool		sIsSE;			///< SEのON/OFF
    private static float	sVolumeBGM = 1.0f;	///< BGMの音量
    private static float	sVolumeSE  = 1.0f;	///< SEの音量

    private static Transform	sBGMs;			///< BGMたち
    private static Transform	sSEs;			///< SEたち

    /// <summary>
    /// NONE while nothing is tracked, including after a failed load.
    /// </summary>
    private static BGM		sCurrentBGM;		///< 現在のBGM
    /// <summary>
    /// Dropped as soon as a stop begins, so a track that is fading out is no longer reachable here.
    /// </summary>
    private static Sound	sCurrentBGMSound;	///< 現在のBGMの音


    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        sIsBGM = true;
        sIsSE  = true;
        sVolumeBGM = 1.0f;
        sVolumeSE = 1.0f;

        sBGMs = new GameObject().transform;
        sSEs  = new GameObject().transform;

        sCurrentBGM = BGM.NONE;
        sCurrentBGMSound = null;

        sBGMs.name = "BGM";
        sSEs.name  = "SE";
        
        // Parented to the singleton, so both containers live and die with it.
        sBGMs.parent = transform;
        sSEs.parent  = transform;
    }


    /// <summary>
    /// BGMを使うかの取得
    /// </summary>
    public static bool IsBGM()
    {
        return sIsBGM;
    }


    /// <summary>
    /// BGMを使うか設定
    /// </summary>
    public static void SetIsBGM(bool iIs)
    {
        sIsBGM = iIs;
        UpdateMasterVolumeBGM();
    }


    /// <summary>
    /// SEを使うかの取得
    /// </summary>
    public static bool IsSE()
    {
        return sIsSE;
    }


    /// <summary>
    /// SEを使うか設定
    /// </summary>
    public static void SetIsSE(bool iIs)
    {
        sIsSE = iIs;
        UpdateMasterVolumeSE();
    }


    /// <summary>
    /// BGM音量の取得
    /// </summary>
    public static float GetVolumeBGM()
    {
        return sVolumeBGM;
    }


    /// <summary>
    /// BGM音量の設定
    /// </summary>
    public static void SetVolumeBGM(float iVolume)
    {
        sVolumeBGM = Mathf.Clamp(iVolume, 0.0f, 1.0f);
        UpdateMasterVolumeBGM();
    }


    /// <summary>
    /// SE音量の取得
    /// </summary>
    public static float GetVolumeSE()
    {
        return sVolumeSE;
    }


    /// <summary>
    /// SE音量の設定
    /// </summary>
    public static void SetVolumeSE(float iVolume)
    {
        sVolumeSE = Mathf.Clamp(iVolume, 0.0f, 1.0f);
        UpdateMasterVolumeSE();
    }


    /// <summary>
    /// BGMマスターボリュームの取得
    /// </summary>
    public static float GetMasterVolumeBGM()
    {
        // A switch that is off overrides the volume: SetIsBGM(false) after SetVolumeBGM(0.8) gives
        // 0, and turning it back on restores 0.8.
        return sIsBGM ? sVolumeBGM : 0.0f;
    }


    /// <summary>
    /// SEマスターボリュームの取得
    /// </summary>
    public static float GetMasterVolumeSE()
    {
        return sIsSE ? sVolumeSE : 0.0f;
    }


    /// <summary>
    /// BGMを再生中かの取得
    /// </summary>
    public static bool IsPlayingBGM()
    {
        // This also counts tracks that are fading out and not yet destroyed, so it stays true
        // during a Stop fade.
        return sBGMs.childCount > 0;
    }


    /// <summary>
    /// BGM再生
    /// </summary>
    public static void Play(BGM iBGM)
    {
        Play(iBGM, 0.0f);
    }


    /// <summary>
    /// 指定秒数かけて変化しながらBGM再生
    /// </summary>
    public static void Play(BGM iBGM, float iSeconds)
    {
        // 現在のBGMと同じものの場合は再生し直したりせず無視する
        if (iBGM == sCurrentBGM)
        {
            // The same track is not restarted; call Stop first to force a restart.
            return;
        }

        // 再生中のBGMがあれば停止
        Stop();

        // 再生
        sCurrentBGMSound = Load(sBGMs, GetResourcePath(iBGM));

        // On a failed load, the earlier Stop has already set sCurrentBGM to NONE, so nothing is
        // left playing or tracked.
        if (sCurrentBGMSound == null)
        {
            return;
        }

        sCurrentBGMSound.SetMasterVolume(GetMasterVolumeBGM());
        // Fades in from silence over iSeconds to the full fade level, scaled by the master volume.
        sCurrentBGMSound.Play(1.0f, iSeconds);

        // 再生中のBGMとして記憶
        sCurrentBGM = iBGM;
    }


    /// <summary>
    /// BGM停止
    /// </summary>
    public static void Stop()
    {
        Stop(0.0f);
    }


    /// <summary>
    /// 指定秒数かけて変化しながらBGM停止
    /// </summary>
    public static void Stop(float iSeconds)
    {
        // 何も再生してない場合は何もせず
        if (sCurrentBGMSound != null)
        {
            sCurrentBGMSound.Stop(iSeconds);
            // Using the same delay for the stop and the destroy removes the object just as the
            // fade reaches 0.
            sCurrentBGMSound.Destroy(iSeconds);
            sCurrentBGMSound = null;
        }

        // 再生中のBGMの情報を 再生していない状態にする
        sCurrentBGM = BGM.NONE;
    }


	/// <summary>
	/// 指定秒数かけてクロスフェードしながらBGM再生
	/// </summary>
    public static void CrossFade(BGM iBGM, float iSeconds)
    {
        // 現在のBGMと同じものの場合は無視する
        if (iBGM == sCurrentBGM)
        {
            return;
        }

        // Stop(iSeconds) clears the current sound first, so the Stop() inside Play has nothing
        // left to cut off, and the old track keeps fading out while the new one fades in.
        Stop(iSeconds);
        Play(iBGM, iSeconds);
    }


    /// <summary>
    /// SE再生
    /// </summary>
    public static void Play(SE iSE)
    {
        Sound aSound = Load(sSEs, GetResourcePath(iSE));

        if (aSound == null)
        {
            return;
        }

        aSound.SetMasterVolume(GetMasterVolumeSE());
        aSound.Play();
        // Destroyed after the clip's length; Sound also destroys a finished non-looping clip on
        // its own, whichever happens first.
        aSound.Destroy(aSound.GetLength());
    }


    /// <summary>
    /// BGMのマスターボリュームを更新
    /// </summary>
    private static void UpdateMasterVolumeBGM()
    {
        UpdateMasterVolume(sBGMs, GetMasterVolumeBGM());
    }


    /// <summary>
    /// SEのマスターボリュームを更新
    /// </summary>
    private static void UpdateMasterVolumeSE()
    {
        UpdateMasterVolume(sSEs, GetMasterVolumeSE());
    }


    /// <summary>
    /// マスターボリュームを更新
    /// </summary>
    private static void UpdateMasterVolume(Transform iSounds, float iVolume)
    {
        // GetComponentsInChildren skips inactive objects by default, so a Sound on an inactive
        // object keeps its old master volume.
        foreach (Sound aSound in iSounds.GetComponentsInChildren<Sound>())
        {
            aSound.SetMasterVolume(iVolume);
        }
    }


    /// <summary>
    /// リソースロード
    /// </summary>
    private static Sound Load(Transform iParent, string iResourcePath)
    {
        Transform aResource = GetResource<Transform>(iResourcePath);

        // 何も取ってこれてなかったら何もしない
        if (aResource == null)
        {
            return null;
        }

        // インスタンス生成
        Transform aInstance = Instantiate(aResource) as Transform;
        // Parenting under the container is what lets UpdateMasterVolume and IsPlayingBGM find this
        // instance.
        aInstance.parent = iParent;

        aResource = null;

        // サウンドクラス
        Sound aSound = aInstance.GetComponent<Sound>();

        if (aSound == null)
        {
            // A prefab without a Sound gets one added, and RequireComponent then adds an
            // AudioSource if none is present.
            aSound = aInstance.gameObject.AddComponent<Sound>();
        }

        return aSound;
    }


    /// <summary>
    /// リソースのロードとキャスト
    /// </summary>
    private static T_TYPE GetResource<T_TYPE>(string iResourcePath) where T_TYPE : Component
    {
        // The as cast yields null when nothing is found, which Load checks.
        return Resources.Load(iResourcePath, typeof(T_TYPE)) as T_TYPE;
    }


    /// <summary>
    /// リソースのパスの取得
    /// </summary>
    private static string GetResourcePath(BGM iBGM)
    {
        return string.Format(RESOURCE_PATH_FORMAT_BGM, (int)iBGM);
    }


    /// <summary>
    /// リソースのパスの取得
    /// </summary>
    private static string GetResourcePath(SE iSE)
    {
        return string.Format(RESOURCE_PATH_FORMAT_SE, (int)iSE);
    }
}
