using UnityEngine;
using UnityEngine.UI;


public class SwitchMusic : MonoBehaviour {

	//===Fields===
	//---Publics---
	public Image                    btn;    //image which will change on switching (or null if not necessarily)
	public Sprite                   enabledSprite;   //new icon for btn (if btn is null nothing will happen)
	public Sprite                   disabledSprite;  //new icon for btn
	
	//===Methods===
	private void Start()
	{
		// Two switches leave the music state as it was but make the icon match it.
		Switch();
		Switch();
	}
	
	public void On()
	{
		MusicPlayer.Instance().On();
	}
	
	public void Off()
	{
		MusicPlayer.Instance().Off();
	}
	
	public void Switch()
	{
		if(MusicPlayer.Instance().Switch())
		{
			if (btn != null)
				btn.sprite = enabledSprite;
		}
		else
		{
			if (btn != null)
				btn.sprite = disabledSprite;
		}
	}

}
