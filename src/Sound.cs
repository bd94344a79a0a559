/*
 * Wraps one AudioSource with a master volume, a linear fade and a delayed self-destroy. The output
 * volume is the master volume times the AudioSource's volume read in Awake times the fade level.
 * Play, Stop and SetVolume set up fades that Update advances by a fixed 1/60 second per frame.
 * Update also destroys the GameObject when a non-looping clip has finished after Play, or when a
 * Destroy countdown reaches zero.
 */
using UnityEngine;


/// <summary>
/// 単体音クラス
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviour
{
    private float		mMasterVolume;		///< マスターボリューム

    private AudioSource	mAudio;				///< 音データ
    /// <summary>
    /// Clip length read in Awake; SoundManager uses it as the destroy delay for sound effects.
    /// </summary>
    private float		mLength;			///< 再生秒数

    /// <summary>
    /// Base volume taken from the AudioSource in Awake and kept as a constant factor.
    /// </summary>
    private float		mVolume;			///< 音量
    private bool		mIsChangeVolume;	///< 音量を変化させているか
    private float		mVolumeFrom;		///< 音量が変化する開始値
    private float		mVolumeTo;			///< 音量が変化する目標値
    /// <summary>
    /// Elapsed fade time, advanced in steps of 1/60 and capped at mVolumeToSeconds.
    /// </summary>
    private float		mVolumeSeconds;		///< 音量を変化させている時間
    private float		mVolumeToSeconds;	///< 音量を変化させる秒数

    private bool		mIsPlay;			///< 再生中か
    private bool		mIsStop;			///< 停止中か
    private bool		mIsDestroy;			///< 破棄時か
    private float		mDestroySeconds;	///< 破棄時、破棄までの秒数


    /// <summary>
    /// 再生秒数の取得
    /// </summary>
    public float GetLength()
    {
        return mLength;
    }


    /// <summary>
    /// 再生
    /// </summary>
    public void Play()
    {
        Play(1.0f, 0.0f);
    }


    /// <summary>
    /// 指定音量で再生
    /// </summary>
    public void Play(float iVolume)
    {
        Play(iVolume, 0.0f);
    }


    /// <summary>
    /// 指定音量、指定秒数かけて再生
    /// </summary>
    public void Play(float iVolume, float iSeconds)
    {
        // Snapping to silence first makes each Play fade up from 0: Play(1, 0.5) rises linearly to
        // full over 30 frames, while zero seconds sets the volume at once.
        SetVolume(0.0f, 0.0f);
        SetVolume(iVolume, iSeconds);

        mAudio.Play();
        mIsPlay = true;
    }


    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        Stop(0.0f);
    }


    /// <summary>
    /// 指定秒数かけて停止
    /// </summary>
    public void Stop(float iSeconds)
    {
        // With nonzero seconds, Update calls AudioSource.Stop once the fade to 0 completes.
        SetVolume(0.0f, iSeconds, true);
    }


    /// <summary>
    /// 破棄
    /// </summary>
    public void Destroy()
    {
        Destroy(0.0f);
    }


    /// <summary>
    /// 指定秒数後に破棄
    /// </summary>
    public void Destroy(float iSeconds)
    {
        // 破棄時の場合は何もせず
        if (mIsDestroy)
        {
            // Later calls can neither shorten nor extend a countdown that has already started.
            return;
        }
    
        mDestroySeconds = iSeconds;
        mIsDestroy = true;
    }


    /// <summary>
    /// マスターボリュームの設定
    /// </summary>
    public void SetMasterVolume(float iVolume)
    {
        // Clamped to 0..1 and applied at once, without changing a fade in progress.
        mMasterVolume = Mathf.Clamp(iVolume, 0.0f, 1.0f);
        UpdateVolume();
    }


    /// <summary>
    /// 音量の設定
    /// </summary>
    public void SetVolume(float iVolume, float iSeconds)
    {
        SetVolume(iVolume, iSeconds, false);
    }


    /// <summary>
    /// 音量の設定
    /// </summary>
    public void SetVolume(float iVolume, float iSeconds, bool iIsStop)
    {
        // Starting from the current computed level lets a new fade begin mid-fade without a jump.
        mVolumeFrom = CalculateVolume();
        mVolumeTo = Mathf.Clamp(iVolume, 0.0f, 1.0f);
        mVolumeSeconds = 0.0f;
        mVolumeToSeconds = Mathf.Max(iSeconds, 0.0f);

        mIsChangeVolume = true;
        mIsStop = iIsStop;

        // Zero or negative seconds apply the target at once instead of starting a fade, which also
        // keeps CalculateVolume from dividing by zero.
        if (mVolumeToSeconds == 0.0f)
        {
            mVolumeFrom = mVolumeTo;
            mIsChangeVolume = false;
            UpdateVolume();
        }
    }


    /// <summary>
    /// 音量の演算
    /// </summary>
    private float CalculateVolume()
    {
        float aVolume = mVolumeFrom;

        if (mIsChangeVolume)
        {
            // Linear interpolation: going from 0 to 1 with 0.25 of 0.5 seconds elapsed (15 of 30
            // frames) gives 0.5.
            aVolume += (mVolumeTo - mVolumeFrom) * (mVolumeSeconds / mVolumeToSeconds);
        }

        return aVolume;
    }


    /// <summary>
    /// 音量の更新
    /// </summary>
    private void UpdateVolume()
    {
        mAudio.volume = mMasterVolume * mVolume * CalculateVolume();
    }


    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        mMasterVolume = 1.0f;
        mAudio = audio;
        // The AudioSource that RequireComponent guarantees must have a clip assigned, since its
        // length is read here.
        mLength = mAudio.clip.length;
        mVolume = mAudio.volume;

        mIsChangeVolume = false;
        mVolumeFrom = 1.0f;
        mVolumeTo = 1.0f;
        mVolumeSeconds = 0.0f;
        mVolumeToSeconds = 0.0f;

        mIsPlay = false;
        mIsStop = false;
        mIsDestroy = false;
        mDestroySeconds = 0.0f;
    }


    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // ループしない音が再生し終わっていた場合は破棄する
        if (mIsPlay && !mAudio.loop && !mAudio.isPlaying)
        {
            // Only sounds started through Play are removed by this check.
            Destroy(gameObject);
            return;
        }

        // 破棄時であり、規定時間を過ぎた場合は破棄する
        if (mIsDestroy && mDestroySeconds == 0.0f)
        {
            // Right after Destroy(0) the countdown is already 0, so that case is removed on the
            // next Update.
            Destroy(gameObject);
            return;
        }

        // 音量を変化させている時
        if (mIsChangeVolume)
        {
            // 音量の更新
            UpdateVolume();

            // 変化を終了させるべき時
            if (mVolumeSeconds == mVolumeToSeconds)
            {
                // The fade has run its full length: the target becomes the fixed level and the
                // fade fields reset.
                mVolumeFrom = mVolumeTo;
                mVolumeTo = 0.0f;
                mVolumeSeconds = 0.0f;
                mVolumeToSeconds = 0.0f;

                if (mIsStop)
                {
                    mAudio.Stop();
                    mIsStop = false;
                }

                mIsChangeVolume = false;
                return;
            }
        }

        // Both timers advance by a fixed 1/60 second per frame, so at frame rates other than 60,
        // fades and countdowns run faster or slower in real time.
        mVolumeSeconds = Mathf.Min(mVolumeSeconds + (1.0f / 60.0f), mVolumeToSeconds);
        mDestroySeconds = Mathf.Max(mDestroySeconds - (1.0f / 60.0f), 0.0f);
    }
}
