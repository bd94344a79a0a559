/*
 * Runs the first-play tutorial as a single coroutine. Boot finds the coin generator and starts
 * MainProcess. Unless the static finish flag is already set, MainProcess shows fourteen numbered
 * messages in order and switches coin generation on and off between them. It waits on the main
 * menu's tap effect and on GetAreaController's coin flag, then runs a countdown, marks the
 * tutorial finished and starts the first scene. Every message goes through one shared
 * Dialog_Tutorial, and each step waits until that dialog closes.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Keys are zero-padded to three digits, so index 7 becomes "TutorialMessage_007" before the
    /// GameStrings lookup.
    /// </summary>
    private const string MESSAGE_FORMAT = "TutorialMessage_{0:000}";

    private CoinGenerator mCoinGenerator = null;

    private int mMessageIndex = 0;

    public static void SetFinish(bool iIsFinish){ mIsFinish= iIsFinish; }
    public static bool IsFinish(){ return mIsFinish; }
    /// <summary>
    /// Static, so the finished state is shared by every Tutorial instance; when it is true,
    /// MainProcess skips every step.
    /// </summary>
    private static bool mIsFinish = false;

	/// <summary>
	/// Needs an object tagged CoinGenerator in the scene, because the generator held here is used
	/// later for the mask and goddess coin steps.
	/// </summary>
	public void Boot()
    {
        GameObject aCoinGeneratorObj = GameObject.FindWithTag("CoinGenerator");
        mCoinGenerator = aCoinGeneratorObj.GetComponent<CoinGenerator>();

        StartCoroutine(MainProcess());
    }

    private IEnumerator MainProcess()
    {
        Menu_Main aMainMenu = UI_Manager.GetMenu<Menu_Main>("Menu_Main", false);

        if(IsFinish() == false)
        {
            // NextMessage yields until its dialog closes, so messages 0, 1 and 2 appear one after
            // another.
            yield return NextMessage();
            yield return NextMessage();
            yield return NextMessage();

            aMainMenu.SetTapHereEffect(true);
            // Polls every half second until the main menu reports its tap-here effect is off.
            while(aMainMenu.IsTapHereEffect())
            {
                yield return new WaitForSeconds(0.5f);
            }

            //----
            CoinGenerator.SetCanCoinGenerate(true);
            // Coin generation is allowed for five seconds only, then blocked again before message
            // 3.
            yield return new WaitForSeconds(5.0f);
            CoinGenerator.SetCanCoinGenerate(false);
            yield return NextMessage();
            
            // This arrow sits on the bottom-center anchor while message 4 is shown, and is
            // destroyed 0.1 seconds after that message closes.
            GameObject aMainTutorialArrow = CreateArrow(new Vector3(0, 200, -300), new Vector3(0, 0, -90), aMainMenu.Anchor_BottomCenter);
            yield return NextMessage();
            MonoBehaviour.Destroy(aMainTutorialArrow, 0.1f);

			// The second arrow sits on the top-left anchor and stays up through messages 5 and 6.
			aMainTutorialArrow = CreateArrow(new Vector3(120, -130, -300), new Vector3(0, 0, 120), aMainMenu.Anchor_TopLeft);
            yield return NextMessage();
			yield return NextMessage();
			MonoBehaviour.Destroy(aMainTutorialArrow, 0.1f);

            yield return NextMessage();
            // The mask coin appears 2.5 seconds before message 8; generation is switched back on
            // only after that message closes.
            mCoinGenerator.TutorialMaskCoinGenerate();
            yield return new WaitForSeconds(2.5f);
            yield return NextMessage();

            yield return new WaitForSeconds(0.5f);

            CoinGenerator.SetCanCoinGenerate(true);

            // Checks every frame, and generation stays on until GetAreaController reports that the
            // tutorial coin was collected.
            while(GetAreaController.IsTutorialGetCoin() == false)
            {
                yield return null;
            }

            CoinGenerator.SetCanCoinGenerate(false);

            yield return new WaitForSeconds(3.0f);
            yield return NextMessage();
            yield return NextMessage();

            // The flag is cleared before the goddess coin step; otherwise the second wait loop
            // would end at once on the value left over from the first.
            GetAreaController.SetTutorialGetCoin(false);
            mCoinGenerator.TutorialGoddessCoinGenerate();
            yield return new WaitForSeconds(2.5f);
            yield return NextMessage();
            yield return new WaitForSeconds(0.5f);

            CoinGenerator.SetCanCoinGenerate(true);

            while(GetAreaController.IsTutorialGetCoin() == false)
            {
                yield return null;
            }
            
            CoinGenerator.SetCanCoinGenerate(false);

            yield return new WaitForSeconds(3.0f);
            yield return NextMessage();

            yield return NextMessage();
            LightUpdater.GetInstance().ChangeLightState(true, true);
            LightUpdater.GetInstance().ChangeLightState(false);
            Transform aUI_String = UI_Manager.CreateUI<Transform>("UI_String");
            EffectTerminator aEffect = aUI_String.GetComponent<EffectTerminator>();
            // CreateUI adds an EffectTerminator to instances whose names start with "UI". It is
            // removed here, so the countdown's lifetime rests on the Destroy call below.
            MonoBehaviour.Destroy(aEffect);
            aUI_String.localPosition = new Vector3(20, 100, 0);
            NumberAnimation aNumber = aUI_String.GetComponent<NumberAnimation>();
            // Counts from 10 down to 0 inclusive, eleven values one second apart.
            for(int aIndex = 10; 0 <= aIndex; --aIndex)
            {
                aNumber.SetValue(aIndex, false);
                yield return new WaitForSeconds(1.0f);
            }
            UI_Manager.CreateUI<Transform>("UI_Chapter1");
            MonoBehaviour.Destroy(aUI_String.gameObject, 0.1f);

            SoundManager.Play(SE.TUTORIAL_END);

            RemoverController.SetTutorialEnd();

            // Set before StartFirstScene, so the flag is already true when that method calls
            // GameData.Save.
            SetFinish(true);

            StartFirstScene();
        }

        yield return null;
    }

    /// <summary>
    /// Starts scene "1-0" on the TimeTable of the object tagged StageManager, updates stage state
    /// and saves. Last, it re-enables the coin generation that the tutorial steps left off.
    /// </summary>
    private void StartFirstScene()
    {
        GameObject aTimeTableObj = GameObject.FindGameObjectWithTag("StageManager");
        TimeTable aTimeTable = aTimeTableObj.GetComponent<TimeTable>();
        aTimeTable.StartScene("1-0");

        StagesManager.UpdateStageState();
        GameData.Save(false);

        CoinGenerator.SetCanCoinGenerate(true);
    }

    private GameObject CreateArrow(Vector3 iPosition, Vector3 iRotation, Transform iParent)
    {
        Transform aTutorialResource = UI_Manager.CreateUI<Transform>(iParent, "TutorialArrow");
        aTutorialResource.transform.localPosition = iPosition;
        aTutorialResource.transform.localRotation = Quaternion.Euler(iRotation);

        return aTutorialResource.gameObject;
    }

    //----

    private YieldInstruction NextMessage()
    {
        // Returns the current index and then advances it, so successive calls show messages 0, 1,
        // 2 and so on; Awake resets the counter to zero.
        int aMessageIndex = mMessageIndex;
        ++mMessageIndex;
        return ShowMessage(aMessageIndex);
    }

    private YieldInstruction ShowMessage(int iIndex)
    {
        return ShowMessage(GameStrings.GetString(string.Format(MESSAGE_FORMAT, iIndex)));
    }

    /// <summary>
    /// Returns the Coroutine from StartCoroutine, so a caller that yields it waits until
    /// ShowMessageProcess has finished.
    /// </summary>
    private YieldInstruction ShowMessage(string iMessage)
    {
        return StartCoroutine(ShowMessageProcess(iMessage));
    }

    private IEnumerator ShowMessageProcess(string iMessage)
    {
        Dialog_Tutorial aDialog = GetDialog();

        // If the dialog is still open, this waits a single frame before setting up the new
        // message.
        if(aDialog.IsBoot())
        {
            yield return null;
        }

        aDialog.Setup(iMessage);
        // Boot is retried every frame until the dialog reports it is booted; the next loop then
        // waits until it closes.
        while(aDialog.IsBoot() == false)
        {
            aDialog.Boot(gameObject);
            yield return null;
        }
        while(aDialog.IsBoot())
        {
            yield return null;
        }
    }

    private Dialog_Tutorial GetDialog()
    {
        // Passing true creates the dialog through UI_Manager on first use; later messages reuse
        // the cached instance.
        return UI_Manager.GetMenu<Dialog_Tutorial>("Dialog_Tutorial", true);
    }

    //----

    private void Awake()
    {
        mMessageIndex = 0;
    }
}
