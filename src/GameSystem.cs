using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Root of the "GameSystem" scene. It creates the controllers, the named objects, the menus,
/// modals and message boxes it hands out, runs the start-up nothing else calls, and drives
/// Time.timeScale for slow motion.
/// </summary>
public class GameSystem : MonoBehaviour
{
    public enum EMode
    {
        Reading,
        Writing,
    }

    private static GameSystem _instance = null;

    public static GameSystem GetInstance()
    {
        if (!_instance)
        {
            _instance = GameObject.Find("GameSystem").GetComponent<GameSystem>();
        }
        return _instance;
    }

    [SerializeField, Header("スローモーション中のTime.timeScale")]
    private float _slowMotionTimeScale = 0.2f;
    [SerializeField, Header("スローモーションの長さ(実時間秒)")]
    private float _slowMotionDuration = 0.5f;

    private EMode _mode = EMode.Reading;
    private bool _isLoadFinish = false;
    private bool _isWordLoadFinish = false;
    private float _initTime = 0f;
    private float _firstAwakeTime = 0f;
    private IEnumerator _coroutineSlowMotion = null;
    private IEnumerator _coroutineRestore = null;

    // -----
    // state
    public EMode Mode { get { return _mode; } set { _mode = value; } }
    public bool IsModeWriting() { return EMode.Writing == _mode; }
    public bool IsLoadFinish { get { return _isLoadFinish; } }
    public bool IsWordLoadFinish { get { return _isWordLoadFinish; } }
    public float InitTime { get { return _initTime; } }
    public float FirstAwakeTime { get { return _firstAwakeTime; } }

    // -----
    // objects
    public GameObject CanvasBg { get; private set; }
    public GameObject CtrlGame { get; private set; }
    public ObjLoadingIndicator ObjLoadingIndicator { get; private set; }

    // -----
    // controllers
    public CtrlAnalytics CtrlAnalytics { get; private set; }
    public CtrlCanvasSimpleVisualLevelFader CtrlCanvasSimpleVisualLevelFader { get; private set; }
    public CtrlChart CtrlChart { get; private set; }
    public CtrlExploder CtrlExploder { get; private set; }
    public CtrlFuzzyTap CtrlFuzzyTap { get; private set; }
    public CtrlGameUi CtrlGameUi { get; private set; }
    public CtrlInputCode CtrlInputCode { get; private set; }
    public CtrlModal CtrlModal { get; private set; }
    public CtrlQuestion CtrlQuestion { get; private set; }
    public CtrlRankingBackend CtrlRankingBackend { get; private set; }
    public CtrlReview CtrlReview { get; private set; }
    public CtrlSaveData CtrlSaveData { get; private set; }
    public CtrlScaleBgImage CtrlScaleBgImage { get; private set; }
    public CtrlScroller CtrlScroller { get; private set; }
    public CtrlStorage CtrlStorage { get; private set; }
    public CtrlTimer CtrlTimer { get; private set; }
    public CtrlTutorial CtrlTutorial { get; private set; }
    public CtrlWordEn CtrlWordEn { get; private set; }
    public CtrlWordJp CtrlWordJp { get; private set; }
    public CtrlWritingMode CtrlWritingMode { get; private set; }
    public CtrlWordDataHistory CtrlWordDataHistory { get; private set; }

    // The two input lanes: [0..1] reading mode, [2..3] writing mode.
    private CtrlInputArea[] _ctrlInputAreas = new CtrlInputArea[4];

    /// <summary>
    /// Lane 0 or 1 of the current mode; in writing mode the CtrlInputAreaForWritingMode lanes.
    /// </summary>
    public CtrlInputArea CtrlInputArea(int index)
    {
        if (IsModeWriting())
        {
            return _ctrlInputAreas[2 + index];
        }
        return _ctrlInputAreas[index];
    }

    // -----
    // menus
    public ObjMenuBrushUp ObjMenuBrushUp { get; private set; }
    public ObjMenuCategory ObjMenuCategory { get; private set; }
    public ObjMenuInformation ObjMenuInformation { get; private set; }
    public ObjMenuNavigation ObjMenuNavigation { get; private set; }
    public ObjMenuPractice ObjMenuPractice { get; private set; }
    public ObjMenuRanking ObjMenuRanking { get; private set; }
    public ObjMenuRankingList ObjMenuRankingList { get; private set; }
    public ObjMenuResult ObjMenuResult { get; private set; }
    public ObjMenuResultDetail ObjMenuResultDetail { get; private set; }
    public ObjMenuSelectMode ObjMenuSelectMode { get; private set; }
    public ObjMenuSetting ObjMenuSetting { get; private set; }
    public ObjMenuShop ObjMenuShop { get; private set; }
    public ObjMenuTitle ObjMenuTitle { get; private set; }
    public ObjMenuViewUnits ObjMenuViewUnits { get; private set; }

