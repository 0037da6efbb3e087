/*
 * Gives sprite buttons press feedback and a single shared click signal. On release the button
 * stores its _idButton in the static idButton and raises the static OnClickedButton event, and
 * listeners read idButton to tell which button fired.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour {

	public static int idButton= -1;
	//Xài dc trc
	public int _idButton;
	
	static Color32 deltaColor = new Color32(20, 20, 20, 0);
	static Vector3 deltaScale = Vector3.one*0.2f;

	SpriteRenderer _sprite;
	void Start () {
		_sprite = GetComponent <SpriteRenderer>();
	}
	
	void OnMouseDown () {
		SoundController.instance.PlayMusic (1,false);
		transform.localScale += deltaScale;
		// Subtracts about 0.08 from each colour channel and leaves alpha alone; OnMouseUp adds the
		// same amount back.
		_sprite.color-=deltaColor;
		
	}
	
	void OnMouseUp () {
		transform.localScale -= deltaScale;
		_sprite.color+=deltaColor;
		idButton = _idButton;
		
		if (OnClickedButton != null)
			OnClickedButton();
	}

	public delegate void ClickButtonAction();
	public static event ClickButtonAction OnClickedButton;
}
