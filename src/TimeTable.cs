/*
 * Plays scripted story chapters. Each ActChapter's scene prefab is instantiated once under
 * TimeTableRoot. StartScene turns a chapter's act list into per-actor deltas and enables Update,
 * which advances a clock and applies each act's share of movement, scaling, rotation, animation or
 * actor swaps as its time window passes. When every act is done, OnSceneEnd picks what follows
 * from the chapter's position in ActChapters: a stage rotation, the delayed next scene, the ending
 * coroutine, or turning the lights and pusher back on. mLastPlayActSceneIndex is the shared cursor
 * that the Is* checks, StartNextScene and LoadSceneFinishedStatus all read, and the static flags
 * let other code ask whether a story scene or the ending is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ActerChanger))]
public class TimeTable : MonoBehaviour
{
    /// <summary>
    /// Static, so IsScenePlaying reports it to any caller. It is set when a chapter starts and
    /// cleared when a scene ends, in NextSceneDelayStart, EndingScene or LoadSceneFinishedStatus.
    /// </summary>
    private static bool sIsScenePlaying = false;
    /// <summary>
    /// Returned by GetChapterIndexByName for an unknown name, and held by mLastPlayActSceneIndex
    /// until a chapter is started or restored. Indexing ActChapters with it throws.
    /// </summary>
    private const int NOT_EXIST = -1;

    public StagesManager Stage;
    public ActChapter[] ActChapters;
    public Transform TimeTableRoot;
    public string DefaultChapter;
    public string DragonChapter;
    private const int DRAGON_SCENE = 6;
    private const string BEFORE_DRAGON = "4-1";
    private const string DRAGON_VERSES = "4-2";
    private const string DRAGON_KILLED = "4-3";
    private const string CURTAIN_SCENE = "5-2";

    private ActScene mCurrentActScene;
    /// <summary>
    /// Actors and acts of the chapter being played, taken from its ActScene by StartScene. mActs is
    /// the scene's own array, so changes written to it land in the scene.
    /// </summary>
    private Transform[] mActors;
    private Act[] mActs;
    private int mPlayWaitActCount;
    private int mCurrentActSceneActCount;
    /// <summary>
    /// Duration of each act (EndTime - StartTime), the divisor that turns a frame's overlap with
    /// the act into a fraction.
    /// </summary>
    private float[] mActionTime;

    /// <summary>
    /// Per-act done flag. An act is done once its EndTime has passed, or right after a one-shot
    /// Load or UnLoad.
    /// </summary>
    private bool[] mIsActed;
    private float mTotalElapsedTime;
    /// <summary>
    /// Clock value at the end of the previous Update, the lower bound of the slice of each act that
    /// the current frame covers.
    /// </summary>
    private float mLastElapesedSeconds;

    /// <summary>
    /// Index in ActChapters of the chapter last started or restored; -1 until then.
    /// </summary>
    public int mLastPlayActSceneIndex = NOT_EXIST;

    /// <summary>
    /// Set only while the last chapter's ending coroutine runs, and reset in Awake.
    /// </summary>
    private static bool sIsEnding = false;

    void Awake()
    {
        for (int i = 0; i < ActChapters.Length; i++)
        {
            if (ActChapters[i].SceneResource == null)
                continue;

            // Chapters without a SceneResource get no live scene. The prefab's local position and
            // rotation are copied after parenting, so the copy sits under TimeTableRoot as
            // authored.
            ActScene aScene = GameObject.Instantiate(ActChapters[i].SceneResource) as ActScene;
            ActChapters[i].Scene = aScene;
            Transform aSceneTransform = aScene.transform;
            aSceneTransform.parent = TimeTableRoot;
            aSceneTransform.localPosition = ActChapters[i].SceneResource.transform.localPosition;
            aSceneTransform.localRotation = ActChapters[i].SceneResource.transform.localRotation;
        }

        // Disabled before StartScene so that only OnSceneStart turns Update on. With no
        // DefaultChapter the component stays idle.
        this.enabled = false;
        if (DefaultChapter != null && DefaultChapter != string.Empty)
        {
            StartScene(DefaultChapter);
        }
        sIsEnding = false;
    }

    /// <summary>
    /// Rebuilds every chapter scene except the last from its prefab, dropping whatever state a
    /// played scene has picked up. Chapters without a live scene are skipped.
    /// </summary>
    public void RefreshSceneStatusBefore()
    {
        for (int i = 0; i < ActChapters.Length - 1; i++)
        {
            if (ActChapters[i].Scene == null)
                continue;

            GameObject.DestroyImmediate(ActChapters[i].Scene.gameObject);
            ActScene aScene = GameObject.Instantiate(ActChapters[i].SceneResource) as ActScene;
            ActChapters[i].Scene = aScene;
            Transform aSceneTransform = aScene.transform;
            aSceneTransform.parent = TimeTableRoot;
            aSceneTransform.localPosition = ActChapters[i].SceneResource.transform.localPosition;
            aSceneTransform.localRotation = ActChapters[i].SceneResource.transform.localRotation;
        }
    }

    /// <summary>
    /// Rebuilds only the last chapter's scene, then shows chapter 0 alone and stops Update, leaving
    /// the table in its starting layout. It expects the last chapter to have a live Scene.
    /// </summary>
    public void RefreshSceneStatusAfter()
    {
        int i = ActChapters.Length - 1;
        GameObject.DestroyImmediate(ActChapters[i].Scene.gameObject);
        ActScene aScene = GameObject.Instantiate(ActChapters[i].SceneResource) as ActScene;
        ActChapters[i].Scene = aScene;
        Transform aSceneTransform = aScene.transform;
        aSceneTransform.parent = TimeTableRoot;
        aSceneTransform.localPosition = ActChapters[i].SceneResource.transform.localPosition;
        aSceneTransform.localRotation = ActChapters[i].SceneResource.transform.localRotation;
        SetActiveOnlySelectChapterIndex(0);
        this.enabled = false;
    }

    /// <summary>
    /// Deactivates every chapter scene recursively, then reactivates iChapterIndex, so only that
    /// chapter is visible. iChapterIndex must be a valid index.
    /// </summary>
    public void SetActiveOnlySelectChapterIndex(int iChapterIndex)
    {
        int aMaxChapterIndex = ActChapters.Length;
        for (int i = 0; i < aMaxChapterIndex; i++)
        {            
            if (ActChapters[i].Scene == null)
                continue;

            ActChapters[i].Scene.gameObject.SetActiveRecursively(false);
        }
        
        if (ActChapters[iChapterIndex].Scene != null)
            ActChapters[iChapterIndex].Scene.gameObject.SetActiveRecursively(true);
    }

    public void SetActiveSelectChapterIndex(int iChapterIndex, bool iActive)
    {
        if (ActChapters[iChapterIndex].Scene != null)
            ActChapters[iChapterIndex].Scene.gameObject.SetActiveRecursively(iActive);
    }

    /// <summary>
    /// Builds a name such as "3-2" from the stage and chapter IDs held by StagesManager and looks
    /// it up; returns -1 when no chapter has that name.
    /// </summary>
    public int GetCurrentChapterIndex()
    {
        int aCurrentStageID = StagesManager.GetStageID();
        int aCurrentChapterID = StagesManager.GetChapterID();
        string aChapterName = string.Format("{0}-{1}", aCurrentStageID, aCurrentChapterID);

        return GetChapterIndexByName(aChapterName);
    }


    /// <summary>
    /// Runs only while a chapter plays. Each frame, every unfinished act whose StartTime has passed
    /// applies the part of its change that falls inside this frame, so the parts add up to the
    /// whole delta over the act's window.
    /// </summary>
    void Update()
    {
        // 시간 확인
        mTotalElapsedTime += Time.deltaTime;
        bool aAllComplete = true;
        // 전체 Act 돌면서 시간 확인
        for (int i = 0; i < mCurrentActSceneActCount; ++i )
        {
            if (mIsActed[i] == true)
                continue;

            // StartTime이 되면 작동
            if (mActs[i].StartTime <= mTotalElapsedTime)
            {
                // The slice is the overlap of [StartTime, EndTime] with [previous clock, current
                // clock]. Example: an act from 2 to 4 s with a Translate delta of (0,4,0), and a
                // frame from 2.9 to 3.1 s, gives 0.2/2 = 0.1, so the actor moves 0.4. A frame that
                // crosses 4 s is cut at EndTime, so the moves total exactly 4.
                float aBeginTime = Mathf.Max(mActs[i].StartTime, mLastElapesedSeconds);
                float aEndTime = Mathf.Min(mActs[i].EndTime, mTotalElapsedTime);

                float aNormalizedTime = (aEndTime - aBeginTime) / mActionTime[i];
                // An act with zero duration applies its whole delta in the first frame it is
                // reached. Its EndTime has then passed too, so the check below marks it done and
                // it is not applied again.
                bool isMomentAction = (mActionTime[i] == 0.0f);

                // 변환 벡터 정의
                ActType aActionType = mActs[i].ActionType;
                Vector3 aActionDelta = mActs[i].ActionVector;
                string aAnimationName = mActs[i].AnimationName;
                switch (aActionType)
                {
                    case ActType.Translate:
                        if (isMomentAction)
                        {
                            mActors[mActs[i].ActorIndex].localPosition += aActionDelta;
                        }
                        else
                        {
                            mActors[mActs[i].ActorIndex].localPosition += aNormalizedTime * aActionDelta;
                        }                        
                        break;
                    case ActType.Scale:
                        if (isMomentAction)
                        {
                            mActors[mActs[i].ActorIndex].localScale += aActionDelta;
                        }
                        else
                        {
                            mActors[mActs[i].ActorIndex].localScale += aNormalizedTime * aActionDelta;
                        }
                        break;
                    case ActType.Rotate:
                        // The slice is added to the current Euler angles and the quaternion is
                        // rebuilt, so the actor turns on top of whatever angle it already has.
                        Vector3 aCurrentRotation = mActors[mActs[i].ActorIndex].localRotation.eulerAngles;
                        if (isMomentAction)
                        {
                            mActors[mActs[i].ActorIndex].localRotation =
                                Quaternion.Euler(aActionDelta + aCurrentRotation);
                        }
                        else
                        {
                            mActors[mActs[i].ActorIndex].localRotation =
                                Quaternion.Euler((aNormalizedTime * aActionDelta) + aCurrentRotation);
                        }                        
                        break;
                    case ActType.Animate:
                        // Animate only starts a clip, using the name mapped through ActerChanger.
                        // Nothing happens if the actor lacks the clip, the act's window is over,
                        // or the clip is already playing, so it is not restarted while it plays.
                        Animation aActorAnimation = mActors[mActs[i].ActorIndex].GetComponentInChildren<Animation>();

                        aAnimationName = ActerChanger.GetAnimation(aAnimationName);

                        if (aActorAnimation[aAnimationName] == null) break;       // 없는 애니메이션
                        if (mActs[i].EndTime <= mTotalElapsedTime) break;       // 이미 끝났음
                        if (aActorAnimation.IsPlaying(aAnimationName)) break;   // 이미 재생 중
                        aActorAnimation.CrossFade(ActerChanger.GetAnimation(aAnimationName));
                        break;
                    case ActType.Load:
                        // For actor 0 with an existing child, and for the princess actor in
                        // chapter "5-1", the current child is reset to the identity local
                        // transform instead of being replaced; the princess also cross-fades to
                        // idling000. These two branches do not set the done flag, so they repeat
                        // every frame until EndTime passes.
                        if(mActs[i].ActorIndex == 0 && mActors[mActs[i].ActorIndex].GetChildCount() != 0)
                        {
                            Transform aActor = mActors[mActs[i].ActorIndex].GetChild(0);
                            aActor.localScale = Vector3.one;
                            aActor.localPosition = Vector3.zero;
                            aActor.localRotation = Quaternion.identity;
                        }
                        else if (GetCurrentSceneName() == "5-1" && mActors[mActs[i].ActorIndex].name == "princess")
                        {
                            Transform aActor = mActors[mActs[i].ActorIndex].GetChild(0);
                            aActor.localScale = Vector3.one;
                            aActor.localPosition = Vector3.zero;
                            aActor.localRotation = Quaternion.identity;

                            Animation aPrincessAnimation = mActors[mActs[i].ActorIndex].GetComponentInChildren<Animation>();
                            aPrincessAnimation.CrossFade("idling000");
                        }
                        else
                        {
                            // ACTOR 교체
                            if (mActors[mActs[i].ActorIndex].GetChildCount() != 0)
                            {
                                // Replacement path: the actor's first child is removed before a
                                // new one is created.
                                Destroy(mActors[mActs[i].ActorIndex].GetChild(0).gameObject);
                            }

                            // With no ActorResource the actor is left empty, and the act completes
                            // only when its EndTime passes.
                            if (mActs[i].ActorResource == null)
                                break;

                            // The new child is a copy of the resource mapped through ActerChanger,
                            // placed at the identity pose under the actor; done after one frame.
                            Transform aActor = GameObject.Instantiate(ActerChanger.GetActorResource(mActs[i].ActorResource)) as Transform;
                            aActor.parent = mActors[mActs[i].ActorIndex];
                            aActor.localScale = Vector3.one;
                            aActor.localPosition = Vector3.zero;
                            aActor.localRotation = Quaternion.identity;
                            mIsActed[i] = true;
                        }
                        break;
                    case ActType.UnLoad:
                        // ACTOR 제거
                        if (mActors[mActs[i].ActorIndex].GetChildCount() != 0)
                        {
                            // Removes the actor's first child, if any, and finishes at once.
                            Destroy(mActors[mActs[i].ActorIndex].GetChild(0).gameObject);
                        }
                        mIsActed[i] = true;
                        break;
                }
            }
            // Any act whose window has closed is done, even if its branch above did nothing.
            if (mActs[i].EndTime <= mTotalElapsedTime)
                mIsActed[i] = true;

            // The scene ends only when every act is done. A chapter with no acts ends on its first
            // frame.
            aAllComplete = aAllComplete && mIsActed[i];
        }

        if (aAllComplete)
        {
            // Stopping Update first keeps finished acts from being checked again while OnSceneEnd
            // decides what comes next.
            this.enabled = false;
            OnSceneEnd();
        }

        // Saved after the loop, so the next frame's slices start where this frame's ended.
        mLastElapesedSeconds = mTotalElapsedTime;
    }

    public int GetChapterIndexByName(string iName)
    {
        // Linear search: the first chapter with a matching name wins, and -1 means none matched.
        for (int i = 0; i < ActChapters.Length; i++)
        {
            if (ActChapters[i].ChapterName == iName)
            {
                return i;
            }
        }
        return NOT_EXIST;
    }

    public string GetCurrentSceneName()
    {
        // Requires a chapter to have been started or restored, since an index of -1 would throw.
        return ActChapters[mLastPlayActSceneIndex].ChapterName;
    }

    public void StartScene(string iName)
    {
        // The dragon chapter is not played while the dragon lives. The stage rotates to
        // DRAGON_SCENE with the dragon UI hidden and the lights off, and only the index and the
        // playing flag are recorded. Once the dragon is dead, the chapter right after it in
        // ActChapters is played instead.
        if (iName == DragonChapter)
        {
            if (DragonController.IsDragonAlive())
            {
                sIsScenePlaying = true;
                mLastPlayActSceneIndex = GetChapterIndexByName(iName);
                Stage.RotateToStage(StagesManager.ROTATE_LEFT, DRAGON_SCENE);
                DragonChapterManager.SetDragonChapterUI(false);
                LightUpdater.GetInstance().ChangeLightState(false);
                return;
            }
            else
            {
                int aDragonIndex = GetChapterIndexByName(iName);
                iName = ActChapters[aDragonIndex + 1].ChapterName;
            }
        }

        int anSceneIndex = GetChapterIndexByName(iName);

        // Story trophies: DRAGON_KILLED checks WATCH_STORY entry 10, and a chapter between index 1
        // and the dragon chapter checks entry index-1, e.g. index 3 checks entry 2. This runs
        // before the -1 test below; -1 fails the range check, so it triggers nothing.
        if (iName == DRAGON_KILLED)
        {
            Trophies.CheckTrophies( TrophyType.WATCH_STORY, 10 );
        }
        else if (0 < anSceneIndex && anSceneIndex < GetChapterIndexByName(DragonChapter))
        {
            Trophies.CheckTrophies( TrophyType.WATCH_STORY, anSceneIndex - 1 );
        }

        if (anSceneIndex == NOT_EXIST)
            return;

        mLastPlayActSceneIndex = anSceneIndex;

        // Only the previous-frame time is reset here; OnSceneStart resets the clock itself.
        mLastElapesedSeconds = 0.0f;

        // mActs refers to the scene's own ActLine, so the conversion below rewrites that array in
        // the scene.
        mActors = ActChapters[anSceneIndex].Scene.Actors;
        mActs = ActChapters[anSceneIndex].Scene.ActLine;
        mCurrentActSceneActCount = mActs.Length;
        mIsActed = new bool[mCurrentActSceneActCount];
        mActionTime = new float[mCurrentActSceneActCount];

        // Turns absolute targets into per-act deltas. For each actor, Translate, Rotate and Scale
        // acts are walked in ActLine order, and each one stores its target minus the previous
        // target of the same kind, starting from the actor's current pose. Example: an actor at
        // x=0 with Translate targets x=2 then x=5 gets deltas 2 and 3, so Update's summed slices
        // land on 2 and then on 5.
        for (int i = 0; i < mActors.Length; i++)
        {
            Vector3 aLastPosition = mActors[i].localPosition;
            Vector3 aLastRotation = mActors[i].localRotation.eulerAngles;
            Vector3 aLastScale = mActors[i].localScale;
            for (int j = 0; j < mActs.Length; j++)
            {
                if (mActs[j].ActorIndex != i)
                    continue;

                switch (mActs[j].ActionType)
                {
                    case ActType.Translate:
                        Vector3 aTempPositionVector = mActs[j].ActionVector;
                        mActs[j].ActionVector = mActs[j].ActionVector - aLastPosition;
                        aLastPosition = aTempPositionVector;
                        break;
                    case ActType.Rotate:
                        Vector3 aTempRotateVector = mActs[j].ActionVector;
                        mActs[j].ActionVector = mActs[j].ActionVector - aLastRotation;
                        aLastRotation = aTempRotateVector;                        
                        break;
                    case ActType.Scale:
                        Vector3 aTempScaleVector = mActs[j].ActionVector;
                        mActs[j].ActionVector = mActs[j].ActionVector - aLastScale;
                        aLastScale = aTempScaleVector;
                        break;
                }
            }
        }

        // Durations for Update's normalisation; zero marks an instant act.
        for (int i = 0; i < mCurrentActSceneActCount; i++)
        {
            mActionTime[i] = mActs[i].EndTime - mActs[i].StartTime;
        }

        // 전진 호흡
        if (iName == BEFORE_DRAGON)
        {
            GameObject aScene = ActChapters[anSceneIndex].Scene.gameObject;
            DragonBreathRepeater aDragonBreathRepeater = aScene.GetComponent<DragonBreathRepeater>();
            if (aDragonBreathRepeater != null)
            {
                aDragonBreathRepeater.StartFirstAction();
            }
        }

        OnSceneStart();
    }

    //드래곤 후진 카메라에서 세컨드 씬을 넘기면 해당 이펙트가 그대로 출력되므로 데이터에서 삭제함
    public void RemoveDragonBreathRepeater()
    {
        // Starts the repeater's first action on the BEFORE_DRAGON scene, then destroys the
        // component, so later plays of that chapter find none at StartScene.
        int anSceneIndex = GetChapterIndexByName(BEFORE_DRAGON);
        GameObject aScene = ActChapters[anSceneIndex].Scene.gameObject;
        DragonBreathRepeater aDragonBreathRepeater = aScene.GetComponent<DragonBreathRepeater>();
        if (aDragonBreathRepeater != null)
        {
            aDragonBreathRepeater.StartFirstAction();
        }
        Destroy(aDragonBreathRepeater);
    }

    /// <summary>
    /// Puts each actor of chapter iActSceneIndex into one clip without running the timeline. With
    /// iIsFirst it uses the first Animate act for that actor in ActLine order, otherwise the last
    /// one. Actors with no Animate act, or whose mapped clip is missing, are left as they are.
    /// </summary>
    public void StartSceneAnimation(int iActSceneIndex, bool iIsFirst)
    {
        ActScene aScene = ActChapters[iActSceneIndex].Scene;
        Act[] aActs = aScene.ActLine;
        Transform[] aActors = aScene.Actors;
        int aActsLength = aActs.Length;
        int aActorCount = aActors.Length;

        for (int i = 0; i < aActorCount; ++i)
        {
            if (iIsFirst)
            {
                for (int j = 0; j < aActsLength; ++j)
                {
                    if (aActs[j].ActionType == ActType.Animate && aActs[j].ActorIndex == i)
                    {
                        string aAnimationName = aActs[j].AnimationName;
                        if (aActs[j].ActionType == ActType.Animate)
                        {
                            Animation aActorAnimation = aActors[aActs[j].ActorIndex].GetComponentInChildren<Animation>();
                            aAnimationName = ActerChanger.GetAnimation(aAnimationName);
                            if (aActorAnimation[aAnimationName] != null)
                                aActorAnimation.CrossFade(aAnimationName);
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int j = aActsLength - 1; 0 <= j; --j)
                {
                    if (aActs[j].ActionType == ActType.Animate && aActs[j].ActorIndex == i)
                    {
                        string aAnimationName = aActs[j].AnimationName;
                        if (aActs[j].ActionType == ActType.Animate)
                        {
                            Animation aActorAnimation = aActors[aActs[j].ActorIndex].GetComponentInChildren<Animation>();
                            aAnimationName = ActerChanger.GetAnimation(aAnimationName);
                            if (aActorAnimation[aAnimationName] != null)
                                aActorAnimation.CrossFade(ActerChanger.GetAnimation(aAnimationName));
                        }
                        break;
                    }
                }
            }
        }
    }

    void OnSceneStart()
    {
        // Shared start of a played chapter: blocks the pusher, carries actors over from the
        // previous chapter when both scenes exist and share a stage, turns the lights off, then
        // starts the clock and Update.
        PusherController.SetMovable(false);

        if (0 < mLastPlayActSceneIndex)
        {
            ActChapter aCurrentChapter = ActChapters[mLastPlayActSceneIndex];
            ActChapter aPrevChapter = ActChapters[mLastPlayActSceneIndex - 1];

            // Stages are told apart by the first character of the names, so "3-2" after "3-1"
            // counts as the same stage and "4-1" after "3-2" does not.
            bool aIsDifferentStage = (aCurrentChapter.ChapterName[0] == aPrevChapter.ChapterName[0]) ? false : true;

            if ((aCurrentChapter.Scene != null && aPrevChapter.Scene != null) && !aIsDifferentStage)
            {
                ActChapters[mLastPlayActSceneIndex].Scene.TransfarActor(ActChapters[mLastPlayActSceneIndex - 1].Scene);
            }
        }

        if (LightUpdater.GetInstance() != null)
            LightUpdater.GetInstance().ChangeLightState(false);

        sIsScenePlaying = true;
        this.enabled = true;
        mTotalElapsedTime = 0.0f;
    }

    /// <summary>
    /// Picks what follows a finished chapter from its position in ActChapters. The second-to-last
    /// chapter schedules NextSceneDelayStart after 5 s with the finale music. The last chapter
    /// starts the ending coroutine. The last chapter of a stage, or the dragon chapter, rotates the
    /// stage. Any other chapter turns the lights back on and frees the pusher.
    /// </summary>
    void OnSceneEnd()
    {
        // UI 종료.
        UI_PlayingStoryEffect aCurrentEffect = UI_PlayingStoryEffect.GetCurrentEffect();
        if (aCurrentEffect != null)
        {
            aCurrentEffect.StartEndAnimation();
        }


        // Tested first, so the second-to-last chapter takes this path even when it also ends a
        // stage. The two early returns leave sIsScenePlaying set; NextSceneDelayStart and
        // EndingScene clear it.
        if (IsEndingScene())
        {
            Invoke("NextSceneDelayStart", 5.0f);
            SoundManager.Play( BGM.FINARE );
            return;
        }
        else if (IsLastScene())
        {
            // 엔딩 컷신 애니메이션 진행
            // 컷신 신 후 타이틀 씬으로 종료
            sIsEnding = true;
            StartCoroutine(EndingScene());
            return;
        }
        else if (IsLastSceneofStage() || IsDragonScene())
        {
            // Rotates to the stage ID that StagesManager currently holds.
            int aStageIndex = StagesManager.GetStageID();
            Stage.RotateToStage(StagesManager.ROTATE_LEFT, aStageIndex);
        }
        else
        {
            LightUpdater.GetInstance().ChangeLightState(true);

            PusherController.SetMovable(true);
        }

        sIsScenePlaying = false;
    }

    public void OnReturnFromDragonScene()
    {
        // StartScene's dragon branch left the index on the dragon chapter. Stepping it back one
        // makes OnSceneEnd judge the chapter before it: with the dragon at index n, the checks run
        // on n-1.
        if (DragonController.IsDragonAlive())
        {
            mLastPlayActSceneIndex--;
            OnSceneEnd();
        }
    }

    void NextSceneDelayStart()
    {
        // Runs 5 s after the second-to-last chapter ends: updates the stage state, and
        // StartNextScene then plays the last chapter.
        sIsScenePlaying = false;

        StagesManager.UpdateStageState();
        StartNextScene();
    }

    IEnumerator EndingScene()
    {
        // Scripted ending after the last chapter, paced by waits of 2 s and 6 s, then a poll until
        // the after-audience tips finish, an 11-step countdown, 14 s and 1 s. It ends by
        // requesting the title scene.
        sIsScenePlaying = false;
        LightUpdater.GetInstance().ChangeLightState(true);

        yield return new WaitForSeconds(2.0f);

        PusherController.SetMovable(true);
        Gimmicks.ActiveGimmick(Gimmicks.AUDIENCE_CHIP);
        UI_Manager.CreateUI<Transform>("UI_AllStageClear");

        yield return new WaitForSeconds(6.0f);

        //박수 치고
        Gimmicks.ActiveGimmick(Gimmicks.AFTER_AUDIENCECHIP);

        // 아랫줄에 음성 깔고
        while (Gimmick_AfterAudienceTips.IsActive())
        {
            yield return new WaitForSeconds(1.0f);
        }
        Transform aUI_String = UI_Manager.CreateUI<Transform>("UI_String");      
        EffectTerminator aEffect = aUI_String.GetComponent<EffectTerminator>();
        Destroy(aEffect);
        aUI_String.localPosition = new Vector3( 20, 180, 0 );
        NumberAnimation aNumber = aUI_String.GetComponent<NumberAnimation>();
        aNumber.SetValue(10, false);
        // Counts down from 10 to 0, one value per second, 11 seconds in all, before the final
        // push.
        int aIndex = 10;
        while (0 <= aIndex)
        {
            aNumber.SetValue(aIndex, false);
            yield return new WaitForSeconds(1.0f);

            aIndex--;
        }

        Stage.PusherLastPush();
        int anSceneIndex = GetChapterIndexByName( CURTAIN_SCENE );
        // Every Animation under the CURTAIN_SCENE chapter that has the mapped bow clip plays it;
        // the others are skipped.
        Animation[] aActorAnimations = ActChapters[ anSceneIndex ].Scene.GetComponentsInChildren<Animation>();
        string aAnimationName = ActerChanger.GetAnimation( "bow000" );
        foreach ( Animation aAnimation in aActorAnimations )
        {
            if ( aAnimation.GetClip( aAnimationName ) != null )
                aAnimation.Play( aAnimationName );
        }

        yield return new WaitForSeconds(14.0f);

        // 공장은 작동을 멈추고 파괴된다.


        Stage.GetAreaPowerUpEnable(false);
        Gimmicks.CleanAllGimmick();
        UI_Manager.CleanEffectUI();
        StagesManager.UpdateStageState();

        yield return new WaitForSeconds(1.0f);
        // 사라지고 타이틀로 넘어.
        SceneManager.RequestScene(Game.Scene.TITLE, false);

        // Cleared before saving, so the cleared state is what gets written.
        GameData.Clear();
        GameData.Save(false);
        
        yield return null;
    }

    public void LoadSceneFinishedStatus(string iName)
    {
        // Restores the table to how it looks once the chapter before iName has finished, so that
        // StartNextScene then plays iName. Unknown names do nothing, and index 0 just shows
        // chapter 0.
        int anSceneIndex = GetChapterIndexByName(iName);

        // 예외
        if (anSceneIndex == NOT_EXIST)
        {
            return;
        }
        if (anSceneIndex == 0)
        {
            SetActiveOnlySelectChapterIndex(0);
            return;
        }

        // 로테이트 씬 이후의 경우
        if (IsAfterStageRotateChapter(anSceneIndex))
        {
            SetActiveOnlySelectChapterIndex(anSceneIndex);
            mLastPlayActSceneIndex = anSceneIndex - 1;
            LightUpdater.GetInstance().ChangeLightState(true);
            return;
        }
        
        // Otherwise the previous chapter is started normally, which converts its acts to deltas
        // and records its index, and is then jumped to its end below.
        anSceneIndex -= 1;

        // 재생 시작 준비
        StartScene(ActChapters[anSceneIndex].ChapterName);

        // 액션 리스트 한꺼번에 확인하면서 그 위치로 시킴
        ActScene aScene = ActChapters[anSceneIndex].Scene;
        Act[] aActs = aScene.ActLine;
        Transform[] aActors = aScene.Actors;
        int aActsLength = aActs.Length;

        // Applies every act at once. The deltas from StartScene add up to each actor's final
        // targets, and Load and UnLoad take effect immediately through DestroyImmediate. Loaded
        // actors take the resource prefab's own scale rather than one, and resources whose names
        // end in "_EFF" are not recreated.
        for (int i = 0; i < aActsLength; i++)
        {
            Vector3 aCalculatedVector = aActs[i].ActionVector;
            switch (aActs[i].ActionType)
            {
                case ActType.Translate:
                    aActors[aActs[i].ActorIndex].localPosition += aCalculatedVector;                    
                    break;
                case ActType.Scale:
                    aActors[aActs[i].ActorIndex].localScale += aCalculatedVector;                    
                    break;
                case ActType.Rotate:
                    Vector3 aCurrentRotation = aActors[aActs[i].ActorIndex].localRotation.eulerAngles;
                    aCurrentRotation += aCalculatedVector;
                    aActors[aActs[i].ActorIndex].localRotation = Quaternion.Euler(aCurrentRotation);
                    break;
                case ActType.Load:
                case ActType.UnLoad:
                    if (aActors[aActs[i].ActorIndex].GetChildCount() != 0)
                    {
                        GameObject.DestroyImmediate(aActors[aActs[i].ActorIndex].GetChild(0).gameObject);
                        // UnLoad stops after the removal; Load goes on to create the new child.
                        if (aActs[i].ActionType == ActType.UnLoad) break;
                    }
                      
                    if (aActs[i].ActionType == ActType.Load)
                    {
                        if (CheckLoadTimeIgnoreResource(aActs[i].ActorResource) == true)
                            break;

                        Transform aActor = (GameObject.Instantiate(ActerChanger.GetActorResource(aActs[i].ActorResource)) as Transform);
                        aActor.parent = aActors[aActs[i].ActorIndex];
                        aActor.localPosition = Vector3.zero;
                        aActor.localRotation = Quaternion.identity;
                        aActor.localScale = ActerChanger.GetActorResource(aActs[i].ActorResource).localScale;
                    }
                    break;                    
            }
        }
        // The latest EndTime among the acts is taken as the moment the chapter ended.
        float aLastActionEndTime = 0;

        for (int i = 0; i < aActsLength; ++i )
        {
            if (aLastActionEndTime < aActs[i].EndTime)
            {
                aLastActionEndTime = aActs[i].EndTime;
            }
        }

        for (int i = 0; i < aActsLength; ++i)
        {
            string aAnimationName = aActs[i].AnimationName;
            if (aActs[i].ActionType == ActType.Animate)
            {
                // Each Animate clip starts where it would be by then: with the last act ending at
                // 10 s and this act starting at 3 s, it starts 7 s into the clip.
                float aTimePast = aLastActionEndTime - aActs[i].StartTime;
                Animation aActorAnimation = aActors[aActs[i].ActorIndex].GetComponentInChildren<Animation>();

                aAnimationName = ActerChanger.GetAnimation(aAnimationName);

                if (aActorAnimation[aAnimationName] != null)
                {
                    StartCoroutine(DelayAnimationStart(aActorAnimation, aAnimationName, aTimePast));
                }
            }
        }

        // StartScene switched Update on and set the playing flag through OnSceneStart. Both are
        // undone here so the restored chapter stands still, and only it stays visible.
        this.enabled = false;
        sIsScenePlaying = false;
        SetActiveOnlySelectChapterIndex(mLastPlayActSceneIndex);
        LightUpdater.GetInstance().ChangeLightState(true);
    }

    bool CheckLoadTimeIgnoreResource(Transform iResource)
    {
        // Restoring skips Load resources whose names end in "_EFF".
        return iResource.name.EndsWith("_EFF");
    }

    bool IsAfterStageRotateChapter(int iIndex)
    {
        // 마지막 씬의 경우
        if (iIndex == ActChapters.Length - 1)
        {
            return true;
        }

        if (ActChapters[iIndex].ChapterName[0] != ActChapters[iIndex - 1].ChapterName[0])
        {
            return true;
        }

        return false;
    }

    IEnumerator DelayAnimationStart(Animation iAnimation, string iAnimationName, float iTimePast)
    {
        // 왜인진 모르겠으나 한 프레임 넘어가지 않으면 이상한 곳에서 애니메이션이 실행됨
        yield return null;

        iAnimationName = ActerChanger.GetAnimation(iAnimationName);
        iAnimation.CrossFade(iAnimationName);        
        // Setting the time after CrossFade makes the clip run from the restored point instead of
        // from its start.
        iAnimation[iAnimationName].time = iTimePast;            
    }

    public bool IsLastSceneofStage()
    {
        // The next index wraps with modulo, so for the last chapter it compares with chapter 0.
        // Returns true when the two names start with different characters.
        int anNextSceneIndex = (mLastPlayActSceneIndex + 1) % ActChapters.Length;
        char aCurrentStageID = ActChapters[mLastPlayActSceneIndex].ChapterName[0];
        char aNextStageID = ActChapters[anNextSceneIndex].ChapterName[0];
        return !(aCurrentStageID == aNextStageID);
    }

    public bool IsEndingScene()
    {
        return (mLastPlayActSceneIndex == ActChapters.Length - 2);
    }

    public bool IsLastScene()
    {
        return (mLastPlayActSceneIndex == ActChapters.Length - 1);
    }

    public bool IsDragonScene()
    {
        return (ActChapters[mLastPlayActSceneIndex].ChapterName == DragonChapter);
    }

    public void StartNextScene()
    {
        // Wraps to chapter 0 after the last chapter.
        int anNextSceneIndex = (mLastPlayActSceneIndex + 1) % ActChapters.Length;
        StartScene(ActChapters[anNextSceneIndex].ChapterName);
    }

    public static bool IsScenePlaying()
    {
        return sIsScenePlaying;
    }

    public static bool IsEnding()
    {
        return sIsEnding;
    }
}