    // -----
    // modals
    public ObjModalPause ObjModalPause { get; private set; }
    public ObjModalSelectOption ObjModalSelectOption { get; private set; }
    public ObjModalSettingAutoCheckWord ObjModalSettingAutoCheckWord { get; private set; }
    public ObjModalSettingDataMove ObjModalSettingDataMove { get; private set; }
    public ObjModalSettingDictionary ObjModalSettingDictionary { get; private set; }
    public ObjModalSettingIap ObjModalSettingIap { get; private set; }
    public ObjModalSettingInputCode ObjModalSettingInputCode { get; private set; }
    public ObjModalSettingNotice ObjModalSettingNotice { get; private set; }
    public ObjModalSettingRestore ObjModalSettingRestore { get; private set; }
    public ObjModalSettingSound ObjModalSettingSound { get; private set; }
    public ObjModalSettingSoundReadingMode ObjModalSettingSoundReadingMode { get; private set; }
    public ObjModalSettingSoundWritingMode ObjModalSettingSoundWritingMode { get; private set; }
    public ObjModalSettingViewUnitsSort ObjModalSettingViewUnitsSort { get; private set; }
    public ObjModalSettingVisual ObjModalSettingVisual { get; private set; }
    public ObjModalSettingVisualCustom ObjModalSettingVisualCustom { get; private set; }
    public ObjModalSns ObjModalSns { get; private set; }

    // -----
    // message boxes
    public ObjMsgBoxDataMoveDownload ObjMsgBoxDataMoveDownload { get; private set; }
    public ObjMsgBoxDataMoveUpload ObjMsgBoxDataMoveUpload { get; private set; }
    public ObjMsgBoxDefault ObjMsgBoxDefault { get; private set; }
    public ObjMsgBoxEditRankingName ObjMsgBoxEditRankingName { get; private set; }
    public ObjMsgBoxExamFreeFirstDate ObjMsgBoxExamFreeFirstDate { get; private set; }
    public ObjMsgBoxExamStageContinue ObjMsgBoxExamStageContinue { get; private set; }
    public ObjMsgBoxInGame ObjMsgBoxInGame { get; private set; }
    public ObjMsgBoxInTutorial ObjMsgBoxInTutorial { get; private set; }
    public ObjMsgBoxInformation ObjMsgBoxInformation { get; private set; }
    public ObjMsgBoxMenuShortCut ObjMsgBoxMenuShortCut { get; private set; }
    public ObjMsgBoxPurchaseInfo ObjMsgBoxPurchaseInfo { get; private set; }
    public ObjMsgBoxPurchaseScreenColor ObjMsgBoxPurchaseScreenColor { get; private set; }
    public ObjMsgBoxReview ObjMsgBoxReview { get; private set; }
    public ObjMsgBoxReviewDescription ObjMsgBoxReviewDescription { get; private set; }
    public ObjMsgBoxSimpleBottomMessage ObjMsgBoxSimpleBottomMessage { get; private set; }
    public ObjMsgBoxSimpleMessage ObjMsgBoxSimpleMessage { get; private set; }
    public ObjMsgBoxSlowMode ObjMsgBoxSlowMode { get; private set; }
    public ObjMsgBoxSns ObjMsgBoxSns { get; private set; }

    // =====================================================================

    void Awake()
    {
        _instance = this;
        _firstAwakeTime = Time.realtimeSinceStartup;

        _createControllers();
        _createNamedObjects();
        _createMenus();
        _createModals();
        _createMsgBoxes();
        _createToggles();

        StartCoroutine(_startUp());
    }

