/*
 * When the scene starts, logs the names of this object's direct children as one message, one per
 * line.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクトの名前リストを生成してLogを出力する。
/// 明確な場合を除き弄らなくて良いクラス
/// </summary>
public class NameListGenerator : MonoBehaviour
{
	void Start ()
    {
        string nameList = string.Empty;

	    for ( int i = 0, max = transform.GetChildCount(); i < max; ++i )
        {
            nameList += transform.GetChild( i ).name + "\n";
        }

        Debug.Log( nameList );
	}
}
