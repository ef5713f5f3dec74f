using UnityEngine;
using UnityEngine.UI;

public class SwitchSFX : MonoBehaviour {

	
	//===Fields===
	//---Publics---
	public Image                    btn;    //image which will change on switching (or null if not necessarily)
	public Sprite                   enabledSprite;   //new icon for btn (if btn is null nothing will happen)
	public Sprite                   disabledSprite;  //new icon for btn
	
	//===Methods===
	private void Start()
	{
		// Two switches leave the sound state as it was, but the icon ends up matching it.
		Switch();
		Switch();
	}
	
	public void On()
	{
		SFXPlayer.Instance().On();
	}
	
	public void Off()
	{
		SFXPlayer.Instance().Off();
	}
	
	public void Switch()
	{
		if(SFXPlayer.Instance().Switch())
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