    /// <summary>
    /// Controllers that find themselves on the "GameSystem" object go on it; the ones that show or
    /// hide their own object get a child object each.
    /// </summary>
    private void _createControllers()
    {
        // Save data first: CtrlScreen.Init and most others read it.
        CtrlSaveData = gameObject.AddComponent<CtrlSaveData>();

        gameObject.AddComponent<CtrlDateTime>();
        gameObject.AddComponent<CtrlScreen>();
        gameObject.AddComponent<CtrlSimpleVisualLevel>();
        gameObject.AddComponent<CtrlTTS>();
        gameObject.AddComponent<CtrlIap>();
        gameObject.AddComponent<CtrlLocalNotification>();
        gameObject.AddComponent<CtrlMsgBox>();
        gameObject.AddComponent<CtrlRanking>();
        gameObject.AddComponent<CtrlScore>();
        CtrlEffect effect = gameObject.AddComponent<CtrlEffect>();
        // The effect prefabs carry ObjEffect, which hands a finished particle back to its pool.
        foreach (string prefab in new[] { "_prefabObjEffectparticleTap", "_prefabObjEffectparticleArrowHit", "_prefabObjEffectparticleHintNavi" })
        {
            ((ParticleSystem)_field(typeof(CtrlEffect), prefab).GetValue(effect)).gameObject.AddComponent<ObjEffect>();
        }
        gameObject.AddComponent<CtrlSns>();
        gameObject.AddComponent<CtrlWordSpeed>();
        gameObject.AddComponent<CtrlCombo>();
        gameObject.AddComponent<CtrlCountDown>();
        gameObject.AddComponent<CtrlRemoteConfig>();

        CtrlQuestion = gameObject.AddComponent<CtrlQuestion>();
        CtrlWritingMode = gameObject.AddComponent<CtrlWritingMode>();
        CtrlWordDataHistory = gameObject.AddComponent<CtrlWordDataHistory>();
        CtrlAnalytics = gameObject.AddComponent<CtrlAnalytics>();
        CtrlRankingBackend = gameObject.AddComponent<CtrlRankingBackend>();
        CtrlInputCode = gameObject.AddComponent<CtrlInputCode>();
        CtrlStorage = gameObject.AddComponent<CtrlStorage>();
        CtrlReview = gameObject.AddComponent<CtrlReview>();
        CtrlScroller = gameObject.AddComponent<CtrlScroller>();
        CtrlModal = gameObject.AddComponent<CtrlModal>();

        CtrlExploder = _createChild<CtrlExploder>(transform, true);
        CtrlFuzzyTap = _createChild<CtrlFuzzyTap>(transform, true);
        CtrlScaleBgImage = _createChild<CtrlScaleBgImage>(transform, true);
        CtrlChart = _createChild<CtrlChart>(transform, true);
        // The chart's score texts sit inside its panel, which Clear and Hide turn off.
        ((GameObject)_field(typeof(CtrlChart), "_rootValueText").GetValue(CtrlChart)).transform
            .SetParent(((GameObject)_field(typeof(CtrlChart), "_objChartPanel").GetValue(CtrlChart)).transform, false);
        CtrlCanvasSimpleVisualLevelFader = _createChild<CtrlCanvasSimpleVisualLevelFader>(transform, false);
        CtrlGameUi = _createChild<CtrlGameUi>(transform, false);
        CtrlTimer = _createChild<CtrlTimer>(transform, false);
        CtrlTutorial = _createChild<CtrlTutorial>(transform, false);
    }

    /// <summary>
    /// The objects the code looks up by name. They are children of this object so that they
    /// belong to the GameSystem scene.
    /// </summary>
    private void _createNamedObjects()
    {
        CanvasBg = _createObject("CanvasBg", transform, true);

        GameObject mainCamera = _createObject("Main Camera", transform, true);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<FxPro>();
        mainCamera.AddComponent<CtrlMainCamera>();

        GameObject offScreenCamera = _createObject("OffScreenCamera", transform, true);
        offScreenCamera.AddComponent<CtrlOffScreen>();
        // The off-screen camera carries the blur filter and the shake that CtrlOffScreen looks up on it.
        Camera camera = CtrlOffScreen.OffScreenCamera;
        if (null == camera.GetComponent<CameraFilterPack_Blur_Radial_Fast>())
        {
            camera.gameObject.AddComponent<CameraFilterPack_Blur_Radial_Fast>();
        }
        if (null == camera.GetComponent<CtrlShakeCamera>())
        {
            camera.gameObject.AddComponent<CtrlShakeCamera>();
        }

        _createObject("CtrlSound", transform, true).AddComponent<CtrlSound>();
        _createObject("CtrlBg", transform, true).AddComponent<CtrlBg>();
        _createObject("CtrlMenu", transform, true).AddComponent<CtrlMenu>();
        _createObject("CtrlTrail", transform, true).AddComponent<CtrlTrail>();
        _createObject("CtrlWordParticle", transform, true).AddComponent<CtrlWordParticle>();

        GameObject moon = _createObject("ObjMoon", transform, true);
        moon.AddComponent<SpriteRenderer>();
        moon.AddComponent<UnityEngine.UI.Image>();
        moon.AddComponent<ObjMoon>();

        GameObject root = _createObject("Root", transform, true);
        _createChild<ObjWebView>(root.transform, true);

        // In-game objects: hidden until CtrlMenu shows the game.
        CtrlGame = _createObject("CtrlGame", transform, false);
        _ctrlInputAreas[0] = _createLane<CtrlInputArea>("CtrlInputArea0", 0);
        _ctrlInputAreas[1] = _createLane<CtrlInputArea>("CtrlInputArea1", 1);
        _ctrlInputAreas[2] = _createLane<CtrlInputAreaForWritingMode>("CtrlInputAreaForWritingMode0", 0);
        _ctrlInputAreas[3] = _createLane<CtrlInputAreaForWritingMode>("CtrlInputAreaForWritingMode1", 1);
        CtrlWordEn = _createChild<CtrlWordEn>(CtrlGame.transform, true);
        CtrlWordJp = _createChild<CtrlWordJp>(CtrlGame.transform, true);
    }

