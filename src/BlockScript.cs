/*
 * Drives one draggable piece. It grows into one of three slots below the board, follows the
 * pointer while dragged, asks GamePlayController to preview and then place it on the 100-cell
 * grid, and returns to its slot if placement is refused. A piece marked isMagicBlock skips the id
 * and colour setup and only gets sprite 0 in a dim translucent tint at full scale. checkAvailabe
 * scans every cell for a fit, and ShowEnd starts a one-second grey and white flash.
 */
using UnityEngine;

public class BlockScript : MonoBehaviour {
	int idOfMe;
	int idColor;
	float startY = -2.45f;
	float startX= -1.6f;
	int countTurn = 0;

	Vector3 _defaultScale = Vector3.one*0.65f;
	Vector3 _defaultOffset = new Vector3 (0, 0.8f);
	Color32 _defaultColorMagic = new Color32 (50, 50, 50, 200);

	int idBlock;

	Vector3 scanPos;
	Vector3 offset;
	Vector3 curScreenPoint;
	Vector3 curPosition;
	Vector3 _childOffset;
	int lastIndex = -1;
	int curIndex = -1;
	public bool isMagicBlock = false;

	SpriteRenderer[] _sprites;

	void Start () {
		_sprites = GetComponentsInChildren <SpriteRenderer>();

		if (!isMagicBlock){
			// The GameObject's name must parse as an integer, which becomes idBlock; any other
			// name makes int.Parse throw FormatException.
			idBlock = int.Parse(name);
			// Taking the value mod 6 and adding 1 gives a colour from 1 to 6, which keeps sprite 0
			// for magic blocks; for example 17 % 6 + 1 = 6.
			idColor = Random.Range (0,1250) %6 + 1;

			foreach (SpriteRenderer _sprite in _sprites){
				_sprite.sprite = GamePlayController._spriteBlocks[idColor];

			}
			//Các block mini dc đánh dấu 
			_childOffset = transform.GetChild(0).localPosition;
		}
		else {
			//Nếu là maigc block thi Sprite sẽ set cứng hở =))
			foreach (SpriteRenderer _sprite in _sprites){
				_sprite.sprite = GamePlayController._spriteBlocks[0];
				_sprite.color = _defaultColorMagic;
			}

			transform.localScale = Vector3.one;
		}

	}

	// khi vừa mới dc khởi tạo, block từ scale=0 lên scale 1
	void LateUpdate () {
		if (countTurn>0){
			// Each frame adds a twentieth of 0.65, so the 20 turns set by CreateMoveForMe take the
			// scale from zero to exactly 0.65.
			transform.localScale+= _defaultScale/20;
			countTurn--;
		}
		//Hieu ung khi game over
		if (_isShowEnd){
			_timeShowEnd-= Time.deltaTime;
			_timeShowEnd2-= Time.deltaTime;
			// The flash lasts one second, and the colour swaps every 0.2 s starting with grey. The
			// piece keeps whichever colour the last swap left.
			if (_timeShowEnd2<0){
				_isShowEnd = false;
			}
			if (_timeShowEnd<0){
				foreach (SpriteRenderer _sprite in _sprites){
					_sprite.color = isWhite ? Color.white : Color.gray;
				}
				isWhite = !isWhite;
				_timeShowEnd = 0.2f;
			}
		}
	}

	void OnMouseDown () {
		lastIndex = -1;
		curIndex = -1;
		// While held, the piece is drawn at full size and raised 0.8 units so it stays visible
		// above the finger; offset keeps the grab point under the pointer.
		transform.localScale = Vector3.one;
		transform.localPosition += _defaultOffset;
		scanPos = transform.position;
		offset = scanPos - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y));
		SoundController.instance.PlayMusic (0,false);
	}
	
	//Khi dragging
	void OnMouseDrag () {
		curScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y);
		curPosition = Camera.main.ScreenToWorldPoint (curScreenPoint) + offset;
		transform.position = curPosition;
		// The index is looked up from the first child block's position, because _childOffset is
		// that child's local offset. The preview is redrawn only when the index changes, not on
		// every frame.
		curIndex = GamePlayController.getIndexOfBlock (transform.localPosition + _childOffset);
		if (curIndex!=lastIndex){
			GamePlayController._instance.ShowMagicBlock (idBlock, curIndex, _childOffset);
			lastIndex = curIndex;
			
		}
	}
	//Khi Drop nó 
	void OnMouseUp () {
		GamePlayController._instance.EndShowMagicBlock ();
		// curIndex is still -1 here if the piece was released without being dragged, because
		// OnMouseDown resets it.
		if (GamePlayController._instance.isCanPutBlock (idBlock,curIndex, idColor, true)){
			GamePlayController.countTempBlocks--;
			SoundController.instance.PlayMusic (1,false);
			// During the guide, the slot id tells GuideController which of the first two pieces
			// was placed.
			if (GuideController.isGuide != 0){
				if (idOfMe == 0){
					GuideController.isFirstBlock = true;
				}
				else if (idOfMe == 1){
					GuideController.isSecondBlock = true;
				}
			}
			Destroy(this.gameObject); 
				
		}
		else {
			transform.localPosition = new Vector3(startX - startX*idOfMe, startY, -0.2f);
			transform.localScale = _defaultScale;
			SoundController.instance.PlayMusic (0,false);
		}
	}
	
	internal void CreateMoveForMe(int idinarray)
	{
		idOfMe = idinarray;
		// Slot x is startX*(1-id): slot 0 sits at -1.6, slot 1 at 0 and slot 2 at 1.6. OnMouseUp
		// reuses the same formula to send refused pieces back.
		transform.localPosition = new Vector3(startX - startX*idinarray, startY, -0.2f);
		transform.localScale = Vector3.zero;
		countTurn = 20;
	}



	//Check các vị trí có đặt dc ými bi này
	internal void checkAvailabe()
	{
		// The scan stops at the first cell that can take the piece. This method only ever clears
		// isCanOver; it never sets it back to true.
		for (int i=0 ;i<100;i++){
			if (GamePlayController._instance.isCanPutBlock(idBlock, i, idColor, false)){
				GamePlayController.isCanOver = false;
				return;
			}
		}
	}

	//Check xem có thể add block như các lần trước(nếu có đúng nó là over :D)
	internal void checkAvailabe2()
	{
		for (int i=0 ;i<100;i++){
			if (GamePlayController._instance.isCanPutBlock(idBlock, i, idColor, false)){
				GamePlayController.isCanOver = false;
				return;
			}
		}
	}

	bool isWhite = false;
	bool _isShowEnd = false;
	float _timeShowEnd = 0.2f;
	float _timeShowEnd2 = 1f;

	//Hieu ung khi game over
	internal void ShowEnd()
	{
		_isShowEnd = true;
		isWhite = false;
		_timeShowEnd = 0.2f;
		_timeShowEnd2 = 1f;
		// Turning off the collider stops mouse events, so a flashing piece can no longer be
		// dragged.
		GetComponent <BoxCollider2D>().enabled= false;
	}
}
