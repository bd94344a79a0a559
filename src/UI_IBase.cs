using UnityEngine;

/// <summary>
/// UIの追加、削除、更新、をIBaseに一元的に管理させる
/// 新規可動部が出来た場合はIBase_Listに項目を追加、更新後にコンポネントからインターフェース対象を呼び出して追加する。
/// </summary>
public interface UI_IBase
{
    /// 解像度の変更への対応
    void OnResolutionAdjustment(float iScaleX);
	
}
