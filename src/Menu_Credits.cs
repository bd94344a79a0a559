using UnityEngine;

public class Menu_Credits : ELEZ_Menu
{
	public Transform	Scroll;
	public float		ScrollSpeed;
	
	public SpriteText		Title;
	public SpriteText[]		Texts;

	public override void OnButtonPressed( ELEZ_ButtonAction iButton )
	{
		// Any button returns to the title menu.
		UI_Manager.BootMenu( null, "Menu_Title" );
		Terminate();
		base.OnButtonPressed( iButton );
	}

	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn(iResumeObject);
		
		Title.Text = GameStrings.GetString( "Credits_Title" );
		for( int i = 0 ; i < Texts.Length ; i++ )
		{
			// Keys have three digits, as in Credits_Text_000. A text with no string is hidden, so
			// there can be more slots than lines.
			GameString aText = GameStrings.GetGameString( string.Format("Credits_Text_{0:000}", i) );
			if( aText != null )
			{
				Texts[i].Hide(false);
				Texts[i].Text = aText;
			}
			else
			{
				Texts[i].Hide(true);
			}
		}
	}

	private void Update()
	{
		if( ! IsBoot() )
		{
			return;
		}
		
		if( ! IsEnable() )
		{
			return;
		}
		
		Vector3 pos = Scroll.localPosition;
		
		pos.y += ScrollSpeed * Time.deltaTime;
		
		UI_Area area = Scroll.GetComponent< UI_Area >();
		// When the bottom of the content has passed the top half of the reference resolution, it
		// wraps back below the screen; both use the reference resolution.
		if( pos.y - area.Size.y > UI_Manager.BASED_RESOLUTION.y * 0.5f )
		{
			pos.y = - ( UI_Manager.BASED_RESOLUTION.y * 0.5f );
		}
		
		Scroll.localPosition = pos;
	}
}
