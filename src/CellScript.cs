/*
 * One pooled board cell. When the cell is cleared, it either hides at once behind a particle burst
 * or plays its own shrink-and-spin before deactivating. The static isUseEffect chooses the effect
 * for every cell.
 */
using UnityEngine;

public class CellScript : MonoBehaviour {
	public int _myIndex = -1;
	SpriteRenderer _sprite;
	int counter = 0;
	bool isCustomEff = false;
	public static bool isUseEffect = false;
	
	void Update(){
		if (isUseEffect == false){
			if (isCustomEff){
				counter--;
				// With counter set to 30, this runs 31 frames: the scale falls by 31/35 to about
				// 0.11 and the cell turns 186 degrees. Then scale and rotation are restored so the
				// pooled cell can be reused.
				transform.localScale -= Vector3.one/35;
				transform.Rotate(new Vector3(0,0, 6));
				if (counter<0){
					isCustomEff = false;
					transform.localScale = Vector3.one;
					transform.localRotation = Quaternion.identity;
					this.gameObject.SetActive (false);
				}
			}
		}
	}

	public void ResetImg ()
	{
		if ( isUseEffect){
			
			CellsManager._instance.ActiveParticle (_myIndex);
			gameObject.SetActive (false);
		}
		else {
			counter=30;
			isCustomEff = true;
		}
	}

	public void UpdateImg (Sprite sprite, int _myIndex)
	{
		// The SpriteRenderer is fetched on first use, so this works on a cell that was just
		// instantiated.
		if (_sprite == null){
			_sprite = GetComponent <SpriteRenderer>();
		}
		_sprite.sprite = sprite;
		this._myIndex = _myIndex;
	}


	public bool DisableImg (int _LookIndex)
	{
		// Only a cell whose stored index matches is cleared; the return value lets the caller stop
		// searching.
		if (_myIndex.Equals (_LookIndex)){
			ResetImg ();
			return true;
		}
		return false;
	}
}