    private T _createLane<T>(string name, int index) where T : CtrlInputArea
    {
        GameObject obj = _createObject(name, CtrlGame.transform, false);
        T lane = obj.AddComponent<T>();
        // The lane number is an inspector value per object, which scene.json (keyed by type) cannot give.
        FieldInfo field = _field(typeof(CtrlInputArea), "_index");
        field.SetValue(lane, index);
        return lane;
    }

    private void _createMenus()
    {
        GameObject canvasMenu = _createObject("CanvasMenu", transform, true);
        Transform parent = canvasMenu.transform;

        // The navigation bar stays shown; every other menu is opened by CtrlMenu.
        ObjMenuNavigation = _createPanel<ObjMenuNavigation>(parent, true);
        ObjMenuTitle = _createPanel<ObjMenuTitle>(parent, false);
        ObjMenuSelectMode = _createPanel<ObjMenuSelectMode>(parent, false);
        ObjMenuCategory = _createPanel<ObjMenuCategory>(parent, false);
        ObjMenuBrushUp = _createPanel<ObjMenuBrushUp>(parent, false);
        ObjMenuPractice = _createPanel<ObjMenuPractice>(parent, false);
        ObjMenuRanking = _createPanel<ObjMenuRanking>(parent, false);
        ObjMenuRankingList = _createPanel<ObjMenuRankingList>(parent, false);
        ObjMenuResult = _createPanel<ObjMenuResult>(parent, false);
        ObjMenuResultDetail = _createPanel<ObjMenuResultDetail>(parent, false);
        ObjMenuSetting = _createPanel<ObjMenuSetting>(parent, false);
        ObjMenuShop = _createPanel<ObjMenuShop>(parent, false);
        ObjMenuInformation = _createPanel<ObjMenuInformation>(parent, false);
        ObjMenuViewUnits = _createPanel<ObjMenuViewUnits>(parent, false);
        // The word lists' cell prefab (an inspector reference) is an object carrying ObjMenuViewUnitsCell.
        foreach (ObjMenuBase menu in new ObjMenuBase[] { ObjMenuViewUnits, ObjMenuResultDetail })
        {
            _field(menu.GetType(), "_cellViewPrefab").SetValue(menu, _createChild<ObjMenuViewUnitsCell>(menu.transform, false));
        }
        // The word list's mastery palette stays hidden until EditWordMasterRate opens it. Its buttons, in
        // OnClickButtoneEitWordMasterRate's order, set full mastery with 15000, 30000 or 40000 points, or reset it.
        GameObject palette = (GameObject)_field(typeof(ObjMenuViewUnits), "_rootEditWordMasterRate").GetValue(ObjMenuViewUnits);
        palette.SetActive(false);
        string[] paletteLabels = { "掌握度100%·15000分", "掌握度100%·30000分", "掌握度100%·40000分", "掌握度重置" };
        for (int i = 0; i < paletteLabels.Length; i++)
        {
            int value = i;
            _makeButton(_createObject("ButtonEditWordMasterRate" + i, palette.transform, true), paletteLabels[i], () => ObjMenuViewUnits.OnClickButtoneEitWordMasterRate(value));
        }
        // The information list's cell prefab carries ObjMenuInformationCell and the Button wired to its OnClick.
        ObjMenuInformationCell cell = _createChild<ObjMenuInformationCell>(ObjMenuInformation.transform, false);
        cell.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(cell.OnClick);
        _field(typeof(ObjMenuInformation), "_cellViewPrefab").SetValue(ObjMenuInformation, cell);
        // The ranking list's cell prefab carries ObjMenuRankingListCell, its name-edit button wired to OnClickNameEdit.
        ObjMenuRankingListCell rankingCell = _createChild<ObjMenuRankingListCell>(ObjMenuRankingList.transform, false);
        ((UnityEngine.UI.Button)_field(typeof(ObjMenuRankingListCell), "_buttonNameEdit").GetValue(rankingCell)).onClick.AddListener(rankingCell.OnClickNameEdit);
        _field(typeof(ObjMenuRankingList), "_cellViewPrefab").SetValue(ObjMenuRankingList, rankingCell);
        // The result screen's stage-clear label, which it also speaks.
        ((TMPro.TMP_Text)_field(typeof(ObjMenuResult), "_textStageClearLabel").GetValue(ObjMenuResult)).text = "过关！";
        // The result screen's tips, a scene object closed until its button opens it, hold one root object per tip,
        // in ETips order.
        FieldInfo tipsField = _field(typeof(ObjMenuResult), "_objTips");
        Destroy(((ObjTips)tipsField.GetValue(ObjMenuResult)).gameObject);
        ObjTips tips = _createChild<ObjTips>(ObjMenuResult.transform, false);
        tipsField.SetValue(ObjMenuResult, tips);
        GameObject[] tipRoots = new GameObject[(int)ObjTips.ETips.Tips_Max];
        for (int i = 0; i < tipRoots.Length; i++) tipRoots[i] = _createObject("Tips" + i, tips.transform, false);
        _field(typeof(ObjTips), "_tipsObjects").SetValue(tips, tipRoots);
    }

