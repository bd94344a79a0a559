using UnityEngine;
using System.Collections;

/// <summary>
/// Base of every menu and dialog under the UI root. A menu is shown while booted (its object
/// active) and hidden otherwise (its object inactive).
/// Boot(resume) runs BringIn at once, then OnBootFinish one frame later. When the resume object is
/// a booted menu, that menu becomes the parent: it gets OnBringIn when the child appears,
/// OnBringInFinish when the child's boot finishes and OnDismiss after the child has closed, and it
/// is not enabled (takes no button presses) while a child is up.
/// </summary>
public class ELEZ_Menu : MonoBehaviour
{
    private bool mIsBoot = false;

    /// <summary>
    /// Counts the boots, so a boot that was closed before it finished does not finish later.
    /// </summary>
    private int mBootCount = 0;

    private ELEZ_Menu mParent = null;

    private int mChildCount = 0;

    public bool IsBoot()
    {
        return mIsBoot;
    }

    /// <summary>
    /// True while booted and not covered by a child menu.
    /// </summary>
    public bool IsEnable()
    {
        return (mIsBoot && mChildCount == 0);
    }

    /// <summary>
    /// Refused (does nothing) while already booted.
    /// </summary>
    public virtual void Boot(GameObject iResumeObject)
    {
        if(mIsBoot)
        {
            return;
        }

        mParent = null;
        if(iResumeObject != null)
        {
            ELEZ_Menu aParent = iResumeObject.GetComponent<ELEZ_Menu>();
            if(aParent != null && aParent.IsBoot())
            {
                mParent = aParent;
                ++mParent.mChildCount;
            }
        }

        mIsBoot = true;
        ++mBootCount;

        BringIn(iResumeObject);

        if(mParent != null)
        {
            mParent.OnBringIn(this);
        }

        StartCoroutine(BootProcess(mBootCount));
    }

    public void BootChild(ELEZ_Menu iMenu)
    {
        iMenu.Boot(gameObject);
    }

    /// <summary>
    /// Closes the menu at once; does nothing when it is not booted.
    /// </summary>
    public virtual void Terminate()
    {
        if(mIsBoot == false)
        {
            return;
        }

        mIsBoot = false;
        gameObject.SetActiveRecursively(false);

        ELEZ_Menu aParent = mParent;
        mParent = null;
        if(aParent != null)
        {
            --aParent.mChildCount;
            aParent.OnDismiss(this);
        }
    }

    public virtual void OnButtonPressed(ELEZ_ButtonAction iButton)
    {
    }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Appear step: shows the whole menu again, so overrides set their parts' states after base.
    /// </summary>
    protected virtual void BringIn(GameObject iResumeObject)
    {
        gameObject.SetActiveRecursively(true);
    }

    protected virtual void OnBootFinish()
    {
    }

    protected virtual void OnBringIn(ELEZ_Menu iMenu)
    {
    }

    protected virtual void OnBringInFinish(ELEZ_Menu iMenu)
    {
    }

    protected virtual void OnDismiss(ELEZ_Menu iMenu)
    {
    }

    /// <summary>
    /// Menus placed in a prefab start shown; one that nobody has booted by its first frame hides.
    /// </summary>
    private void Start()
    {
        if(mIsBoot == false)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    private IEnumerator BootProcess(int iBootCount)
    {
        yield return null;

        if(mIsBoot == false || iBootCount != mBootCount)
        {
            yield break;
        }

        OnBootFinish();

        if(mParent != null)
        {
            mParent.OnBringInFinish(this);
        }
    }
}
