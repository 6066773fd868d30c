/*
 * Draws a score-history line chart. Create pulls the stage score history from the question
 * controller and turns it into points scaled to a fixed area. It then places delayed, animated
 * value labels above each point and has the first trail object draw a line through them. Points
 * live in a static 21-slot array whose labels are instantiated in Awake. Hide toggles the panel
 * while keeping the data, but only between Create and Clear.
 */
using UnityEngine;

using TextFx;

/// <summary>
/// CtrlChart 
/// </summary>
public class CtrlChart : MonoBehaviour {

	public static CtrlChart GetInstance()
	{
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().CtrlChart;
        }

		return _instance;
	}

    /// <summary>
    /// One chart slot holds the raw score and its ratio to the current maximum. It also holds the
    /// position relative to this object and in world space, plus the cached label object, its
    /// RectTransform and its text component.
    /// </summary>
    public struct ChartPoint
    {
        public int baseValue;
        public float rateValue;
        public Vector3 localPos;
        public Vector3 worldPos;
        public GameObject chartValueText;
        public RectTransform chartValueTextPos;
        public TextFxTextMeshProUGUI textObj;
    };

    //前回の 最大１９　+ 今回　で　+1

    private static ChartPoint[] _chartPoints = new ChartPoint[20 + 1];

    [SerializeField]
    private ObjChartTrail[] _objChartTrailArray;
    private int _displayPointNum;



    //chartRow

    public const int CHART_ROW_NUM = 20;




    [SerializeField]
    private GameObject _canvasModal;
    [SerializeField]
    private GameObject _objChartPanel;

    [SerializeField]
    private GameObject _rootValueText;
    [SerializeField]
    private GameObject _prefabChartValueText;


    private bool _isActive = false;
    private bool _isHiding = false;





    /// <summary>
    /// Stays at -1 until a data pass sets it to the largest nonnegative score.
    /// </summary>
    private int _baseValueMax = -1;

    [SerializeField]
    private float _chartValueTextPosYOffset = 50f;

    [SerializeField]
    private float _chartValueTextDelayBase = 1f;
    [SerializeField]
    private float _chartValueTextDelayAdd = 0.1f;


    [SerializeField]
    private float _chartAreaWidth = 5f;
    [SerializeField]
    private float _chartAreaHeight = 3f;






    private static CtrlChart _instance = null;


    void Awake() 
    {
        _initChartPoint();
    }

    /// <summary>
    /// Does nothing unless Create has run and Clear has not. It also does nothing when the
    /// requested state already holds.
    /// </summary>
    public void Hide(bool hide)
    {
        // 表示中のみ可能
        if(!_isActive)
        {
            return;
        }

        // すでにもう同じ状態ならﾘﾀｰﾝ
        if (_isHiding && hide)
        {
            return;
        }

        // すでにもう同じ状態ならﾘﾀｰﾝ
        if (!_isHiding && !hide)
        {
            return;
        }

        // 非表示にする場合でチャートが非表示の場合は処理しない
        if (!_objChartPanel.activeSelf && hide)
        {
            // Skipping here leaves _isHiding false, so a following Hide(false) also returns early.
            return;
        }

        // チャートのUIを表示...データは保持されている
        _objChartPanel.SetActive(!hide);
        // Deactivates this object too. _isActive stays true, so the chart can be shown again
        // without rebuilding.
        gameObject.SetActive(!hide);

        _isHiding = hide;
    }


    /// <summary>
    /// The array is static, so each Awake reinstantiates all 21 labels and replaces the references
    /// that every instance reads.
    /// </summary>
    private void _initChartPoint()
    {
        for (int i = 0; i < _chartPoints.Length; i++)
        {
            _chartPoints[i].baseValue = -1;
            _chartPoints[i].rateValue = 0f;
            _chartPoints[i].localPos = Vector3.zero;
            _chartPoints[i].worldPos = Vector3.zero;
        }

        GameObject _objSpace = _rootValueText;


        for (int i = 0; i < _chartPoints.Length; i++)
        {
            GameObject _valueText = Instantiate(_prefabChartValueText, Vector3.zero, Quaternion.identity , _objSpace.transform);
            _chartPoints[i].textObj = _valueText.GetComponent<TextFxTextMeshProUGUI>();
            _valueText.SetActive(false);
            _chartPoints[i].chartValueText = _valueText;
            _chartPoints[i].chartValueTextPos = _valueText.GetComponent<RectTransform>();
        }


    }



    /// <summary>
    /// baseDatas must hold at most 20 nonnegative values, because slot 0 is left-side padding and
    /// there are 21 slots. Negative entries are skipped. Example: [10, -1, 40, 20] gives points 0,
    /// 10, 40, 20 with max 40.
    /// </summary>
    private void _createDataChartPoint(int[] baseDatas)
    {

        int _work = 0;

        int _dataNum = 0;

        //最初は周りに余分に空白を開けるためnullデータを入れておく
        _chartPoints[_dataNum].baseValue = 0;

        _dataNum += 1;
        _baseValueMax = -1;

        for (_work = 0; _work < baseDatas.Length; _work++)
        {
            int _value = baseDatas[_work];
            if(0 > _value){
                continue;
            }

            //最大値を更新する
            if (_baseValueMax < _value)
            {
                _baseValueMax = _value;
            }
            _chartPoints[_dataNum].baseValue = _value;
            _dataNum += 1;
        }

        // Continuing the example: 4 points over width 5 gives a spacing of 5/3. The x values
        // become 0, 1.67, 3.33 and 5, and the rates 0, 0.25, 1 and 0.5 give heights of 0, 0.75, 3
        // and 1.5 at height 3.
        _displayPointNum = _dataNum;

        //１データの間隔幅
        float _intervalWidth = _chartAreaWidth/ (_displayPointNum - 1);

        //レート値
        for (_work = 0; _work < _dataNum; _work++)
        {
            float _baseValue = (float)(_chartPoints[_work].baseValue);

            // When all scores are 0 the max is 0. Forcing the rate to 0 avoids dividing by zero
            // and keeps every point on the baseline.
            if (_baseValueMax == 0)
            {
                _chartPoints[_work].rateValue = 0;
            }
            else
            {
                _chartPoints[_work].rateValue = _baseValue / (float)_baseValueMax;
            }


            _chartPoints[_work].localPos.x = _intervalWidth * _work;
            _chartPoints[_work].localPos.y = _chartPoints[_work].rateValue * _chartAreaHeight;

            // Adds only this object's position, so its rotation and scale do not affect the
            // points.
            _chartPoints[_work].worldPos = _chartPoints[_work].localPos + gameObject.transform.position;


        }

    }


    /// <summary>
    /// Hides all 21 labels, including slots past the current point count that an earlier, longer
    /// chart may have left visible.
    /// </summary>
    private void _clearChartValueTexts()
    {
        for (int i = 0; i < _chartPoints.Length; i++)
        {
            //非表示にする
            GameObject _valueText = _chartPoints[i].chartValueText;
            _valueText.SetActive(false);
        }

    }

    public void Create()
    {
        _isActive = true;

        int[] _stageScoreList = CtrlQuestion.GetInstance().GetStagePlayInfoScoreHistory();

        ObjChartTrail _trail = this._objChartTrailArray[0];

        _createDataChartPoint(_stageScoreList);

        // Copies only the used slots, so stale points from a longer earlier history do not reach
        // the trail.
        Vector3[] _worldPos = new Vector3[_displayPointNum];
        for (int i = 0; i < _displayPointNum; i++)
        {
            _worldPos[i] = _chartPoints[i].worldPos;
        }


        _canvasModal.SetActive(true);
        _objChartPanel.SetActive(true);

        //初期化しておく
        _clearChartValueTexts();


        for (int i = 0; i < _displayPointNum; i++)
        {


            //点打ちされる場所にtextを表示させる

            GameObject _valueText = _chartPoints[i].chartValueText;

            // The padding slot and any real score of 0 both get no label.
            if (_chartPoints[i].baseValue == 0)
            {
                _valueText.SetActive(false);
            }
            else
            {
                //点数を設定する
                _chartPoints[i].textObj.text = string.Format("{0}", _chartPoints[i].baseValue);


                // Example: with base 1 and step 0.1, the label at index 3 starts after 1.3
                // seconds, so labels appear left to right.
                float _delay = _chartValueTextDelayBase + (_chartValueTextDelayAdd * i);

                _valueText.SetActive(true);
                _chartPoints[i].textObj.AnimationManager.ResetAnimation();
                _chartPoints[i].textObj.AnimationManager.PlayAnimation( _delay ,0 );

                _chartPoints[i].chartValueTextPos.position = RectTransformUtility.WorldToScreenPoint(Camera.main, _chartPoints[i].worldPos);

                // Projects the point through the main camera and lifts the label by
                // _chartValueTextPosYOffset screen pixels.
                Vector3 _screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, _chartPoints[i].worldPos);
                _screenPos.y += _chartValueTextPosYOffset;
                _chartPoints[i].chartValueTextPos.position = _screenPos;



            }


        }


        // The trail receives the padding point first, so the line starts on the baseline at the
        // left.
        _trail.Play(_worldPos, 1f);

    }






    /// <summary>
    /// Labels are not hidden here. The next Create hides all of them before showing new ones.
    /// </summary>
    public void Clear()
    {

        _isActive = false;

        ObjChartTrail _trail = this._objChartTrailArray[0];

        _trail.Clear();

        _canvasModal.SetActive(false);
        _objChartPanel.SetActive(false);



    }





}