    /// <summary>
    /// The category menu's buttons, one per reading category (writing mode adds 50000 to the id),
    /// each with the label its click copies ("第2册"); and the stage list's buttons, enough for the
    /// longest category (the practice menu hides the rest), labelled by their place ("第2关"), and the
    /// review menu's. Each carries the Button wired to its click. Made once the question tables are read.
    /// </summary>
    private void _createMenuButtons()
    {
        GameObject categoryRoot = (GameObject)_field(typeof(ObjMenuCategory), "_categoryButtonRoot").GetValue(ObjMenuCategory);
        GameObject stageRoot = (GameObject)_field(typeof(ObjMenuPractice), "_stageButtonRoot").GetValue(ObjMenuPractice);
        int stageNum = 0;
        int categoryNum = 0;
        foreach (int categoryId in (int[])_field(typeof(CtrlQuestion), "_categoryIdArray").GetValue(CtrlQuestion))
        {
            stageNum = System.Math.Max(stageNum, CtrlQuestion.GetStageNumberWithinCategory(categoryId));
            if (CtrlQuestion.ThresholdWritingModeStageId <= categoryId) continue;
            ObjMenuButtonCategory button = _createChild<ObjMenuButtonCategory>(categoryRoot.transform, true);
            _field(typeof(ObjMenuButtonCategory), "_stageId").SetValue(button, categoryId);
            _makeButton(button.gameObject, "第" + (++categoryNum) + "册", button.OnClick);
        }
        for (int i = 0; i < stageNum; i++)
        {
            _createStageButton<ObjMenuButtonStage>(stageRoot.transform, i, "第" + (i + 1) + "关");
        }
        // The review menu's two stages: the checked words (900000 + 0) and the answer record (+ 1).
        string[] brushUpLabels = { "勾选单词", "答题记录" };
        for (int i = 0; i < brushUpLabels.Length; i++)
        {
            _createStageButton<ObjMenuButtonStageBrushUp>(ObjMenuBrushUp.transform, i, brushUpLabels[i]);
        }
    }

    /// <summary>
    /// Labels the object by a "mainText" child and gives it the Button wired to onClick.
    /// </summary>
    private void _makeButton(GameObject obj, string label, UnityEngine.Events.UnityAction onClick)
    {
        _createObject("mainText", obj.transform, true).AddComponent<TMPro.TextMeshProUGUI>().text = label;
        obj.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(onClick);
    }

    private void _createStageButton<T>(Transform parent, int stageIndex, string label) where T : ObjMenuButtonStage
    {
        T button = _createChild<T>(parent, true);
        button.StageIndex = stageIndex;
        button.SetText(label);
        button.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(button.OnClickButton);
    }

