/*
 * Builds a stage from prefab resources, keeps one stage-angle prefab under each of three locators
 * (left, center, right), and switches stages by playing a rotate clip on a root Animation. Update
 * polls until the clip stops, then OnRotateFinish re-parents the angles so the new one sits under
 * the center locator and destroys the old one. Progress (stage id, chapter id, lottery count)
 * lives in static fields shared by every instance. These are copied to and from two-slot arrays,
 * where slot 1 is used when ActerChanger.IsActorChange() is true. Chapter names such as "3-1" are
 * looked up in the TimeTable to decide which chapter scenes are active. Stage 6 is the dragon
 * battle, which hides the chapter scenes and the wall collider while it lasts.
 */
using System;
using System.Collections;
using UnityEngine;

public class StagesManager : MonoBehaviour
{
    #region Inner declarations

    //######################################################
    // 定数宣言
    //######################################################
    private const int SECOND_SCENE = 2; // ダミーチャプターが始まるシーン番号
    /// <summary>
    /// Rotation directions accepted by RotateToStage; they also choose which clip
    /// RotateStageAngleStart plays.
    /// </summary>
    public const int ROTATE_RIGHT = 0;
    public const int ROTATE_LEFT = 1;
    private const string CLIP_ROTATE_RIGHT = "RotateRight";
    private const string CLIP_ROTATE_LEFT = "RotateLeft";
    /// <summary>
    /// The {0:00} format pads the id to two digits, so stage 3 loads "StageAngles/StageAngle_03".
    /// </summary>
    private const string STAGE_ANGLE_PATH = "StageAngles/StageAngle_{0:00}";
    /// <summary>
    /// Locator indices used by LoadStageAngle and UnLoadStageAngle; any other value only logs an
    /// error.
    /// </summary>
    private const int ANGLE_LEFT = -1;
    private const int ANGLE_CENTER = 0;
    private const int ANGLE_RIGHT = 1;
    private const int ANGLE_COUNT = 5;
    private const int START_SCENE = 1;
    private const int ENDING_SCENE = 5;
    private const int DRAGON_SCENE = 6;
    /// <summary>
    /// Chapters per stage; UpdateStageState moves to the next stage after chapter 3.
    /// </summary>
    private const int CHAPTER_MAX = 3;
    private const int STAGE_MAX = 5;

    #endregion

    // ステージシーンのロケータ及び、各種ステージコンポーネントオブジェクトのリソース
    public Transform StageBGResource;
    public Transform StageGadgetRResource;
    public Transform StageGadgetLResource;
    public Transform StageGadgetChapter2RResource;
    public Transform StageGadgetChapter2LResource;
    public Transform StageMainResource;

    // ステージ各オブジェクトのマテリアル
    public PhysicMaterial MapPhysicMaterial;

    // 物語チャプター2のキャラクターのリソース
    public Transform Chapter2PlayerResource;
    public Transform Chapter2PrincessResource;

    // ステージ再生アニメーションコンポーネント
    public Animation StageRootAnimation;

    // シーンのロケータ
    public Transform StageLocatorRoot;
    public Transform StageLocatorRight;
    public Transform StageLocatorCenter;
    public Transform StageLocatorLeft;

    // 壁のコライダーのロケータ
    public Transform StageWallCollider;

    // ステージを司るタイムテーブルのスクリプト
    public TimeTable StageTimeTable;

    /// <summary>
    /// True from the start of RotateToStage until the end of OnRotateFinish; read through
    /// IsStageMoving.
    /// </summary>
    private bool mStageMoving;

    /// <summary>
    /// Static, so the current progress is shared by all instances and outlives any single
    /// StagesManager.
    /// </summary>
    private static int sStageID;
    private static int sChapterID;
    private static int sLotteryCount;
    /// <summary>
    /// Two-slot arrays stored by reference in SetStageStatus, so ReadChapterState writes straight
    /// into the caller's arrays; slot 1 belongs to the changed actor.
    /// </summary>
    private static int[] sStageIDs;
    private static int[] sChapterIDs;
    private static int[] sLotteryCounts;

