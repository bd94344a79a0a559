/*
 * Shows frame-rate statistics and coin counters as debug text. Each Update measures the wall-clock
 * time since the previous frame with DateTime.Now and stores it in a buffer of UpdateFrameSpan
 * slots. It shows that frame's own rate at once. When the buffer is full it reports the average,
 * lowest and highest rates and starts filling again from slot 0. The public coin methods are
 * called from elsewhere to keep two counters, coins generated and coins still on the stage, and
 * each call rewrites CoinStatus.
 */
using UnityEngine;

public class Menu_DebugRender : ELEZ_Menu
{
    /// <summary>
    /// Number of frames per report. Awake sizes the interval buffer from it, and Update writes at
    /// index mFrameCount, which is reset before it reaches this value.
    /// </summary>
    public int UpdateFrameSpan;
    //描画FPS固定値
    public SpriteText FPSDefine;
    //フレーム計画
    public SpriteText FPSCurrent;
    //フレーム平均
    public SpriteText FPSAverage;
    //フレーム最小
    public SpriteText FPSMin;
    //フレーム最大
    public SpriteText FPSMax;

    /// <summary>
    /// Shows the coin counters as "stage (generated)". The coin methods write to it without a null
    /// check, unlike the FPS texts.
    /// </summary>
    public SpriteText CoinStatus;
    //処理フレーム数
    private int mFrameCount;
    //最終更新時間
    private System.DateTime mLastUpdateTime;
    //経過時間（秒）
    private double[] mElapsedTimes;

    //ステージ単位の金貨生成数
    private int mGenerateCoinCount;

    //ステージ単位の金貨取得数
    private int mStageCoinCount;

    protected override void Awake()
    {
        base.Awake();

        mFrameCount = 0;
        mLastUpdateTime = System.DateTime.Now;
        // One slot per frame of the span. Slots are overwritten in order, and all of them are read
        // once the last one is filled.
        mElapsedTimes = new double[UpdateFrameSpan];

        if(FPSDefine != null)
        {
            // One sixtieth of a second per frame, turned back into a rate, so this always shows
            // "60.00".
            FPSDefine.Text = GetFPSString(1.0f / 60.0f);
        }
    }

    private void Update()
    {
        //描画時間を取得する
        System.DateTime currentTime = System.DateTime.Now;
        //フレーム時間
        mElapsedTimes[mFrameCount] = (currentTime - mLastUpdateTime).TotalSeconds;
        //フレーム計画
        if(FPSCurrent != null)
        {
            // Instant rate from this frame's interval alone, so a 0.02 s interval shows "50.00".
            FPSCurrent.Text = GetFPSString((float)mElapsedTimes[mFrameCount]);
        }

        //フレーム数を加算する
        mFrameCount++;

        // A report is made only once every slot of the span holds a fresh interval; resetting
        // mFrameCount afterwards makes the next span overwrite from the start.
        if (mFrameCount >= UpdateFrameSpan)
        {
            //フレーム検査

            //最短フレーム時間
            double min = 60.0;
            //最長フレーム時間
            double max = 0.0;
            //フレーム時間合計
            double total = 0.0;

            // Here "min" tracks the shortest frame, "max" the longest, and "total" the running sum.
            for (int i = 0; i < UpdateFrameSpan; i++)
            {
                // min starts at 60 s and max at 0 s, so the first real interval replaces both.
                if (mElapsedTimes[i] < min)
                {
                    min = mElapsedTimes[i];
                }

                if(mElapsedTimes[i] > max)
                {
                    max = mElapsedTimes[i];
                }

                total += mElapsedTimes[i];
            }

            if (FPSAverage != null)
            {
                // Average interval over the span, converted to a rate. Intervals of 0.01, 0.02 and
                // 0.03 s with a span of 3 average 0.02 s and show "50.00".
                FPSAverage.Text = GetFPSString((float)total / UpdateFrameSpan);
            }

            if (FPSMin != null)
            {
                // The lowest rate comes from the longest interval, so FPSMin is given max.
                FPSMin.Text = GetFPSString((float)max);
            }

            if (FPSMax != null)
            {
                // Likewise, the highest rate comes from the shortest interval.
                FPSMax.Text = GetFPSString((float)min);
            }

            //フレーム数をリセットする
            mFrameCount = 0;
        }

        //最終更新時間を更新する
        mLastUpdateTime = currentTime;
    }

    private string GetFPSString(float iSPF)
    {
        // Takes seconds per frame and formats the reciprocal with at least two integer digits and
        // exactly two decimals, so 0.1 s gives "10.00" and 1/120 s gives "120.00".
        return string.Format("{0:00.00}", 1.0f / iSPF);  
    }

    /// <summary>
    /// 金貨生成数をインクリメントする
    /// </summary>
    public void AddGenerateCoinCount()
    {
        mGenerateCoinCount++;
        // A new coin counts both as generated and as present on the stage.
        mStageCoinCount++;

        CoinStatus.Text = GetCoinCountString(mGenerateCoinCount, mStageCoinCount);
    }

    /// <summary>
    /// ステージ上の金貨数をデクリメントする
    /// </summary>
    public void SubRemoveCoinCount()
    {
        // Only the stage count falls when a coin leaves, so after three adds and one removal the
        // text reads "2 (3)".
        mStageCoinCount--;

        CoinStatus.Text = GetCoinCountString(mGenerateCoinCount, mStageCoinCount);
    }

    /// <summary>
    /// 金貨個数をリセットする
    /// </summary>
    public void ResetCoinCounts()
    {
        mStageCoinCount = 0;
        mGenerateCoinCount = 0;

        CoinStatus.Text = GetCoinCountString(mGenerateCoinCount, mStageCoinCount);
    }

    /// <summary>
    /// フォーマットされた金貨個数を取得する
    /// </summary>
    private string GetCoinCountString(int iGenerateCount, int iStageCount)
    {
        // The stage count comes first, with the generation total in parentheses.
        return string.Format("{0} ({1})", iStageCount, iGenerateCount);
    }
}