    private void _createModals()
    {
        GameObject canvasModal = _createObject("CanvasModal", transform, true);
        Transform parent = canvasModal.transform;

        ObjLoadingIndicator = _createChild<ObjLoadingIndicator>(parent, false);
        ObjModalPause = _createPanel<ObjModalPause>(parent, false);
        ObjModalSelectOption = _createPanel<ObjModalSelectOption>(parent, false);
        ObjModalSettingAutoCheckWord = _createPanel<ObjModalSettingAutoCheckWord>(parent, false);
        ObjModalSettingDataMove = _createPanel<ObjModalSettingDataMove>(parent, false);
        ObjModalSettingDictionary = _createPanel<ObjModalSettingDictionary>(parent, false);
        ObjModalSettingIap = _createPanel<ObjModalSettingIap>(parent, false);
        ObjModalSettingInputCode = _createPanel<ObjModalSettingInputCode>(parent, false);
        ObjModalSettingNotice = _createPanel<ObjModalSettingNotice>(parent, false);
        ObjModalSettingRestore = _createPanel<ObjModalSettingRestore>(parent, false);
        ObjModalSettingSound = _createPanel<ObjModalSettingSound>(parent, false);
        ObjModalSettingSoundReadingMode = _createPanel<ObjModalSettingSoundReadingMode>(parent, false);
        ObjModalSettingSoundWritingMode = _createPanel<ObjModalSettingSoundWritingMode>(parent, false);
        ObjModalSettingViewUnitsSort = _createPanel<ObjModalSettingViewUnitsSort>(parent, false);
        ObjModalSettingVisual = _createPanel<ObjModalSettingVisual>(parent, false);
        ObjModalSettingVisualCustom = _createPanel<ObjModalSettingVisualCustom>(parent, false);
        ObjModalSns = _createPanel<ObjModalSns>(parent, false);

        // The stage dialog's best score and last date, and its gauge's, sit inside their labels, which
        // are hidden for a stage with none.
        _nestValueLabels(ObjModalSelectOption);
        _nestValueLabels((Component)_field(typeof(ObjModalSelectOption), "_objFillingMasterRate").GetValue(ObjModalSelectOption));
    }

    private static void _nestValueLabels(Component owner)
    {
        foreach (string label in new[] { "_bestScore", "_lastPlay" })
        {
            Component value = (Component)_field(owner.GetType(), label + "ValueLabel").GetValue(owner);
            value.transform.SetParent(((Component)_field(owner.GetType(), label + "Label").GetValue(owner)).transform, false);
        }
    }

    /// <summary>
    /// Each message box shows the ObjMsgBoxBase on its own object; both stay hidden until opened.
    /// </summary>
    private void _createMsgBoxes()
    {
        GameObject canvasMsgBox = _createObject("CanvasMsgBox", transform, true);
        Transform parent = canvasMsgBox.transform;

        ObjMsgBoxDataMoveDownload = _createChild<ObjMsgBoxDataMoveDownload>(parent, false);
        ObjMsgBoxDataMoveUpload = _createChild<ObjMsgBoxDataMoveUpload>(parent, false);
        ObjMsgBoxDefault = _createChild<ObjMsgBoxDefault>(parent, false);
        ObjMsgBoxEditRankingName = _createChild<ObjMsgBoxEditRankingName>(parent, false);
        ObjMsgBoxExamFreeFirstDate = _createChild<ObjMsgBoxExamFreeFirstDate>(parent, false);
        ObjMsgBoxExamStageContinue = _createChild<ObjMsgBoxExamStageContinue>(parent, false);
        ObjMsgBoxInGame = _createChild<ObjMsgBoxInGame>(parent, false);
        ObjMsgBoxInTutorial = _createChild<ObjMsgBoxInTutorial>(parent, false);
        ObjMsgBoxInformation = _createChild<ObjMsgBoxInformation>(parent, false);
        ObjMsgBoxMenuShortCut = _createChild<ObjMsgBoxMenuShortCut>(parent, false);
        ObjMsgBoxPurchaseInfo = _createChild<ObjMsgBoxPurchaseInfo>(parent, false);
        ObjMsgBoxPurchaseScreenColor = _createChild<ObjMsgBoxPurchaseScreenColor>(parent, false);
        ObjMsgBoxReview = _createChild<ObjMsgBoxReview>(parent, false);
        ObjMsgBoxReviewDescription = _createChild<ObjMsgBoxReviewDescription>(parent, false);
        ObjMsgBoxSimpleBottomMessage = _createChild<ObjMsgBoxSimpleBottomMessage>(parent, false);
        ObjMsgBoxSimpleMessage = _createChild<ObjMsgBoxSimpleMessage>(parent, false);
        ObjMsgBoxSlowMode = _createChild<ObjMsgBoxSlowMode>(parent, false);
        ObjMsgBoxSns = _createChild<ObjMsgBoxSns>(parent, false);

        // A box and the ObjMsgBoxBase it shows share one object, as in the
        // prefab, so hiding the base hides the box (CtrlTutorial waits on the box's own object).
        foreach (MonoBehaviour box in canvasMsgBox.GetComponentsInChildren<MonoBehaviour>(true))
        {
            FieldInfo baseField = _field(box.GetType(), "_msgBoxBase");
            if (null == baseField || box is ObjMsgBoxBase) continue;
            Component placeholderBase = (Component)baseField.GetValue(box);
            if (placeholderBase && placeholderBase.gameObject != box.gameObject) Destroy(placeholderBase.gameObject);
            baseField.SetValue(box, box.gameObject.AddComponent<ObjMsgBoxBase>());
        }

        // ObjMsgBoxBase fades with the CanvasFader and CanvasGroup on its own object.
        foreach (ObjMsgBoxBase box in canvasMsgBox.GetComponentsInChildren<ObjMsgBoxBase>(true))
        {
            if (null == box.GetComponent<CanvasGroup>())
            {
                box.gameObject.AddComponent<CanvasGroup>();
            }
            if (null == box.GetComponent<CanvasFader>())
            {
                box.gameObject.AddComponent<CanvasFader>();
            }
            // Each button of a box is an ObjMenuButton, whose label the box sets; the box is their button root,
            // which enables them again at each opening (closing disables them).
            foreach (UnityEngine.UI.Button button in box.GetComponentsInChildren<UnityEngine.UI.Button>(true))
            {
                if (null == button.GetComponent<ObjMenuButton>()) button.gameObject.AddComponent<ObjMenuButton>();
            }
            _field(typeof(ObjMenuBase), "_buttonRoot").SetValue(box, box.gameObject);
            box.gameObject.SetActive(false);
        }

        // The purchase-info box's text is a template: {0} the products owned, {1} the purchase log.
        ((TMPro.TMP_InputField)_field(typeof(ObjMsgBoxPurchaseInfo), "_inputField").GetValue(ObjMsgBoxPurchaseInfo)).text = "已购买的商品：\n{0}\n\n购买记录：\n{1}";
    }

