/*
 * Static front end for the UI tree. Initialize records the root transform and registers child
 * menus by name, and Start takes the UI camera and fits the scale to the screen. Menus and dialogs
 * are fetched through GetMenu, which loads missing ones from Resources at "UIs/<name>" and caches
 * them in sMenuMap. CreateUI parents new instances under the root and applies resolution scaling.
 * The static members depend on Initialize having run, because sMenuMap and sTransform are set
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Manager : EL_Singleton<UI_Manager>
{
    //----

    private const string UI_RESOURCE_PATH_FORMAT = "UIs/{0}";

    public string LoadingUIName = "UI_Loading";

    public string CommonDialogName = "Dialog_Common";

    public string PurchaseDialogName = "Dialog_Purchase";

    public string QuitDialogName = "Dialog_Quit";
    public string QuitDialogMessageID = "System_QuitMessage";

    //----

    public const int DIALOG_CANCEL = 0;
    /// <summary>
    /// Button codes passed to ELEZ_Dialog.Setup as the buttons a dialog offers.
    /// </summary>
    public const int DIALOG_OK = 1;
    public const int DIALOG_YES = 2;
    public const int DIALOG_NO = 3;

    //----

    public static readonly Vector2 BASED_RESOLUTION = new Vector2(480.0f, 800.0f);

    private static Transform sTransform = null;

    private static Camera sUICamera = null;

    private static Dictionary<string, ELEZ_Menu> sMenuMap = null;

    private static GameObject sLoadingUI = null;

    private static bool sIsQuitDialogEnable = false;
    public static void SetQuitDialogEnable(bool iIs)
    {
        sIsQuitDialogEnable = iIs;
    }
    public static bool IsQuitDialogEnable()
    {
        return sIsQuitDialogEnable;
    }
    /// <summary>
    /// Picks the frontmost booted, enabled menu: a menu with a greater z than the current pick is
    /// skipped, so the smallest z wins. Returns false when no menu qualifies.
    /// </summary>
    public static bool BootQuitDialog()
    {
        ELEZ_Menu aBootMenu = null;
        foreach(ELEZ_Menu aMenu in sMenuMap.Values)
        {
            if(aMenu == null)
            {
                continue;
            }

            if(aMenu.IsBoot() == false)
            {
                continue;
            }

            if(aMenu.IsEnable() == false)
            {
                continue;
            }

            if(aBootMenu != null)
            {
                //奥にいるメニューは閉じる選択肢を与えない
                if(aMenu.transform.position.z > aBootMenu.transform.position.z)
                {
                    continue;
                }
            }

            aBootMenu = aMenu;
        }

        if(aBootMenu == null)
        {
            return false;
        }

        return BootQuitDialog(aBootMenu.gameObject);
    }
    public static bool BootQuitDialog(GameObject iResumeObject)
    {
        // The quit dialog stays off until SetQuitDialogEnable(true) is called; Initialize resets
        // the flag to false.
        if(sIsQuitDialogEnable == false)
        {
            return false;
        }

        string aMessage = GameStrings.GetString(GetInstance().QuitDialogMessageID);

        ELEZ_Dialog aDialog = GetMenu<ELEZ_Dialog>(GetInstance().QuitDialogName, true);
        if(aDialog == null)
        {
            return false;
        }
        // The resume menu waits under the quit dialog; the answer stays with Dialog_Quit.
        if(aDialog.Setup(aMessage, new int[]{DIALOG_YES, DIALOG_NO}) == false)
        {
            return false;
        }
        aDialog.Boot(iResumeObject);

        return true;
    }

    public static bool BootCommonDialogOK(GameObject iResumeObject, string iMessage)
    {
        return BootCommonDialog(iResumeObject, iMessage, DIALOG_OK);
    }

    public static bool BootCommonDialogYesNo(GameObject iResumeObject, string iMessage)
    {
        return BootCommonDialog(iResumeObject, iMessage, DIALOG_YES, DIALOG_NO);
    }

    /// <summary>
    /// A missing prefab or a failed Setup returns false, and nothing is booted.
    /// </summary>
    public static bool BootCommonDialog(GameObject iResumeObject, string iMessage, params int[] iButtons)
    {
        ELEZ_Dialog aDialog = GetMenu<ELEZ_Dialog>(GetInstance().CommonDialogName, true);
        if(aDialog == null)
        {
            return false;
        }
        if(aDialog.Setup(iMessage, iButtons) == false)
        {
            return false;
        }
        aDialog.Boot(iResumeObject);

        return true;
    }

    public static bool IsBootPurchaseDialog()
    {
        ELEZ_Dialog aDialog = GetMenu<ELEZ_Dialog>(GetInstance().PurchaseDialogName, false);

        return (aDialog != null && aDialog.IsBoot());
    }

    public static bool BootPurchaseDialog(GameObject iResumeObject, string iMessage)
    {
        ELEZ_Dialog aDialog = GetMenu<ELEZ_Dialog>(GetInstance().PurchaseDialogName, true);

        if(aDialog == null)
        {
            return false;
        }

        // If a purchase dialog is already open, this returns false, so a second request does not
        // overwrite its message.
        if(aDialog.IsBoot())
        {
            return false;
        }

        if(aDialog.Setup(iMessage, DIALOG_OK) == false)
        {
            return false;
        }

        aDialog.Boot(iResumeObject);

        return true;
    }
    

    public static bool BootMenu(GameObject iResumeObject, string iName)
    {
        ELEZ_Menu aMenu = GetMenu<ELEZ_Menu>(iName, true);
        if(aMenu == null)
        {
            return false;
        }
        // An already booted menu is not booted again, and the method returns false.
        if(aMenu.IsBoot())
        {
            return false;
        }
        aMenu.Boot(iResumeObject);

        return true;
    }

    public static bool BootChildMenu(ELEZ_Menu iMenu, string iName)
    {
        ELEZ_Menu aMenu = GetMenu<ELEZ_Menu>(iName, true);
        if(aMenu == null)
        {
            return false;
        }
        if(aMenu.IsBoot())
        {
            return false;
        }
        iMenu.BootChild(aMenu);

        return true;
    }

    public static void DestroyMenus()
    {
        // Keys are collected first and removed afterwards, because removing from a Dictionary
        // while enumerating it throws. Only unbooted menus are destroyed; null entries stay in the
        // map.
        string[] aKeys = new string[sMenuMap.Count];
        int aKeyCount = 0;
        foreach(var aPair in sMenuMap)
        {
            if(aPair.Value != null && aPair.Value.IsBoot() == false)
            {
                if(aPair.Value != null)
                {
                    Destroy(aPair.Value.gameObject);
                }

                aKeys[aKeyCount] = aPair.Key;
                ++aKeyCount;
            }
        }
        for(int aIndex = 0; aIndex < aKeyCount; ++aIndex)
        {
            sMenuMap.Remove(aKeys[aIndex]);
        }
    }

    public static bool IsBetweenUI(Vector2 iPosition)
    {
        // Casts a ray from the UI camera through the screen point and reports any hit on the UI
        // layer; sUICamera must already be set by Start.
        Ray aRay = sUICamera.ScreenPointToRay(iPosition);

        LayerMask aLayerMask = Game.GetLayerMask(Game.Layer.UI);

        return Physics.Raycast(aRay, float.PositiveInfinity, aLayerMask);
    }

    /// <summary>
    /// Example: on a 960x1600 screen, the center maps to (0, 0) and the top-right corner (960,
    /// 1600) maps to (480/960*480, 800/1600*800) = (240, 400).
    /// </summary>
    public static Vector2 ConvertToGame(Vector2 iRealPoint)
    {
        Vector2 aGamePoint = iRealPoint;
        aGamePoint.x -= (Screen.width * 0.5f);
        aGamePoint.y -= (Screen.height * 0.5f);
        aGamePoint.x /= Screen.width;
        aGamePoint.y /= Screen.height;
        aGamePoint.x *= BASED_RESOLUTION.x;
        aGamePoint.y *= BASED_RESOLUTION.y;
        return aGamePoint;
    }

    public static T_TYPE GetMenu<T_TYPE>(string iName, bool iIsCreate) where T_TYPE : ELEZ_Menu
    {
        // An unknown name gets a null entry, so the map can hold nulls. Without iIsCreate the call
        // then returns null, and it also returns null when the stored menu is not a T_TYPE.
        if(sMenuMap.ContainsKey(iName) == false)
        {
            sMenuMap.Add(iName, null);
        }

        ELEZ_Menu aMenu = sMenuMap[iName];
        if((aMenu == null) && iIsCreate)
        {
            aMenu = CreateUI<T_TYPE>(iName);
            sMenuMap[iName] = aMenu;
        }

        return (aMenu as T_TYPE);
    }

    public static void StartLoadingUI()
    {
        // Only one loading UI exists at a time; repeated calls do nothing until FinishLoadingUI
        // clears it.
        if(sLoadingUI != null)
        {
            return;
        }
        sLoadingUI = CreateUI<Transform>(GetInstance().LoadingUIName).gameObject;
    }

    public static void FinishLoadingUI()
    {
        if(sLoadingUI == null)
        {
            return;
        }
        Destroy(sLoadingUI.gameObject);
        sLoadingUI = null;
    }

    //----

    public static void ResolutionAdjustment()
    {
        Vector3 aLocalScale = Vector3.one;
        // Example: a 720x1280 screen has aspect 0.5625 against the base 0.6, giving an x scale of
        // 0.9375; y and z stay 1.
        aLocalScale.x = (Screen.width / (float)Screen.height) / (BASED_RESOLUTION.x / BASED_RESOLUTION.y);

        sTransform.localScale = aLocalScale;

        sTransform.gameObject.BroadcastMessage("OnResolutionAdjustment", aLocalScale.x, SendMessageOptions.DontRequireReceiver);
    }

    //----

    public static T_TYPE CreateUI<T_TYPE>(string iName) where T_TYPE : Component
    {
        return CreateUI<T_TYPE>(sTransform, iName);
    }

    public static T_TYPE CreateUI<T_TYPE>(Transform iParent, string iName) where T_TYPE : Component
    {
        // Loads "UIs/<name>"; if it is missing, an error is logged and null is returned, which
        // GetMenu then stores.
        Transform aResource = GetResource<Transform>(iName);
        if(aResource == null)
        {
            Debug.LogError(string.Format("CreateUI is not found. [{0}]", iName));
            return null;
        }

        Transform aInstance = Instantiate(aResource) as Transform;
        // Copying the resource name drops the "(Clone)" suffix Instantiate adds, so the "UI"
        // prefix check and name-based lookups see the prefab name.
        aInstance.name = aResource.name;
        aInstance.parent = iParent;
        // Local values are copied after parenting, so the prefab's offsets apply relative to the
        // new parent.
        aInstance.localPosition = aResource.localPosition;
        aInstance.localRotation = aResource.localRotation;
        aInstance.localScale = aResource.localScale;

        // The current root x scale is passed to every UI_IBase in the new instance;
        // ResolutionAdjustment then recomputes the scale and broadcasts it over the whole tree.
        float aScaleX = sTransform.localScale.x;
        Component[] aComponents = aInstance.GetComponentsInChildren<Component>();
        foreach(Component aComponent in aComponents)
        {
            UI_IBase aUI_IBase = aComponent as UI_IBase;
            if(aUI_IBase != null)
            {
                aUI_IBase.OnResolutionAdjustment(aScaleX);
            }
        }

        if(aInstance.name.StartsWith("UI"))
        {
            aInstance.gameObject.AddComponent<EffectTerminator>();
        }

        ResolutionAdjustment();

        // Returns null when the instance has no component of T_TYPE.
        return aInstance.GetComponent<T_TYPE>();
    }

    //----

    public static void CleanEffectUI()
    {
        // Destroy takes effect at the end of the frame, so the children being iterated are not
        // removed mid-loop.
        foreach(Transform aTransform in sTransform)
        {
            if(aTransform.name.StartsWith("UI_"))
            {
                Destroy(aTransform.gameObject);
            }
        }
    }

    //----

    protected override void Initialize()
    {
        // sUICamera stays null here and is assigned only in Start.
        sTransform = transform;
        sUICamera = null;
        sMenuMap = new Dictionary<string, ELEZ_Menu>();
        sLoadingUI = null;
        sIsQuitDialogEnable = false;

        ELEZ_Menu[] aMenus = transform.GetComponentsInChildren<ELEZ_Menu>();
        foreach(var aMenu in aMenus)
        {
            // Menus already under the root are registered by GameObject name, so GetMenu finds
            // them without loading a resource.
            sMenuMap[aMenu.name] = aMenu;
        }
    }

    private void Start()
    {
        // Takes the first camera in UIManager's uiCameras list and gives it orthographic
        // transparency sorting.
        sUICamera = UIManager.instance.uiCameras[0].camera;
        sUICamera.transparencySortMode = TransparencySortMode.Orthographic;

        ResolutionAdjustment();
    }

    private static T_TYPE GetResource<T_TYPE>(string iName) where T_TYPE : Component
    {
        return (T_TYPE)Resources.Load(GetResourcePath(iName), typeof(T_TYPE));
    }

    private static string GetResourcePath(string iName)
    {
        return string.Format(UI_RESOURCE_PATH_FORMAT, iName);
    }
}