    private Transform mTransform;
    /// <summary>
    /// Stage id last passed to RotateToStage; it is 0 until the first rotation.
    /// </summary>
    private int mLoadedStage;
    private int mAngle;
    /// <summary>
    /// Set when a rotation starts and cleared by Update once the rotate clip has stopped.
    /// </summary>
    private bool mRotateFlag;
    private int mCurrentRotate;
    private Animation mStageCrearAnimation;
    /// <summary>
    /// Set in OnExitDragonScene and checked when a right rotation finishes.
    /// </summary>
    private bool mIsReturnFromDragonScene;
    private string STAGE_CLEAR_ANIMATION_START = "UI_StageCrear";

    /// <summary>
    /// Runs before Start. It spawns the background, the two gadget sets (chapter-2 variants when
    /// the actor is changed) and the main stage, all without added colliders.
    /// </summary>
    private void Awake()
    {
        mTransform = transform;
        InstantiateAsChild(StageBGResource, false);
        InstantiateAsChild(ActerChanger.IsActorChange() ? StageGadgetChapter2RResource : StageGadgetRResource, false);
        InstantiateAsChild(ActerChanger.IsActorChange() ? StageGadgetChapter2LResource : StageGadgetLResource, false);
        InstantiateAsChild(StageMainResource, false);
    }

    /// <summary>
    /// Puts the saved stage's angle under the center locator and restores the chapter status from a
    /// name such as "4-2" for stage 4, chapter 2. It then enables the pusher and fades in that
    /// stage's BGM over 1 second.
    /// </summary>
    private void Start()
    {
        LoadStageAngle(ANGLE_CENTER, sStageID);
        string aChapterName = sStageID + "-" + sChapterID;
        StageTimeTable.LoadSceneFinishedStatus(aChapterName);
        int aChapterIndex = StageTimeTable.GetChapterIndexByName(aChapterName);
        // Chapter "4-2" gets no dummy player setup here.
        if (aChapterName != "4-2")
        {
            StartDummyPlayerAnimation(StageTimeTable.ActChapters[aChapterIndex].Scene.gameObject.transform, true);
        }
        PusherController.SetMovable(true);
        ChangeBGM(sStageID, 1f);
    }

    /// <summary>
    /// Clearing the flag before calling OnRotateFinish makes it run once per rotation. Update does
    /// not run while RotateToStage has the component disabled, so polling pauses during the clear
    /// animation.
    /// </summary>
    private void Update()
    {
        if (mRotateFlag && !IsRotateAnimationPlaying())
        {
            mRotateFlag = false;
            OnRotateFinish(mCurrentRotate);
        }
    }

    /// <summary>
    /// Needs an object tagged "Light" that carries both a Light and a LightUpdater; it applies the
    /// updater's off intensity and colour.
    /// </summary>
    private void SetFirstAwakeLightState()
    {
        Light aLight = GameObject.FindWithTag("Light").GetComponent<Light>();
        LightUpdater aLightUpdater = aLight.gameObject.GetComponent<LightUpdater>();
        aLight.intensity = aLightUpdater.IntensityOff;
        aLight.color = aLightUpdater.ColorOff;
    }

    /// <summary>
    /// Stage ids 1–5 map to their own track and 6 to the dragon battle track; any other id leaves
    /// the music unchanged.
    /// </summary>
    private void ChangeBGM(int iLoadedStage, float iWait)
    {
        switch (iLoadedStage)
        {
        case 1:
            SoundManager.CrossFade(BGM.STAGE_001, iWait);
            break;
        case 2:
            SoundManager.CrossFade(BGM.STAGE_002, iWait);
            break;
        case 3:
            SoundManager.CrossFade(BGM.STAGE_003, iWait);
            break;
        case 4:
            SoundManager.CrossFade(BGM.STAGE_004, iWait);
            break;
        case 5:
            SoundManager.CrossFade(BGM.STAGE_005, iWait);
            break;
        case 6:
            SoundManager.CrossFade(BGM.VS_DRAGON, iWait);
            break;
        }
    }