    /// <summary>
    /// Each toggle group gets the option toggles its prefab holds: toggle i carries value i, enough
    /// for the longest option list (the screen colours).
    /// </summary>
    private void _createToggles()
    {
        const int toggleNum = 16;
        FieldInfo groupField = _field(typeof(ObjToggle), "_objToggleGroup");
        FieldInfo valueField = _field(typeof(ObjToggle), "_value");
        foreach (ObjToggleGroup group in GetComponentsInChildren<ObjToggleGroup>(true))
        {
            for (int i = 0; i < toggleNum; i++)
            {
                GameObject obj = _createObject("ObjToggle" + i, group.transform, true);
                obj.AddComponent<UnityEngine.UI.Toggle>();
                ObjToggle toggle = obj.AddComponent<ObjToggle>();
                groupField.SetValue(toggle, group);
                valueField.SetValue(toggle, i);
            }
        }
    }

    // =====================================================================
    // start-up

    private IEnumerator _startUp()
    {
        ObjLoadingIndicator.StartRateAnim(0f, 1f);
        yield return null;

        // Save data comes first; the controllers below read it in their Init.
        CtrlSaveData.CheckSaveDataEnv();
        CtrlSaveData.CacheSaveData();
        CtrlSaveData.SetBackupSaveData();
        yield return null;

        CtrlScreen.GetInstance().Init();
        CtrlSound.GetInstance().Init();
        CtrlTTS.GetInstance().Init();
        // The speech engine and Sharp emopar checks (their dates keep them from running every start).
        CtrlTTS.GetInstance().CheckPkg();
        CtrlTTS.GetInstance().IsCheckEmoparMessage();
        yield return null;

        CtrlQuestion.Init();
        // The word list can open from the title before any stage is chosen: stage 0's play info.
        CtrlQuestion.ResetStagePlayInfo(CtrlQuestion.CurrentStageIndex);
        _createMenuButtons();
        CtrlWritingMode.Init();
        CtrlWordDataHistory.Init();
        CtrlExploder.Init();
        CtrlTrail.GetInstance().Init();
        CtrlAnalytics.Init();
        CtrlRemoteConfig.GetInstance().Init();
        CtrlRankingBackend.Init();
        CtrlInputCode.Init();
        CtrlStorage.Init();
        yield return null;

        yield return ObjMenuViewUnits.InitScrollInstances();
        yield return ObjMenuResultDetail.InitScrollInstances();

        _isLoadFinish = true;
        _initTime = Time.realtimeSinceStartup;
        Debug.Log("GameSystem : load finish " + _initTime);

        // CtrlMenu opens the title (it waits on IsLoadFinish); the word pools go on meanwhile.
        CtrlMenu.GetInstance().ResetMenuStack(ObjMenuTitle);
        CtrlMenu.GetInstance().ChangeMenu(ObjMenuTitle, ObjMenuTitle, true);

        yield return _loadWords();
    }

