/*
 * Stage-name banner. Setup hides every child named "Stage..." except those ending with the given
 * stage name, and destroys the banner when none matches; otherwise it becomes the effect returned
 * by GetCurrentEffect. StartFirstAnimation stores the Animation and plays the opening clip, and
 * StartEndAnimation plays the closing clip. Update destroys the banner once that closing clip
 * stops. StartEndAnimation depends on StartFirstAnimation having run, since only that method
 * assigns mAnimation.
 */
using UnityEngine;

public class UI_PlayingStoryEffect : MonoBehaviour
{
    // ステージ名を選択しているオブジェクト
    private const string StageNamesRoot = "GameObject";

    // ステージ名を表示する開始アニメーション
    private const string StartAnimation = "UI_PlayingSstory";
    private const string EndAniamtion = "UI_PlayingSstory_Close";

    private bool mIsEndingAnimaionStart;
    private UnityEngine.Animation mAnimation;

    private static UI_PlayingStoryEffect sCurrentEffect = null;

    public void Setup(string iStageName)
    {
        Transform aParent = transform;
        Transform[] aTransforms = aParent.GetComponentsInChildren<Transform>();

        bool aIsTarget = false;

        //----
        for(int aTransformIndex = 0; aTransformIndex < aTransforms.Length; ++aTransformIndex)
        {
            Transform aTransform = aTransforms[aTransformIndex];

            // GetComponentsInChildren includes this object's own transform, which is skipped here
            // by name.
            if(aTransform.name == aParent.name)
            {
                continue;
            }

            if(aTransform.name.StartsWith("Stage"))
            {
                // A suffix match: with stage "1-2", a child named "Stage1-2" stays active, and any
                // other child with the same ending also stays.
                if(aTransform.name.EndsWith(iStageName))
                {
                    // ステージ名が選択された
                    aIsTarget = true;
                }
                else
                {
                    // ステージ名をオフ
                    aTransform.gameObject.SetActiveRecursively(false);
                }
            }
        }
        //----
        if(aIsTarget == false)
        {
            // When no child matched, the banner is destroyed and sCurrentEffect keeps its previous
            // value.
            Destroy(gameObject);
            return;
        }

        sCurrentEffect = this;
    }

    // 開始アニメーション開始メソッド
    public void StartFirstAnimation()
    {
        mAnimation = GetComponent<Animation>();

        // 再生開始（自動再生しなくなったので明示的に呼ぶ）
        mAnimation.Play(StartAnimation);
    }

    // 終了アニメーション開始メソッド
    public void StartEndAnimation()
    {
        mAnimation.Play(EndAniamtion);

        mIsEndingAnimaionStart = true;
    }

    private void Update()
    {
        // 終了アニメーションが開始されているなら
        if(mIsEndingAnimaionStart)
        {
            // アニメーションが再生中でないならUIを削除
            if(mAnimation.isPlaying == false)
            {
                // The static reference is cleared before the object is destroyed, so
                // GetCurrentEffect does not return a destroyed banner; a newer banner keeps it.
                if(sCurrentEffect == this)
                {
                    sCurrentEffect = null;
                }
                Destroy(gameObject);
            }
        }
    }

    public static UI_PlayingStoryEffect GetCurrentEffect()
    {
        return sCurrentEffect;
    }
}
