/*
 * Keeps a process-wide substitution table for actor resources and animation names, built from
 * inspector arrays when a component awakens. The static lookups return the substitute only while
 * the change flag is on and a mapping exists. Otherwise they return the input unchanged, so
 * callers can route every resource and clip name through them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActerChanger : MonoBehaviour
{
    // チェンジキャラクター設定用のクラス
    [System.Serializable]
    public class ActorChange
    {
        public Transform    OriginalResource;
        public Transform    ChangedResource;
    }

    // チェンジアニメーション設定用のクラス
    [System.Serializable]
    public class AnimationChange
    {
        public string       OriginalAnimation;
        public string       ChangedAnimation;
    }

    // キャラクターを変更するために使用する配列
    public ActorChange[]    ActorChangeMapping;
    public AnimationChange[] AnimationChangeMapping;

    // 静的配列(外部で設定することはあり得ないので)
    static ActorChange[] sActorChangeMapping;
    static AnimationChange[] sAnimationChangeMapping;

    // フラグ関連
    static bool sActorChange = false;

    static IDictionary<string, Transform> sActorMap = null;
    static IDictionary<string, string> sAnimationMap = null;

    // 初期化
    void Awake()
    {
        // Each awakening instance replaces the shared arrays and maps, so the most recent Awake
        // defines the mapping.
        sActorChangeMapping = ActorChangeMapping;
        sAnimationChangeMapping = AnimationChangeMapping;

        sActorMap = new Dictionary<string, Transform>();
        sAnimationMap = new Dictionary<string, string>();

        foreach (var v in sActorChangeMapping)
        {
            // Keyed by the original Transform's name; with duplicate names the later entry
            // overwrites the earlier one.
            sActorMap[v.OriginalResource.name] = v.ChangedResource;
        }

        foreach (var v in sAnimationChangeMapping)
        {
            sAnimationMap[v.OriginalAnimation] = v.ChangedAnimation;
        }
    }

    /// <summary>
    /// キャラクター変更をしたときに使います
    /// </summary>
    /// <param name="iOldResource"></param>
    /// <returns></returns>
    public static Transform GetActorResource(Transform iOldResource)
    {
        if (sActorChange)
        {
            // The maps exist only after some Awake has run, so the flag must not be turned on
            // before an ActerChanger has awakened.
            if (sActorMap.ContainsKey(iOldResource.name))
            {
                return sActorMap[iOldResource.name];
            }
        }

        return iOldResource;
    }

    /// <summary>
    /// 変更アニメーションを使うときに使います
    /// </summary>
    /// <param name="iOldAnimation"></param>
    /// <returns></returns>
    public static string GetAnimation(string iOldAnimation)
    {
        // Same rule as GetActorResource: a name missing from AnimationChangeMapping comes back as
        // given.
        if (sActorChange)
        {
            if (sAnimationMap.ContainsKey(iOldAnimation))
            {
                return sAnimationMap[iOldAnimation];
            }
        }

        return iOldAnimation;
    }

    /// <summary>
    /// アクターを変更するフラグ
    /// </summary>
    /// <param name="iChange">変更するならtrue</param>
    public static void SetActorChange(bool iChange)
    {
        sActorChange = iChange;
    }

    /// <summary>
    /// 変更しているか
    /// </summary>
    /// <returns>変更しているならtrue</returns>
    public static bool IsActorChange()
    {
        return sActorChange;
    }
}