    private IEnumerator _loadWords()
    {
        yield return CtrlWordEn.Init();
        yield return CtrlWordJp.Init();
        _isWordLoadFinish = true;
        Debug.Log("GameSystem : word load finish " + Time.realtimeSinceStartup);
    }

    // Leaving the app schedules the come-back reminders and the review-unlock notice, if notices are on.
    void OnApplicationQuit()
    {
        if (CtrlSaveData.LoadNotice()) CtrlLocalNotification.GetInstance().CreateSchedule();
    }

    // =====================================================================
    // slow motion

    /// <summary>
    /// Slows the game for the slow-motion length times durationRate (real time), unless the combo
    /// level is high enough to skip it.
    /// </summary>
    public void StartSlowMotion(float durationRate)
    {
        if (CtrlCombo.GetInstance().IsComboLevelDisableSlowMotion())
        {
            return;
        }
        _startSlowMotion(0f, _slowMotionDuration * durationRate);
    }

    /// <summary>
    /// The game-start slow motion: after delay seconds, slow for duration seconds (both real time).
    /// </summary>
    public void StartSlowMotionGameStart(float delay, float duration)
    {
        _startSlowMotion(delay, duration);
    }

    private void _startSlowMotion(float delay, float duration)
    {
        if (null != _coroutineSlowMotion)
        {
            StopCoroutine(_coroutineSlowMotion);
        }
        _coroutineSlowMotion = _slowMotion(delay, duration);
        StartCoroutine(_coroutineSlowMotion);
    }

    private IEnumerator _slowMotion(float delay, float duration)
    {
        if (0f < delay)
        {
            Time.timeScale = 1f;
            yield return new WaitForSecondsRealtime(delay);
        }
        Time.timeScale = _slowMotionTimeScale;
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
        _coroutineSlowMotion = null;
    }

    // =====================================================================
    // restore

    /// <summary>
    /// Runs the store's restore with the loading indicator up, then shows its result.
    /// </summary>
    public void OnClickButtonRestore()
    {
        if (null != _coroutineRestore)
        {
            return;
        }
        _coroutineRestore = _restore();
        StartCoroutine(_coroutineRestore);
    }

    private IEnumerator _restore()
    {
        CtrlIap iap = CtrlIap.GetInstance();
        ObjLoadingIndicator.SetActive(true);
        iap.ResetState();
        iap.RestorePurchases();
        while (CtrlIap.EState.Buy == iap.State)
        {
            yield return null;
        }
        ObjLoadingIndicator.SetActive(false);

        if (CtrlIap.EState.Finish == iap.State)
        {
            ObjMsgBoxSimpleMessage.Open(ObjMsgBoxSimpleMessage.EMessageIndex.ShopRestore);
        }
        else
        {
            ObjMsgBoxSimpleMessage.Open(ObjMsgBoxSimpleMessage.EMessageIndex.ShopRestoreError);
        }
        iap.ResetState();
        _coroutineRestore = null;
    }

    // =====================================================================
    // object creation

    private GameObject _createObject(string name, Transform parent, bool active)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent, false);
        obj.SetActive(active);
        return obj;
    }

    /// <summary>
    /// A child object named after the component type, carrying it.
    /// </summary>
    private T _createChild<T>(Transform parent, bool active) where T : Component
    {
        GameObject obj = _createObject(typeof(T).Name, parent, active);
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// A menu or modal: named after its type (CtrlMenu compares names), with the CanvasGroup and
    /// CanvasFader it fades with, and the Animator some of them require.
    /// </summary>
    private T _createPanel<T>(Transform parent, bool active) where T : ObjMenuBase
    {
        GameObject obj = _createObject(typeof(T).Name, parent, active);
        obj.AddComponent<CanvasGroup>();
        obj.AddComponent<CanvasFader>();
        obj.AddComponent<Animator>();
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// A private field of that type that the scene would have set.
    /// </summary>
    private static FieldInfo _field(System.Type type, string name)
    {
        return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
