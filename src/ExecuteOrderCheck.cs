/*
 * Logs three markers in Start and starts two coroutines that each log after a two-second wait, to
 * show the order of immediate and delayed output.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 実行順を確認するサンプル。
/// 明確な場合を除き弄らなくて良いクラス
/// </summary>
public class ExecuteOrderCheck : MonoBehaviour
{
	void Start ()
    {
        Debug.Log ("aaaa");
	    this.StartCoroutine( this.WaitInvokeCall() );

        Debug.Log("bbbb");
        this.StartCoroutine( this.WaitInvokeCall() );

        Debug.Log("cccc");
        // The component is removed at the end of this frame, after the three logs.
        Destroy( this );
    }

    IEnumerator WaitInvokeCall()
    {
        yield return new WaitForSeconds( 2.0f );

        this.InvokeCall();

        yield break;
    }

    void InvokeCall()
    {
        Debug.Log( "Invoke" );
    }
}