    /// <summary>
    /// A null resource is skipped. With iHasCollider it adds a convex MeshCollider using
    /// MapPhysicMaterial to the first MeshRenderer found in the new instance.
    /// </summary>
    private void InstantiateAsChild(Transform iResource, bool iHasCollider)
    {
        if (iResource == null)
        {
            return;
        }
        Transform aInstance = (Transform)Instantiate(iResource);
        aInstance.parent = mTransform;
        if (iHasCollider)
        {
            MeshRenderer aRenderer = aInstance.GetComponentInChildren<MeshRenderer>();
            aRenderer.gameObject.AddComponent<MeshCollider>();
            MeshCollider aCollider = aRenderer.gameObject.GetComponent<MeshCollider>();
            aCollider.enabled = true;
            aCollider.convex = true;
            aCollider.material = MapPhysicMaterial;
        }
    }

    /// <summary>
    /// Instantiates the angle prefab for iStageAngleID and attaches it to the chosen locator with
    /// zero local offset and rotation. For an unknown index only an error is logged, and the
    /// instance is parented to null, so it stays at the scene root.
    /// </summary>
    private void LoadStageAngle(int iStageLocatorIndex, int iStageAngleID)
    {
        Transform aResource = (Transform)Resources.Load(string.Format(STAGE_ANGLE_PATH, iStageAngleID), typeof(Transform));
        Transform aStageAngle = (Transform)Instantiate(aResource);
        Transform aLocator = null;
        if (iStageLocatorIndex == ANGLE_LEFT)
        {
            aLocator = StageLocatorLeft;
        }
        else if (iStageLocatorIndex == ANGLE_CENTER)
        {
            aLocator = StageLocatorCenter;
        }
        else if (iStageLocatorIndex == ANGLE_RIGHT)
        {
            aLocator = StageLocatorRight;
        }
        else
        {
            Debug.LogError("NotFound StageLocator #" + iStageLocatorIndex);
        }
        aStageAngle.parent = aLocator;
        aStageAngle.localPosition = Vector3.zero;
        aStageAngle.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Expects exactly one child under the locator. With zero children or two or more it logs an
    /// error and destroys nothing.
    /// </summary>
    private void UnLoadStageAngle(int iStageLocatorIndex)
    {
        Transform aLocator = null;
        if (iStageLocatorIndex == ANGLE_LEFT)
        {
            aLocator = StageLocatorLeft;
        }
        else if (iStageLocatorIndex == ANGLE_CENTER)
        {
            aLocator = StageLocatorCenter;
        }
        else if (iStageLocatorIndex == ANGLE_RIGHT)
        {
            aLocator = StageLocatorRight;
        }
        else
        {
            Debug.LogError("NotFound StageLocator #" + iStageLocatorIndex);
            return;
        }
        if (aLocator.GetChildCount() == 0)
        {
            Debug.LogError("NotFound StageAngle");
            return;
        }
        if (aLocator.GetChildCount() >= 2)
        {
            Debug.LogError("StageLocator has many child");
            return;
        }
        Transform aStageAngle = aLocator.GetChild(0);
        // Destroy takes effect at the end of the frame, so the child is still counted until then.
        Destroy(aStageAngle.gameObject);
    }

    /// <summary>
    /// Records the direction for Update before the clip starts, so the finish step knows which
    /// re-parenting to do.
    /// </summary>
    private void RotateStageAngleStart(int iRotateDirection)
    {
        mRotateFlag = true;
        mCurrentRotate = iRotateDirection;
        if (iRotateDirection == ROTATE_RIGHT)
        {
            StageRootAnimation.Play(CLIP_ROTATE_RIGHT);
        }
        else if (iRotateDirection == ROTATE_LEFT)
        {
            StageRootAnimation.Play(CLIP_ROTATE_LEFT);
        }
    }

    /// <summary>
    /// Finds the "yuusya" child of the chapter scene. When the actor is changed and iPreLoad is
    /// true, it swaps in the chapter-2 player and princess models and returns. Otherwise it plays
    /// "idling000" if that clip exists.
    /// </summary>
    private void StartDummyPlayerAnimation(Transform iSceneTransform, bool iPreLoad)
    {
        if (iSceneTransform == null)
        {
            return;
        }
        Transform aPlayerLocator = iSceneTransform.FindChild("yuusya");
        if (aPlayerLocator == null)
        {
            return;
        }
        if (ActerChanger.IsActorChange() && iPreLoad)
        {
            SwitchDummyCharacterChapter2(aPlayerLocator);
            Transform aPrincessLocator = iSceneTransform.FindChild("princess");
            if (aPrincessLocator != null)
            {
                SwitchDummyPrincessCharacterChapter2(aPrincessLocator);
            }
            return;
        }
        Animation aAnimation = aPlayerLocator.gameObject.GetComponentInChildren<Animation>();
        if (aAnimation == null)
        {
            return;
        }
        if (aAnimation.GetClip("idling000") == null)
        {
            return;
        }
        aAnimation.Play("idling000");
    }

    /// <summary>
    /// Replaces the locator's first child with a new chapter-2 player at unit scale; the idle clip
    /// starts one frame later.
    /// </summary>
    private void SwitchDummyCharacterChapter2(Transform iPlayerLocator)
    {
        if (iPlayerLocator.GetChildCount() == 0)
        {
            return;
        }
        Transform aActer = iPlayerLocator.GetChild(0);
        Destroy(aActer.gameObject);
        aActer = (Transform)Instantiate(Chapter2PlayerResource);
        aActer.parent = iPlayerLocator;
        aActer.localPosition = Vector3.zero;
        aActer.localRotation = Quaternion.identity;
        aActer.localScale = Vector3.one;
        StartCoroutine(DelayStartAnimation(aActer));
    }

    private void SwitchDummyPrincessCharacterChapter2(Transform iPrincessLocator)
    {
        if (iPrincessLocator.GetChildCount() == 0)
        {
            return;
        }
        Transform aActer = iPrincessLocator.GetChild(0);
        Destroy(aActer.gameObject);
        aActer = (Transform)Instantiate(Chapter2PrincessResource);
        aActer.parent = iPrincessLocator;
        aActer.localPosition = Vector3.zero;
        aActer.localRotation = Quaternion.identity;
        // The princess keeps the prefab's own scale, unlike the player, which is set to one.
        aActer.localScale = Chapter2PrincessResource.localScale;
        StartCoroutine(DelayStartAnimation(aActer));
    }

    /// <summary>
    /// Yields one frame before looking up the Animation. By then the replaced actor's Destroy has
    /// also been carried out.
    /// </summary>
    private IEnumerator DelayStartAnimation(Transform iChangedActer)
    {
        yield return null;
        Animation aAnimation = iChangedActer.GetComponentInChildren<Animation>();
        aAnimation.Play("idling000");
    }

    /// <summary>
    /// A right rotation loads the new angle under the left locator; a left rotation loads it under
    /// the right locator. For a right rotation, or a left rotation into the dragon stage, the BGM
    /// and rotation start at once. A left rotation into any other stage first plays the clear UI
    /// and starts the rotation after that clip's length.
    /// </summary>
    public void RotateToStage(int iDirection, int iNextStageID)
    {
        mStageMoving = true;
        // mLoadedStage still holds the stage being left at this point, so this runs when leaving
        // the dragon stage.
        if (mLoadedStage == DRAGON_SCENE)
        {
            OnExitDragonScene();
        }
        mLoadedStage = iNextStageID;
        LoadStageAngle(iDirection == ROTATE_RIGHT ? ANGLE_LEFT : ANGLE_RIGHT, iNextStageID);
        if (iDirection == ROTATE_RIGHT)
        {
            bool aDragonAlive = DragonController.IsDragonAlive();
            // Uses the chapter just before the dragon chapter while the dragon lives, and the
            // chapter just after it once the dragon is dead. That scene is turned 72° and shown
            // alone.
            int aChapterIndex = StageTimeTable.GetChapterIndexByName(StageTimeTable.DragonChapter) + (aDragonAlive ? -1 : 1);
            StageTimeTable.ActChapters[aChapterIndex].Scene.transform.localRotation = Quaternion.Euler(0f, 72f, 0f);
            StageTimeTable.SetActiveOnlySelectChapterIndex(aChapterIndex);
            bool aPreLoad = !DragonController.IsDragonAlive();
            StartDummyPlayerAnimation(StageTimeTable.ActChapters[aChapterIndex].Scene.gameObject.transform, aPreLoad);
        }
        else if (mLoadedStage != DRAGON_SCENE)
        {
            // Stage 1 uses chapter 0 and every other stage uses chapter 1, so next stage 3 gives
            // "3-1". In this branch the direction is never right, so the scene is turned -72°.
            string aChapterName = string.Format("{0}-{1}", mLoadedStage, mLoadedStage == 1 ? 0 : 1);
            int aChapterIndex = StageTimeTable.GetChapterIndexByName(aChapterName);
            StageTimeTable.ActChapters[aChapterIndex].Scene.transform.localRotation = Quaternion.Euler(0f, iDirection == ROTATE_RIGHT ? 72f : -72f, 0f);
            StageTimeTable.SetActiveSelectChapterIndex(aChapterIndex, true);
            StartDummyPlayerAnimation(StageTimeTable.ActChapters[aChapterIndex].Scene.gameObject.transform, true);
            Animation aClearAnimation = StartStageClearAnimation();
            // The delay equals the length of the clear UI's opening clip.
            float aWaitSeconds = aClearAnimation[STAGE_CLEAR_ANIMATION_START].length;
            // Disabling the component stops Update, but the coroutine started below still runs.
            enabled = false;
            StartCoroutine(DelayStageRotateStart(aWaitSeconds, iDirection, iNextStageID));
            return;
        }
        ChangeBGM(iNextStageID, 6f);
        RotateStageAngleStart(iDirection);
    }

    /// <summary>
    /// Frees unused assets, spawns the clear UI and plays the story sound effect. It removes the
    /// UI's EffectTerminator, which OnRotateFinish adds back after starting the close clip. Returns
    /// null when the UI has no Animation.
    /// </summary>
    private Animation StartStageClearAnimation()
    {
        Resources.UnloadUnusedAssets();
        Transform aUI = UI_Manager.CreateUI<Transform>("UI_StageCrear");
        SoundManager.Play(SE.STORY);
        EffectTerminator aTerminator = aUI.GetComponent<EffectTerminator>();
        if (aTerminator != null)
        {
            Destroy(aTerminator);
        }
        mStageCrearAnimation = aUI.GetComponent<Animation>();
        if (mStageCrearAnimation == null)
        {
            return null;
        }
        mStageCrearAnimation.Play(STAGE_CLEAR_ANIMATION_START);
        return mStageCrearAnimation;
    }

    /// <summary>
    /// Waits out the clear animation, then crossfades the BGM over 6 seconds, plays the
    /// stage-change sound, re-enables Update polling and starts the rotation.
    /// </summary>
    private IEnumerator DelayStageRotateStart(float iWaitSeconds, int iRotateDirection, int iNextStageID)
    {
        yield return new WaitForSeconds(iWaitSeconds);
        ChangeBGM(iNextStageID, 6f);
        SoundManager.Play(SE.CHANGE_STAGE);
        enabled = true;
        RotateStageAngleStart(iRotateDirection);
    }

    /// <summary>
    /// Resets the arriving chapter's rotation to zero and starts closing the clear UI, or shows the
    /// shoot UI on the dragon stage. It then shifts the angles one locator over and destroys the
    /// one that rotated out.
    /// </summary>
    private void OnRotateFinish(int iDirection)
    {
        if (mLoadedStage != DRAGON_SCENE)
        {
            string aChapterName = string.Format("{0}-{1}", mLoadedStage, mLoadedStage == 1 ? 0 : 1);
            int aChapterIndex = StageTimeTable.GetChapterIndexByName(aChapterName);
            StageTimeTable.ActChapters[aChapterIndex].Scene.transform.localRotation = Quaternion.Euler(Vector3.zero);
            if (mStageCrearAnimation != null)
            {
                mStageCrearAnimation.Play("UI_StageCrear_Close");
                mStageCrearAnimation.gameObject.AddComponent<EffectTerminator>();
            }
        }
        else
        {
            UI_Manager.CreateUI<Transform>("UI_Shoot");
        }

        if (iDirection == ROTATE_RIGHT)
        {
            // After a right rotation the new angle sits under the left locator and the old one
            // under the center locator.
            Transform aCenterAngle = StageLocatorCenter.GetChild(0);
            Transform aLeftAngle = StageLocatorLeft.GetChild(0);
            int aChapterIndex = StageTimeTable.GetCurrentChapterIndex();
            StageTimeTable.SetActiveOnlySelectChapterIndex(aChapterIndex);
            StartDummyPlayerAnimation(StageTimeTable.ActChapters[aChapterIndex].Scene.gameObject.transform, false);
            if (aCenterAngle != null && aLeftAngle != null)
            {
                // Setting parent to null keeps each angle's world pose. Both stay where the
                // rotation left them while the root rotation is reset, and are then attached to
                // their new locators.
                aCenterAngle.parent = aLeftAngle.parent = null;
                StageLocatorRoot.localRotation = Quaternion.identity;
                aCenterAngle.parent = StageLocatorRight;
                aLeftAngle.parent = StageLocatorCenter;
                // The old center angle, now the only child of the right locator, is destroyed.
                UnLoadStageAngle(ANGLE_RIGHT);
            }
            if (mIsReturnFromDragonScene)
            {
                OnReturnFromDragonScene();
            }
        }
        if (iDirection == ROTATE_LEFT)
        {
            int aChapterIndex = StageTimeTable.GetCurrentChapterIndex();
            StageTimeTable.SetActiveOnlySelectChapterIndex(aChapterIndex);
            StartDummyPlayerAnimation(StageTimeTable.ActChapters[aChapterIndex].Scene.gameObject.transform, false);
            Transform aCenterAngle = StageLocatorCenter.GetChild(0);
            Transform aRightAngle = StageLocatorRight.GetChild(0);
            // Entering the dragon or ending stage leaves the pusher disabled; every other left
            // rotation re-enables it below.
            if (mLoadedStage == DRAGON_SCENE)
            {
                OnEnterDragonScene();
            }
            if (mLoadedStage == ENDING_SCENE)
            {
                OnEndingScene();
            }
            if (aCenterAngle != null && aRightAngle != null)
            {
                aCenterAngle.parent = aRightAngle.parent = null;
                StageLocatorRoot.localRotation = Quaternion.identity;
                aCenterAngle.parent = StageLocatorLeft;
                aRightAngle.parent = StageLocatorCenter;
                UnLoadStageAngle(ANGLE_LEFT);
            }
            if (mLoadedStage != DRAGON_SCENE && mLoadedStage != ENDING_SCENE)
            {
                PusherController.SetMovable(true);
            }
        }
        // The light is switched on after every rotation except into the ending stage.
        if (mLoadedStage != ENDING_SCENE)
        {
            LightUpdater.GetInstance().ChangeLightState(true);
        }
        // Arriving at stage 2 before the review flag is set marks it as shown and opens the review
        // dialog 1 second later. Invoke looks the method up by name.
        if (mLoadedStage == 2 && !GameData.IsReview())
        {
            GameData.ReviewShown();
            Invoke("OpenReviewWindow", 1f);
        }
        mStageMoving = false;
    }

    private void OpenReviewWindow()
    {
        UI_Manager.BootCommonDialogYesNo(gameObject, GameStrings.GetString("OpenReviewDialog"));
    }

    private void OnDialogFinish(ELEZ_Dialog iDialog)
    {
        // Only a Yes opens the review page.
        if (iDialog.GetResult() == UI_Manager.DIALOG_YES)
        {
            Native.OpenReviews();
        }
    }

    /// <summary>
    /// Switches coin generation to SHOOT and deactivates every chapter scene that exists. It shows
    /// the dragon UI, starts the timed stage rotation and hides the wall collider, whose hidden
    /// state IsVersusDragon reports.
    /// </summary>
    private void OnEnterDragonScene()
    {
        DragonBreathRepeater.SetVerseusDragon(true);
        CoinGenerator.SwitchCoinGenerateType(CoinGenerateMode.SHOOT);
        ActChapter[] aChapters = GetComponent<TimeTable>().ActChapters;
        for (int i = 0; i < aChapters.Length; i++)
        {
            if (aChapters[i].Scene == null)
            {
                continue;
            }
            aChapters[i].Scene.gameObject.SetActiveRecursively(false);
        }
        DragonChapterManager.SetDragonChapterUI(true);
        mTransform.GetComponentInChildren<TimedStageRotation>().SetTimerActive(true);
        StageWallCollider.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Restores PUT coin generation, hides the dragon UI, shows the wall collider and dims the
    /// light. The versus flag stays true here and is cleared in OnReturnFromDragonScene.
    /// </summary>
    private void OnExitDragonScene()
    {
        DragonBreathRepeater.SetVerseusDragon(true);
        CoinGenerator.SwitchCoinGenerateType(CoinGenerateMode.PUT);
        DragonChapterManager.SetDragonChapterUI(false);
        mIsReturnFromDragonScene = true;
        StageWallCollider.gameObject.SetActiveRecursively(true);
        LightUpdater.GetInstance().ChangeLightState(false);
    }

    /// <summary>
    /// Runs after the right rotation that leaves the dragon stage. A living dragon sends progress
    /// back to 4-2 with the chapter before the dragon chapter shown. A dead one starts the scene
    /// after "4-3" and sets progress to 5-1.
    /// </summary>
    private void OnReturnFromDragonScene()
    {
        DragonBreathRepeater.SetVerseusDragon(false);
        if (DragonController.IsDragonAlive())
        {
            int aChapterIndex = StageTimeTable.GetChapterIndexByName(StageTimeTable.DragonChapter) - 1;
            StageTimeTable.SetActiveOnlySelectChapterIndex(aChapterIndex);
            StartDummyPlayerAnimation(StageTimeTable.ActChapters[aChapterIndex].Scene.gameObject.transform, false);
            sStageID = 4;
            sChapterID = 2;
            LightUpdater.GetInstance().ChangeLightState(true);
        }
        else
        {
            int aChapterIndex = StageTimeTable.GetChapterIndexByName("4-3");
            StageTimeTable.ActChapters[aChapterIndex].Scene.transform.localRotation = Quaternion.Euler(Vector3.zero);
            GetComponent<TimeTable>().StartNextScene();
            sStageID = 5;
            sChapterID = 1;
            StageTimeTable.RemoveDragonBreathRepeater();
        }
        GetComponent<TimeTable>().OnReturnFromDragonScene();
    }

    /// <summary>
    /// Chapter indices 12 and 13 block gimmicks; for example, index 12 satisfies 11 &lt; 12 &lt;
    /// 14, so this returns false.
    /// </summary>
    public bool IsGimmickExecutable()
    {
        string aChapterName = string.Format("{0}-{1}", sStageID, sChapterID);
        int aChapterIndex = StageTimeTable.GetChapterIndexByName(aChapterName);
        return !(11 < aChapterIndex && aChapterIndex < 14);
    }

    /// <summary>
    /// Only chapter index 13 blocks coin generation.
    /// </summary>
    public bool IsCoinGeneratable()
    {
        string aChapterName = string.Format("{0}-{1}", sStageID, sChapterID);
        int aChapterIndex = StageTimeTable.GetChapterIndexByName(aChapterName);
        return !(12 < aChapterIndex && aChapterIndex < 14);
    }

    /// <summary>
    /// Reports true while the wall collider is hidden, which OnEnterDragonScene does.
    /// </summary>
    public bool IsVersusDragon()
    {
        return !StageWallCollider.gameObject.active;
    }

    private void OnEndingScene()
    {
        StartNextScene();
    }

    public bool IsStageMoving()
    {
        return mStageMoving;
    }

    /// <summary>
    /// True while either rotate clip is playing on the root animation.
    /// </summary>
    private bool IsRotateAnimationPlaying()
    {
        bool aPlaying = false;
        aPlaying = aPlaying || StageRootAnimation.IsPlaying(CLIP_ROTATE_RIGHT);
        aPlaying = aPlaying || StageRootAnimation.IsPlaying(CLIP_ROTATE_LEFT);
        return aPlaying;
    }

    public void StartNextScene()
    {
        StageTimeTable.StartNextScene();
    }

    public void PusherPowerUpEnable(bool iEnable)
    {
        PusherController aPusher = GetComponentInChildren<PusherController>();
        aPusher.SetPowerupState(iEnable);
    }

    public void GetAreaPowerUpEnable(bool iEnable)
    {
        GetAreaController aGetArea = GetComponentInChildren<GetAreaController>();
        aGetArea.SetPowerupState(iEnable);
    }

    public void PusherLastPush()
    {
        PusherController aPusher = GetComponentInChildren<PusherController>();
        aPusher.SetEndingPush();
    }

    /// <summary>
    /// Must be called before WriteChapterState or ReadChapterState, which index these arrays.
    /// </summary>
    public static void SetStageStatus(int[] ioStageIDs, int[] ioChapterIDs, int[] ioLotteryCounts)
    {
        sStageIDs = ioStageIDs;
        sChapterIDs = ioChapterIDs;
        sLotteryCounts = ioLotteryCounts;
    }

    /// <summary>
    /// Copies slot 1 (chapter 2 actor) or slot 0 into the static progress. A stored stage of 0 is
    /// logged and replaced with 1-0.
    /// </summary>
    public static void WriteChapterState(bool iIsChapter2)
    {
        sStageID = sStageIDs[iIsChapter2 ? 1 : 0];
        sChapterID = sChapterIDs[iIsChapter2 ? 1 : 0];
        sLotteryCount = sLotteryCounts[iIsChapter2 ? 1 : 0];
        if (sStageID == 0)
        {
            Debug.LogError("SaveData StageID Invalid Value");
            sStageID = START_SCENE;
            sChapterID = 0;
        }
    }

    /// <summary>
    /// Saves the static progress into the current actor's slot. Stage 5 or chapter 4-3 is stored as
    /// 4-2, so 5-1 is saved as 4-2.
    /// </summary>
    public static void ReadChapterState()
    {
        bool aIsChapter2 = ActerChanger.IsActorChange();
        int aStageID = sStageID;
        int aChapterID = sChapterID;
        if (aStageID == 5 || (aStageID == 4 && aChapterID == 3))
        {
            aStageID = 4;
            aChapterID = 2;
        }
        sStageIDs[aIsChapter2 ? 1 : 0] = aStageID;
        sChapterIDs[aIsChapter2 ? 1 : 0] = aChapterID;
        sLotteryCounts[aIsChapter2 ? 1 : 0] = sLotteryCount;
    }

    /// <summary>
    /// Advances progress and resets the lottery count. 5-2 clears game data, revives the dragon and
    /// returns to 1-0. Chapter 3 moves to the next stage's chapter 1, for example 2-3 to 3-1.
    /// Anything else adds one chapter, for example 1-0 to 1-1.
    /// </summary>
    public static void UpdateStageState()
    {
        if (sStageID == 5 && sChapterID == 2)
        {
            GameData.Clear();
            sStageID = START_SCENE;
            sChapterID = 0;
            DragonController.Reborn();
        }
        else if (sChapterID == CHAPTER_MAX)
        {
            sStageID++;
            sChapterID = 1;
        }
        else
        {
            sChapterID++;
        }
        sLotteryCount = 0;
        UpdateProgressLights();
    }

    /// <summary>
    /// Converts progress to (stage−1)·3 + chapter − 1, capped at 9. For example, 2-2 gives 4, 4-3
    /// gives 11, which is capped to 9, and 1-0 gives −1.
    /// </summary>
    public static void UpdateProgressLights()
    {
        ProgressLights.UpdateProgressLights(Mathf.Min((sStageID - 1) * CHAPTER_MAX + sChapterID - 1, 9));
    }

    /// <summary>
    /// A timeScale of 0 halts time-scaled updates and WaitForSeconds while the game is inactive.
    /// </summary>
    public static void SetGameActive(bool iActive)
    {
        Time.timeScale = iActive ? 1f : 0f;
        SceneManager.Broadcast("OnGameActiveChange", iActive);
    }

    public static int GetStageID()
    {
        return sStageID;
    }

    public static int GetChapterID()
    {
        return sChapterID;
    }

    public static int GetLotteryCount()
    {
        return sLotteryCount;
    }

    public static void AddLotteryCount()
    {
        sLotteryCount++;
    }

    public static void ClearLotteryCount()
    {
        sLotteryCount = 0;
    }
}

/// <summary>
/// One chapter entry in the TimeTable. StagesManager reads its Scene to rotate, show or hide that
/// chapter.
/// </summary>
[Serializable]
public class ActChapter
{
    public string ChapterName;
    public ActScene SceneResource;
    /// <summary>
    /// May be null; OnEnterDragonScene skips such entries.
    /// </summary>
    public ActScene Scene;
}
