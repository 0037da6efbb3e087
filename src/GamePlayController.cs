/*
 * Runs a 10×10 block-placing puzzle. A static array holds each cell's colour, and three tray
 * blocks are spawned from prefabs. isCanPutBlock both tests a shape and applies it. setCell writes
 * one cell, scores a point, queues any full row or column in cellEated and schedules a delayed
 * CheckOver. LateUpdate then clears queued cells, adds the line bonus, refills an empty tray and
 * runs the game-over countdown. Start must read the saved game through SaveMap before CreateGame,
 * because the board and tray are rebuilt from it once and the save is then cleared.
 */
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayController : MonoBehaviour {

    /// <summary>
    /// Static handle to the instance set in Awake; if several instances exist, the last one to run
    /// Awake wins.
    /// </summary>
    public static GamePlayController _instance;

    public Transform _myMain;
    public Transform _myBlockParent;

    public GameObject _overPanel;
    public GameObject _settingPanel;
    public GameObject _rankPanel;
    public GameObject _changeNamePanel;
    public GameObject _BtnMode0;
    public GameObject _BtnMode1;

    public Camera _BGColor;

    public TextMesh _txtScore;
    public TextMesh _txtBest;

    /// <summary>
    /// Day mode uses the light grey for the background and the dark grey for the score texts, and
    /// night mode uses the reverse (see SetMode).
    /// </summary>
    Color32 _colorDay = new Color32(210, 210, 210, 255);
    Color32 _colorNight = new Color32(45, 45, 45, 255);

    bool isDay = false;

    /// <summary>
    /// _oldScore is the value last written to _txtScore; setting it to -1 forces LateUpdate to
    /// redraw the score.
    /// </summary>
    int _oldScore;
    int _bestScore;

    /// <summary>
    /// Cell indices of completed rows and columns, filled by the line checks and emptied in
    /// LateUpdate; a cell on both a full row and a full column appears twice.
    /// </summary>
    List<int> cellEated;

    /// <summary>
    /// Bonus indexed by the number of completed lines: each full line adds ten entries to
    /// cellEated, so two lines give 20 / 10 = 2 and a bonus of 50.
    /// </summary>
    int[] bonusComplete = { 0, 20, 50, 80, 110, 140, 170 };

    /// <summary>
    /// Shape pools for getIndexBlock: random values 0–44 pick from _top45, 45–79 from _top35 and
    /// 80–99 from _top20, so the three ranges cover 45, 35 and 20 of the 100 values.
    /// </summary>
    int[] _top45 = { 3, 4, 2, 1, 0 };
    int[] _top35 = { 5, 6, 8 };
    int[] _top20 = { 7, 9, 10 };

    /// <summary>
    /// Board state in row-major order: cell = row * 10 + column, 0 means empty, and any other value
    /// is the colour, also used as the index into _spriteBlocks. Being static, one board is shared
    /// by all instances.
    /// </summary>
    static int[] _myMatrix = new int[100];

    /// <summary>
    /// World position of cell 0 (top-left) and the spacing between cells; rows run downward, so y
    /// decreases by deltaBlock per row.
    /// </summary>
    static float startBlockX = -2.1f;
    static float startBlockY = 2.7f;
    static float deltaBlock = 0.47f;

    /// <summary>
    /// Scratch values for getIndexOfBlock, static because that method is.
    /// </summary>
    static int indexX, indexY;

    public bool isMusic { get; set; }
    public int _myScore { get; set; }
    UnityEngine.Object _blockPrefabs;
    GameObject tempObject;

    public static Sprite[] _spriteBlocks;

    /// <summary>
    /// The three tray slots, where null is an empty slot; idBlocksInBottoms holds each slot's shape
    /// id, -1 when empty, and is what SaveData stores.
    /// </summary>
    BlockScript[] blocksInBottoms;

    int[] idBlocksInBottoms = new int[3];

    /// <summary>
    /// Count of tray blocks spawned by GenerateOneBlock; LateUpdate spawns a fresh set of three
    /// whenever it is zero.
    /// </summary>
    public static int countTempBlocks;

    /// <summary>
    /// CheckOver leaves isCanOver true when no tray block cleared it; while it is true, timeOver
    /// counts down the one-second delay before the game-over screen.
    /// </summary>
    public static bool isCanOver;
    public static bool isNeedCheckOver;
    float timeOver;

    public GameObject _loading;

    /// <summary>
    /// Preview of the dragged block: MagicBlock is the parent moved to the target cell, _myMagic
    /// the instantiated shape, and oldIDBLOCK the shape id it was built for, so it is rebuilt only
    /// when the shape changes.
    /// </summary>
    public Transform MagicBlock;
    GameObject _myMagic;
    int oldIDBLOCK = -1;
    GameObject tempObjectMagic;

    void Awake() {
        _instance = this;
        // The NeedGuide event carries the guide step as an int, and the board is pre-filled for
        // that step.
        this.RegisterListener(EventID.NeedGuide, ((sender, param) =>
        {
          ShowGuide((int)param);
      }));
    }

    /// <summary>
    /// Fills the board so that one cell completes the guide's line or lines. Step 1 leaves 44 empty
    /// in row 4, step 2 leaves 44 empty in column 4, and any other step leaves 55 empty in both
    /// column 5 and row 5. These match the cells isCanPutBlock accepts in guide mode.
    /// </summary>
    void ShowGuide(int idGuide)
    {
        if (idGuide == 1)
    {
            for (int i = 40; i < 50; ++i)
            {
                if (i == 44)
                    continue;
                // Range(0, 1250) % 6 + 1 gives a colour from 1 to 6; line checks are off while
                // pre-filling.
                setCell(i, UnityEngine.Random.Range(0, 1250) % 6 + 1, false, false);
            }
        }
        else if (idGuide == 2)
        {
            for (int i = 0; i < 10; ++i)
            {
                if (i == 4)
                    continue;
                setCell(i * 10  + 4, UnityEngine.Random.Range(0, 1250) % 6 + 1, false, false);
            }
        }
        else
        {
            for (int i = 0; i < 10; ++i)
            {
                if (i == 5)
                    continue;
                setCell(i * 10 + 5, UnityEngine.Random.Range(0, 1250) % 6 + 1, false, false);
                setCell(50 + i , UnityEngine.Random.Range(0, 1250) % 6 + 1, false, false);
            }
        }
    }

    // Use this for initialization
    void Start () {
      FenvoRoManage.ShowAds(true, true, false);
      GoogleAnalytics.instance.LogScreen("Play Game");
      // ModeGame 0 is night and 1 is day; SetMode writes the value back.
      isDay = PlayerPrefs.GetInt("ModeGame", 0) == 0 ? false : true;
      SetMode(isDay);

      isMusic = PlayerPrefs.GetInt("MyMusic", 1) == 1 ? true : false;
      SoundController.instance.SetMute(!isMusic);
      SoundController.instance.PlayMusic(4, true);

      // Unsubscribed in OnDestroy, since the event is static and would otherwise keep calling this
      // destroyed object.
      ButtonScript.OnClickedButton += ButtonClicked;

      cellEated = new List<int>();
      // These must exist, and ReadRegister must have run, before CreateGame. CreateGame draws
      // cells with _spriteBlocks, fills blocksInBottoms and reads SaveMap's saved board and tray.
      _spriteBlocks = Resources.LoadAll<Sprite>("Image/Blocks");
      blocksInBottoms = new BlockScript[3];
      SaveMap.ReadRegister();

      _bestScore = PlayerPrefs.GetInt("BEST_SCORE", 0);
      CreateGame();
	}

    void OnDestroy() {
        ButtonScript.OnClickedButton -= ButtonClicked;
    }

    void SetMode(bool isDay) {
        _BGColor.backgroundColor = isDay ? _colorDay : _colorNight;
        _txtScore.color = isDay ? _colorNight : _colorDay;
        _txtBest.color = isDay ? _colorNight : _colorDay;

        _BtnMode0.SetActive(isDay ? false : true);
        _BtnMode1.SetActive(isDay ? true : false);

        PlayerPrefs.SetInt("ModeGame", isDay ? 1 : 0);
    }

    /// <summary>
    /// Buttons are ignored while a guide step runs. Id 0 opens the loading overlay, which then
    /// shows the setting object (idAds 0), but not during the game-over countdown; 1 toggles
    /// day/night; 8 opens the rank panel.
    /// </summary>
    void ButtonClicked() {
        if (GuideController.isGuide == 0)
        {
            switch (ButtonScript.idButton)
            {
                case 0:
                    if (GamePlayController.isCanOver) return;
                    _loading.SetActive(true);
                    Loading.idAds = 0;
                    break;
                case 1:
                    isDay = !isDay;
                    SetMode(isDay);
                    break;
                case 8:
                    _rankPanel.SetActive(true);
                    break;
            }
        }
        return;
    }

    /// <summary>
    /// Escape closes the topmost open panel in this order. With none open and no game-over panel,
    /// it saves the game, and SaveMap then quits the application.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_changeNamePanel.activeSelf)
            {
                _changeNamePanel.SetActive(false);
            }
            else if (_settingPanel.activeSelf)
            {
                _settingPanel.SetActive(false);
            }
            else if (_rankPanel.activeSelf)
            {
                _rankPanel.SetActive(false);
            }
            else if (!_overPanel.activeSelf)
            {
                SaveData();
            }
        }
    }

    /// <summary>
    /// Order per frame: refill the tray, clear completed lines, run the game-over countdown, then
    /// refresh the score text.
    /// </summary>
    void LateUpdate() {
        if (countTempBlocks == 0)
        {
            CreateBlocks();
        }

        // Eat block
        if (cellEated.Count != 0)
        {
            // Clearing happens here, after all cells of the placed block were written, so lines
            // finished by one block are cleared and scored together. setCell with colour 0 skips
            // cells already emptied, so duplicate entries clear a cell only once.
            for (int i = 0; i < cellEated.Count; ++i)
                setCell(cellEated[i], 0, false, false);

            // The integer division counts whole lines, duplicates included: three lines give 30
            // entries and a bonus of 80, on top of the one point per cell that setCell already
            // added.
            _myScore += bonusComplete[cellEated.Count / 10];
            SoundController.instance.PlayMusic(2, false);

            cellEated.Clear();

            // In guide mode, clearing the guide's line is what ends the step.
            if (GuideController.isGuide != 0)
            {
                this.PostEvent(EventID.GuideDone);
            }
        }

        // Once timeOver drops below zero, the best score is stored and the loading overlay opens
        // with idAds 1, so it ends on the game-over object. isCanOver is then cleared, so this
        // branch runs once.
        if (isCanOver)
        {
            timeOver -= Time.deltaTime;
            if (timeOver < 0)
            {
                if (_myScore > _bestScore)
                {
                    _bestScore = _myScore;
                    PlayerPrefs.SetInt("BEST_SCORE", _bestScore);
                }
                Loading.idAds = 1;
                _loading.SetActive(true);
                isCanOver = false;

                SoundController.instance.PlayMusic(3, false);
            }
        }

        // Check ShowPoint
        if (_oldScore != _myScore)
        {
            _txtScore.text = _myScore.ToString();
            _oldScore = _myScore;
        }
    }

    /// <summary>
    /// Starts a new game in place. It empties the board and cells, zeroes the score, destroys tray
    /// blocks and zeroes countTempBlocks, so the next LateUpdate spawns a new tray.
    /// </summary>
    public void ResetGame() {
        isCanOver = false;
        isNeedCheckOver = false;
        for (int i = 0; i < 100; i++)
        {
            _myMatrix[i] = 0;
        }

        CellsManager._instance.DeActiveAll();

        _myScore = 0;
        _oldScore = -1;
        _bestScore = PlayerPrefs.GetInt("BEST_SCORE", 0);
        _txtBest.text = _bestScore.ToString();

        foreach (Transform child in _myBlockParent) Destroy(child.gameObject);
        countTempBlocks = 0;
        blocksInBottoms[0] = null;
        blocksInBottoms[1] = null;
        blocksInBottoms[2] = null;

        _settingPanel.SetActive(false);
        _overPanel.SetActive(false);
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventJoinGroup, FirebaseAnalytics.ParameterGroupId, "Play game");
    }

    /// <summary>
    /// Restores the saved score when a save was read, otherwise starts at zero, then builds the
    /// board and tray.
    /// </summary>
    void CreateGame() {
        _myScore = SaveMap.isSaveData ? SaveMap.curScore : 0;
        _oldScore = -1;
        _bestScore = PlayerPrefs.GetInt("BEST_SCORE", 0);
        _txtBest.text = _bestScore.ToString();

        CreateMatrix();
        CreateBlocks();
    }

    /// <summary>
    /// With a save, copies only its non-zero cells into the board and shows them; without one,
    /// empties the board.
    /// </summary>
    void CreateMatrix() {
        if (SaveMap.isSaveData)
        {
            for (int i = 0; i < 100; i++)
            {
                if (SaveMap.mapInGame[i] != 0)
                {
                    _myMatrix[i] = SaveMap.mapInGame[i];
                    if (_myMatrix[i] != 0)
                    {
                        CellsManager._instance.ActiveCell(_spriteBlocks[_myMatrix[i]], i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < 100; i++)
            {
                _myMatrix[i] = 0;
            }
        }
    }

    void CreateBlocks() {
        if (_myBlockParent.childCount != 0) {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every old tray object is removed.
            for (int i = 0; i < _myBlockParent.childCount; i++) {
                Destroy(_myBlockParent.GetChild(i).gameObject);
            }
        }

        GenerateOneBlock(0);
        GenerateOneBlock(1);
        GenerateOneBlock(2);

        // Marks that the first guide tray, made of single cells, exists, so later trays in guide
        // mode use random shapes.
        if (GuideController.isGuide != 0)
        {
            isCreateGuide = true;
        }

        // Checks for game over 0.2 s after the new tray appears.
        StartCoroutine(WaitCheckOver());
    }

    bool isCreateGuide = false;

    /// <summary>
    /// Fills tray slot id. From a save, it loads the stored shape or leaves the slot empty for -1;
    /// otherwise it picks a random shape, except that the first guide tray uses shape 0. Prefab
    /// Block&lt;N&gt; is instantiated under _myBlockParent, named N and given its slot through
    /// CreateMoveForMe.
    /// </summary>
    void GenerateOneBlock(int id) {
        int _idBlock = 0;

        if (SaveMap.isSaveData)
        {
            if (SaveMap.blockIngame[id] != -1)
            {
                _blockPrefabs = Resources.Load("Prefabs/Blocks/Block" + SaveMap.blockIngame[id]);
                _idBlock = SaveMap.blockIngame[id];
                idBlocksInBottoms[id] = _idBlock;
            }
            else {
                _blockPrefabs = null;
            }

            // After the last slot is restored, CompleteReadData clears the save a second later, so
            // a save is restored only once.
            if (id == 2) {
                StartCoroutine(CompleteReadData());
            }
        }
        else
        {
            if (GuideController.isGuide == 0)
            {
                _idBlock = getIndexBlock();
            }
            else
            {
                if (isCreateGuide)
                {
                    _idBlock = getIndexBlock();
                }
                else
                {
                    _idBlock = 0;
                }
            }
            _blockPrefabs = Resources.Load("Prefabs/Blocks/Block" + _idBlock);
            idBlocksInBottoms[id] = _idBlock;
        }

        if (_blockPrefabs != null)
        {
            tempObject = (GameObject)Instantiate(_blockPrefabs);
            tempObject.transform.SetParent(_myBlockParent);
            tempObject.name = _idBlock.ToString();
            blocksInBottoms[id] = tempObject.GetComponent<BlockScript>();
            blocksInBottoms[id].CreateMoveForMe(id);
            ++countTempBlocks;
        }
        else {
            blocksInBottoms[id] = null;
            idBlocksInBottoms[id] = -1;
        }
    }

    /// <summary>
    /// SaveRegister with isSaveData false blanks both stored strings.
    /// </summary>
    IEnumerator CompleteReadData() {
        yield return new WaitForSeconds(1.0f);
        SaveMap.isSaveData = false;
        SaveMap.SaveRegister();
    }

    /// <summary>
    /// Example: a random 47 falls in 45–79, and 47 % 3 = 2 picks _top35[2], which is shape 8.
    /// </summary>
    int getIndexBlock() {
        int index = UnityEngine.Random.Range(0, 1250) % 100;

        if (index < 45)
        {
            index = _top45[index % _top45.Length];
        }
        else if (index < 80)
        {
            index = _top35[index % _top35.Length];
        }
        else
        {
            index = _top20[index % _top20.Length];
        }

        return index;
    }

    /// <summary>
    /// Snaps a world position to the nearest cell and returns -1 off the grid. Example: (-0.69,
    /// 1.76) gives x = (-0.69 + 2.1) / 0.47 = 3 and y = (1.76 - 2.7) / -0.47 = 2, so the cell is 2
    /// * 10 + 3 = 23.
    /// </summary>
    public static int getIndexOfBlock(Vector3 _curPosition) {
        indexX = (int)System.Math.Round((_curPosition.x - startBlockX) / deltaBlock);
        if (indexX < 0 || indexX > 9)
        {
            return -1;
        }

        indexY = (int)System.Math.Round((_curPosition.y - startBlockY) / -deltaBlock);
        if (indexY < 0 || indexY > 9)
        {
            return -1;
        }

        return indexY * 10 + indexX;
    }

    /// <summary>
    /// Tests whether shape idBlock fits with its anchor at _locate, and when isAct is true also
    /// places it in colour idColor. Each case checks the board edges before reading neighbours, so
    /// no offset leaves the array or wraps into the next row. The checkC/checkR flags passed to
    /// setCell make each touched row and column get checked once, by the block's last cell written
    /// on that line.
    /// </summary>
    public bool isCanPutBlock(int idBlock, int _locate, int idColor, bool isAct = false) {
        if (_locate < 0 || _locate > 99) return false;

        // In guide mode any shape fits only on the target cell (55 for step 3, 44 otherwise), and
        // only that one cell is filled.
        if (GuideController.isGuide != 0)
        {
            if (GuideController.isGuide == 3)
            {
                if (_locate == 55)
                {
                    if (isAct) setCell(_locate, idColor);
                    return true;
                }
            }
            else
            {
                if (_locate == 44)
                {
                    if (isAct) setCell(_locate, idColor);
                    return true;
                }
            }
            return false;
        }

        switch (idBlock)
        {
            case 0:
                if (_myMatrix[_locate] == 0)
                {
                    if (isAct) setCell(_locate, idColor);
                    return true;
                }
                break;
            // Vertical pair: _locate < 90 keeps the lower cell on the board.
            case 1:
                if ((_myMatrix[_locate] == 0) && (_locate < 90) && (_myMatrix[_locate + 10] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, false);
                        setCell(_locate + 10, idColor);
                    }
                    return true;
                }
                break;
            // Anchor, the cell below it and the cell to its right; % 10 != 9 stops the right cell
            // from wrapping to the next row.
            case 2:
                if ((_myMatrix[_locate] == 0) && (_locate < 90) && (_myMatrix[_locate + 10] == 0) && (_locate % 10 != 9) && (_myMatrix[_locate + 1] == 0) )
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, false, false);
                        setCell(_locate + 10, idColor);
                        setCell(_locate + 1, idColor);
                    }
                    return true;
                }
                break;
            // Horizontal three; a column under 8 leaves room for two cells to the right.
            case 3:
                if ((_myMatrix[_locate] == 0) && (_locate % 10 < 8) && (_myMatrix[_locate + 1] == 0) && (_myMatrix[_locate + 2] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, true, false);
                        setCell(_locate + 1, idColor, true, false);
                        setCell(_locate + 2, idColor);
                    }
                    return true;
                }
                break;
            // 2×2 square: anchor, right, below and below-right.
            case 4:
                if ((_myMatrix[_locate] == 0) && (_locate < 90) && (_myMatrix[_locate + 10] == 0) && (_locate % 10 != 9) && (_myMatrix[_locate + 1] == 0) && (_myMatrix[_locate + 11] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, false, false);
                        setCell(_locate + 10, idColor, true, false);
                        setCell(_locate + 1, idColor, false);
                        setCell(_locate + 11, idColor);
                    }
                    return true;
                }
                break;

            // Anchor with two cells to its right and one cell up-right at -9; for example, anchor
            // 23 uses 14, 23, 24 and 25.
            case 5:
                if ((_myMatrix[_locate] == 0) && (_locate > 9) && (_myMatrix[_locate - 9] == 0) && (_locate % 10 < 8) && (_myMatrix[_locate + 1] == 0) && (_myMatrix[_locate + 2] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, true, false);
                        setCell(_locate - 9, idColor, false);
                        setCell(_locate + 1, idColor, true, false);
                        setCell(_locate + 2, idColor);
                    }
                    return true;
                }
                break;
            // Vertical four; _locate < 70 keeps +30 at most 99.
            case 6:
                if ((_myMatrix[_locate] == 0) && (_locate < 70) && (_myMatrix[_locate + 10] == 0) && (_myMatrix[_locate + 20] == 0) && (_myMatrix[_locate + 30] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, false);
                        setCell(_locate + 10, idColor, false);
                        setCell(_locate + 20, idColor, false);
                        setCell(_locate + 30, idColor);
                    }
                    return true;
                }
                break;
            // Anchor sits above the left end of a horizontal three in the row below, so the anchor
            // must not be in row 9.
            case 7:
                if ((_myMatrix[_locate] == 0) && (_locate/10 != 9) && (_locate % 10 < 8) && (_myMatrix[_locate + 10] == 0) && (_myMatrix[_locate + 11] == 0) && (_myMatrix[_locate + 12] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, false);
                        setCell(_locate + 10, idColor, true, false);
                        setCell(_locate + 11, idColor, true, false);
                        setCell(_locate + 12, idColor);
                    }
                    return true;
                }
                break;
            // Horizontal five; a column under 6 leaves room for four more cells.
            case 8:
                if ((_myMatrix[_locate] == 0) && (_locate % 10 < 6) && (_myMatrix[_locate + 1] == 0) && (_myMatrix[_locate + 2] == 0) && (_myMatrix[_locate + 3] == 0) && (_myMatrix[_locate + 4] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, true, false);
                        setCell(_locate + 1, idColor, true, false);
                        setCell(_locate + 2, idColor, true, false);
                        setCell(_locate + 3, idColor, true, false);
                        setCell(_locate + 4, idColor);
                    }
                    return true;
                }
                break;
            // Three across, then two more cells down the right end: +0, +1, +2, +12, +22.
            case 9:
                if ((_myMatrix[_locate] == 0) && (_locate % 10 < 8) && (_locate / 10 < 8) && (_myMatrix[_locate + 1] == 0) && (_myMatrix[_locate + 2] == 0) && (_myMatrix[_locate + 12] == 0) && (_myMatrix[_locate + 22] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, true, false);
                        setCell(_locate + 1, idColor, true, false);
                        setCell(_locate + 2, idColor, false);
                        setCell(_locate + 12, idColor, false);
                        setCell(_locate + 22, idColor);
                    }
                    return true;
                }
                break;
            // Full 3×3 square with the anchor at its top-left.
            case 10:
                if ((_myMatrix[_locate] == 0) && (_locate % 10 < 8) && (_locate / 10 < 8) && (_myMatrix[_locate + 1] == 0) && (_myMatrix[_locate + 2] == 0) && (_myMatrix[_locate + 12] == 0) && (_myMatrix[_locate + 22] == 0) && (_myMatrix[_locate + 10] == 0) && (_myMatrix[_locate + 20] == 0) && (_myMatrix[_locate + 11] == 0) && (_myMatrix[_locate + 21] == 0))
                {
                    if (isAct)
                    {
                        setCell(_locate, idColor, false, false);
                        setCell(_locate + 1, idColor, false, false);
                        setCell(_locate + 2, idColor, false);
                        setCell(_locate + 10, idColor, false, false);
                        setCell(_locate + 11, idColor, false, false);
                        setCell(_locate + 12, idColor, false);
                        setCell(_locate + 20, idColor, true, false);
                        setCell(_locate + 21, idColor, true, false);
                        setCell(_locate + 22, idColor);
                    }
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// A colour of 0 empties the cell if it is filled. Any other colour fills it, adds one point,
    /// runs the requested line checks and schedules a CheckOver 0.2 s later, so a block of n cells
    /// schedules n checks.
    /// </summary>
    void setCell(int index, int indexColor, bool checkC = true, bool checkR = true) {
        if (indexColor == 0)
        {
            if (_myMatrix[index] != 0)
            {
                _myMatrix[index] = 0;
                CellsManager._instance.DeActiveCell(index);
            }
        }
        else
        {
            StartCoroutine(WaitCheckOver());

            _myMatrix[index] = indexColor;
            CellsManager._instance.ActiveCell(_spriteBlocks[indexColor], index);
            _myScore += 1;

            if (checkC)
                checkCompleteColum(index % 10);
            if (checkR)
                checkCompleteRow(index / 10);
        }
    }

    /// <summary>
    /// Scans the column's ten cells first and returns false at the first empty one, so cells are
    /// queued into cellEated only when the whole column is filled; index is the column, 0–9.
    /// </summary>
    public bool checkCompleteColum(int index) {
        for (int i = 0; i < 20; ++i)
        {
            if (i < 10)
            {
                if (_myMatrix[index + i * 10] == 0)
                    return false;
            }
            else
            {
                cellEated.Add(index + (i - 10) * 10);
            }
        }
        return true;
    }

    /// <summary>
    /// Same as checkCompleteColum for row index 0–9, covering cells index*10 to index*10 + 9.
    /// </summary>
    public bool checkCompleteRow(int index) {
        for (int i = 0; i < 20; ++i)
        {
            if (i < 10)
            {
                if (_myMatrix[index*10 + i] == 0)
                    return false;
            }
            else
            {
                cellEated.Add(index*10 + (i - 10));
            }
        }
        return true;
    }

    /// <summary>
    /// Previews the shape at cell index only where it would fit, calling isCanPutBlock with isAct
    /// false so the board is untouched. The shape is reinstantiated only when idBlock changes,
    /// offset by -_offest, with its collider off. The parent moves to the cell's world position,
    /// the inverse of getIndexOfBlock, so cell 23 lands at (-0.69, 1.76).
    /// </summary>
    public void ShowMagicBlock(int idBlock, int index, Vector3 _offest) {
        bool isCan = isCanPutBlock(idBlock, index, 0, false);
        if (isCan) {
            MagicBlock.gameObject.SetActive(true);
            if (idBlock != oldIDBLOCK) {
                foreach (Transform child in MagicBlock) Destroy(child.gameObject);
                _myMagic = (GameObject)Instantiate(Resources.Load("Prefabs/Blocks/Block"+idBlock));
                _myMagic.GetComponent<BlockScript>().isMagicBlock = true;
                _myMagic.GetComponent<BoxCollider2D>().enabled = false;
                _myMagic.transform.SetParent(MagicBlock.transform);
                _myMagic.transform.localPosition = (Vector3.zero - _offest);
                oldIDBLOCK = idBlock;
            }

            MagicBlock.localPosition = new Vector3(startBlockX + deltaBlock * (index % 10), startBlockY - deltaBlock*(index / 10), -0.02f);
        }
        else {
            MagicBlock.gameObject.SetActive(false);
        }
    }

    public void EndShowMagicBlock() {
        MagicBlock.gameObject.SetActive(false);
    }

    /// <summary>
    /// WaitForSeconds yields at least one frame, so LateUpdate has cleared queued lines before the
    /// check runs.
    /// </summary>
    IEnumerator WaitCheckOver() {
        yield return new WaitForSeconds(0.2f);
        CheckOver();
    }

    /// <summary>
    /// Assumes game over, then runs checkAvailabe on each filled tray slot only while isCanOver is
    /// still true, so once one clears the flag the rest are skipped. If the flag stays true, each
    /// tray block gets ShowEnd and LateUpdate starts a one-second countdown.
    /// </summary>
    public void CheckOver() {
        isCanOver = true;
        if (blocksInBottoms[0] != null)
            blocksInBottoms[0].checkAvailabe();
        if (isCanOver && (blocksInBottoms[1] != null))
            blocksInBottoms[1].checkAvailabe();
        if (isCanOver && (blocksInBottoms[2] != null))
            blocksInBottoms[2].checkAvailabe();

        if (isCanOver)
        {
            timeOver = 1.0f;
            if (blocksInBottoms[0] != null)
            blocksInBottoms[0].ShowEnd();
           if (blocksInBottoms[1] != null)
            blocksInBottoms[1].ShowEnd();
           if (blocksInBottoms[2] != null)
            blocksInBottoms[2].ShowEnd();
        }
    }

    /// <summary>
    /// Marks empty tray slots as -1 and hands the board, score and tray to SaveMap, which writes
    /// them and quits.
    /// </summary>
    public void SaveData()
    {
        for (int i = 0; i < 3; i++)
        {
            if (blocksInBottoms[i] == null)
                idBlocksInBottoms[i] = -1;
        }
        SaveMap.SaveData(_myMatrix, _myScore, idBlocksInBottoms);
    }
}
