/*
 * Pools the sprites of filled cells and the burst particle systems for the 10×10 board. Indexes 0
 * to 99 map row by row to local positions. Inactive cells and stopped particle systems are reused
 * before new ones are loaded from Resources and instantiated under this transform. _instance is
 * set in Awake, but the lists exist only after Start.
 */
using UnityEngine;
using System.Collections.Generic;
public class CellsManager:MonoBehaviour {
//MaxIndex 99
	public static CellsManager _instance;
	Object _cellPrefabs;
	Object ParticlePrefabs;

	List <CellScript> _mycells;
	List <ParticleSystem> _myPars;
	CellScript _tempScript;
	ParticleSystem _tempPar;

	float startBlockX= -2.1f;
	float startBlockY= 2.7f;
	float deltaBlock = 0.47f;

	bool isNeedNew;
	Vector3 _tempPosi;
	GameObject tempObject ;
	void Awake () {
		_instance = this;
	}
	void Start () {
	//Khởi tạo list 
		_mycells = new List<CellScript> ();
		_myPars = new List<ParticleSystem>();
		//Biến tạm
		_tempPosi = Vector3.zero; 
	}

	/// <summary>
	/// Active Cell chưa có, từ vị trí 0-99
	/// Đây là sprite
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="_myIndex">My index.</param>
	public void ActiveCell(Sprite sprite, int _myIndex)
	{
		//Tạo vị trí sẽ đặt
		isNeedNew = true;
		// For example, index 23 gives column 3 and row 2 through integer division, so x = -2.1 +
		// 3*0.47 = -0.69 and y = 2.7 - 2*0.47 = 1.76.
		_tempPosi.x = startBlockX + _myIndex%10*deltaBlock;
		_tempPosi.y = startBlockY - _myIndex/10*deltaBlock;

		//Check có chỗ nào dc thì dùng luôn
		for (int i=0 ;i<_mycells.Count ;i++){
			// A cell that is still shrinking stays active until its animation ends, so it is never
			// picked up here mid-effect.
			if (!_mycells[i].gameObject.activeInHierarchy){
				//Đặt lại vị trí

				_mycells[i].transform.localPosition = _tempPosi;

				//Mở lên
				_mycells[i].gameObject.SetActive (true);

				//thay đổi sprite
				_mycells[i].UpdateImg(sprite, _myIndex);
				isNeedNew = false;
				break;
			}
		}

		//Nếu không có, thì tạo mới
		if (isNeedNew){
			// Add Prefabs
			if (_cellPrefabs == null){
				// The prefab is loaded only once and cached for later cells.
				_cellPrefabs = Resources.Load ("Prefabs/Cell");
			}
			tempObject = (GameObject) Instantiate (_cellPrefabs);
			tempObject.transform.SetParent (transform);

			//Đặt vị trí
			tempObject.transform.localPosition = _tempPosi;

			//Lấy dc cái script và set ảnh vào
			_tempScript = tempObject.GetComponent<CellScript>();
			_tempScript.UpdateImg(sprite, _myIndex);

			//add vào list
			_mycells.Add (_tempScript);
			// Names count up from 1 in creation order.
			tempObject.name = (_mycells.Count).ToString ();
		}
	}

	/// <summary>
	/// Chèn hiệu ứng Cell phát nổ
	/// </summary>
	/// <param name="index">Index.</param>
	public void DeActiveCell(int index)
	{
		for (int i=0; i<_mycells.Count;i++){
			if ((_mycells[i]).gameObject.activeInHierarchy){
				// Only the first active cell holding this index is cleared.
				if (_mycells[i].DisableImg (index)){
					break;
				}
			}
		}
	}
	/// <summary>
	/// Tắt tất cả(Tắt tất cả)...
	/// </summary>
	public void DeActiveAll(){
		for (int i=0; i<_mycells.Count;i++){
			if ((_mycells[i]).gameObject.activeInHierarchy){
				_mycells[i].ResetImg();
			}
		}
	}

	//Như trên ##This chỉ có Particle thì tạo ở đây
	public void ActiveParticle(int index)
	{
		isNeedNew = true;
		_tempPosi.x = startBlockX + index%10*deltaBlock;
		_tempPosi.y = startBlockY - index/10*deltaBlock;
		for (int i=0; i<_myPars.Count;i++){
			// A system counts as free once it has stopped, so several bursts can play at the same
			// time on different cells.
			if ( _myPars[i].isStopped){
				_myPars[i].transform.localPosition = _tempPosi;
				_myPars[i].Play ();
				isNeedNew = false;
				break;
			}
		}

		if ( isNeedNew){
			// Add Prefabs
			if (ParticlePrefabs == null){
				ParticlePrefabs = Resources.Load ("Prefabs/skillAttack");
			}
			
			tempObject = (GameObject) Instantiate (ParticlePrefabs);
			tempObject.transform.SetParent (transform);
			tempObject.transform.localPosition = _tempPosi;
			_tempPar = tempObject.GetComponent<ParticleSystem>();
			_myPars.Add (_tempPar);
			tempObject.name = (_myPars.Count).ToString ();
			_tempPar.Play ();
		}
	}
}
