// Stands in for EL_PurchaseManager, the store's billing plugin (in-app purchases). There is no
// store here and nothing is ever paid: a request is taken and ends, when the next frame runs, in
// PurchaseFailedEvent. Only ReportSucceeded raises PurchaseSucceededEvent; it is for tests and the
// host alone, and no game or start code calls it.
using UnityEngine;

public static class EL_PurchaseManager
{
    public static EL_Event<string> PurchaseSucceededEvent;
    public static EL_Event<string> PurchaseCancelledEvent;
    public static EL_Event<string> PurchaseRefundedEvent;
    public static EL_Event<string> PurchaseFailedEvent;
    public static EL_Event RestoreTransactionSucceededEvent;
    public static EL_Event RestoreTransactionFailedEvent;

    private static bool sIsEnable = false;

    /// <summary>
    /// The product of the request in progress, null when none.
    /// </summary>
    private static string sRequestProductID = null;

    private static Answerer sAnswerer = null;

    /// <summary>
    /// Turns the service on or off; a request in progress is dropped without an event.
    /// </summary>
    public static void SetEnable(bool aIsEnable)
    {
        sIsEnable = aIsEnable;
        sRequestProductID = null;
    }

    /// <summary>
    /// No receipt is ever checked here, so the key is not kept.
    /// </summary>
    public static void SetPublicKey(string aKey)
    {
    }

    public static bool IsPurchase()
    {
        return sIsEnable;
    }

    public static bool IsPurchasingProcess()
    {
        return sRequestProductID != null;
    }

    /// <summary>
    /// Takes one request at a time while enabled; false otherwise.
    /// </summary>
    public static bool RequestPurchase(string aProductID)
    {
        if (!sIsEnable || IsPurchasingProcess() || string.IsNullOrEmpty(aProductID))
        {
            return false;
        }

        sRequestProductID = aProductID;
        if (sAnswerer == null)
        {
            sAnswerer = new GameObject("EL_PurchaseManager").AddComponent<Answerer>();
        }
        return true;
    }

    /// <summary>
    /// FOR TESTS AND THE HOST ONLY: reports a paid purchase of aProductID, as the store would, and
    /// ends any request in progress. No game or start code may call it.
    /// </summary>
    public static void ReportSucceeded(string aProductID)
    {
        sRequestProductID = null;
        if (PurchaseSucceededEvent != null)
        {
            PurchaseSucceededEvent(aProductID);
        }
    }

    /// <summary>
    /// Ends the request in progress as failed, once a frame.
    /// </summary>
    private class Answerer : MonoBehaviour
    {
        private void Update()
        {
            if (sRequestProductID == null)
            {
                return;
            }

            string aProductID = sRequestProductID;
            sRequestProductID = null;
            if (PurchaseFailedEvent != null)
            {
                PurchaseFailedEvent(aProductID);
            }
        }
    }
}
