/*
 * Menu that lists every trophy when it is brought in. UpdateStatus clears the scroll list, then
 * adds one instantiated item per trophy showing its ID, name, unlock state and new state. It then
 * clears each trophy's new flag, so a trophy shows as new only the first time it is listed.
 */
using UnityEngine;

public class Menu_Achievement : ELEZ_Menu
{
	public UI_ScrollList AchievementList;
	public AchievementItem AchievementItemResource;

	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn(iResumeObject);
		UpdateStatus();

	}
	private void UpdateStatus()
	{
		// リストを初期化
		AchievementList.ClearItems( true );

		Trophy[] trophies = Trophies.GetTrophies();
		for(int i = 0; i < trophies.Length; i++)
		{
			AchievementItem achievementtitem = ( AchievementItem ) Instantiate( AchievementItemResource );
			UI_ScrollListItem item = achievementtitem.GetComponent<UI_ScrollListItem>();
			AchievementList.AddItem( item );
			achievementtitem.SetupItemInformation(trophies[i].GetID(), trophies[i].Name, trophies[i].IsUnlock() , trophies[i].IsNew() );
			// 表示完了したので新着フラグを外す
			trophies[i].SetNew(false);
		}
	}
	
	public override void OnButtonPressed( ELEZ_ButtonAction iButton )
	{
		if( iButton.name == "Button_Back" )
		{
			Terminate();
		}
		base.OnButtonPressed(iButton);
	}
}
