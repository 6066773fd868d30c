/*
 * Spawns a batch of pooled trail objects that travel from a start point to a target world
 * position, and shapes their paths by one of four patterns. Create advances the chain level, picks
 * a start point in viewport space and converts it to world space, may pick a random pattern, and
 * then dispatches to a pattern builder. The alignment and slide builders give each trail one
 * waypoint, while the snake builders give each trail a zigzag chain of waypoints. Each trail is
 * taken from the Pool that Init prepared. Trails are started with the iTween ease type through
 * MoveStart, or with the DOTween ease through MoveStartDOTween for the snake patterns. The trails
 * from the latest Create stay in CreateObjTrails until the next call clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// CtrlTrail
/// </summary>
public class CtrlTrail : MonoBehaviour
{
    //軌跡の生成数の上限
    public const int kTrailCountMax = 30;

    /// <summary>
    /// 軌跡プレハブ
    /// </summary>
    [SerializeField]
    private ObjTrail _prefabObjTrail;

    /// <summary>
    /// 軌跡1本自体の移動時間
    /// </summary>
    [SerializeField]
    private float _duration = 1.0f;
    /// <summary>
    /// 軌跡1本自体の描く軌跡の形
    /// </summary>
    [SerializeField]
    private iTween.EaseType _easeType = iTween.EaseType.easeOutCubic;
    /// <summary>
    /// 軌跡の生成数
    /// </summary>
    [SerializeField]
    private int _trailCount = 10;
    /// <summary>
    /// 軌跡の発射位置の割合(画面下部)
    /// </summary>
    [SerializeField]
    private float _startPosYPattern0 = 0.35f;
    /// <summary>
    /// 軌跡の発射位置の割合(画面上部)
    /// </summary>
    [SerializeField]
    private float _startPosYPattern1 = 0.8f;

    [SerializeField]
    private float _dist;
    /// <summary>
    /// This depth is written into the target, the start and the waypoints, so every path point lies
    /// at the same z.
    /// </summary>
    [SerializeField]
    private float _trailPosZ;

    /// <summary>
    /// 大蛇パターンの中継点の位置の割合
    /// </summary>
    [SerializeField]
    private float[] _patternSnakeEaseWaypointRates;
    /// <summary>
    /// This is a scratch array that each snake build overwrites with base points along the
    /// start-to-target line. It must hold at least as many elements as
    /// _patternSnakeEaseWaypointRates, or the build throws.
    /// </summary>
    [SerializeField]
    private Vector3[] _patternSnakeEaseWaypointPoss;
    /// <summary>
    /// These two fields give the range of the random sideways offset for each snake waypoint.
    /// </summary>
    [SerializeField]
    private float _patternSnakeEaseWaypointWideMin;
    [SerializeField]
    private float _patternSnakeEaseWaypointWideMax;

    /// <summary>
    /// ターゲット座標と発射位置のX座標が近すぎると判定する閾値
    /// </summary>
    [SerializeField]
    private float _targetPosThresholdValue = 0.1f;
    /// <summary>
    /// 近すぎる場合にズラス量
    /// </summary>
    [SerializeField]
    private float _targetPosCorrectionValue = 0.1f;

    /// <summary>
    /// 整列パターンの中継点のターゲットからの距離
    /// </summary>
    [SerializeField]
    private float _patternAlignmentRadius = 2.0f;
    /// <summary>
    /// スライドパターンのタテ位置の軌跡同士の間隔
    /// </summary>
    [SerializeField]
    private float _patternSlideWidthInterval = 0.5f;

    /// <summary>
    /// 大蛇パターンのイージング
    /// </summary>
    [SerializeField]
    private DG.Tweening.Ease _patternSnakeEaseType = DG.Tweening.Ease.InOutCirc;

    /// <summary>
    /// 操作パターン
    /// </summary>
    public enum Pattern
    {
        /// <summary>
        /// In auto mode the pattern is cast from Random.Range(0, 3), whose integer maximum is
        /// exclusive. That yields only values 0 to 2, so kSnakeWave is reached only when set in the
        /// inspector.
        /// </summary>
        kAlignment = 0,
        kSlide = 1,
        kSnake = 2,
        kSnakeWave = 3,
    }

    /// <summary>
    /// 作成した軌跡オブジェクトリスト
    /// </summary>
    private List<ObjTrail> _createObjTrails = new List<ObjTrail>();
    /// <summary>
    /// 作成した軌跡オブジェクトのリスト
    /// </summary>
    public List<ObjTrail> CreateObjTrails
    {
        // This returns the live list. Each Create clears and refills it, and an entry is null
        // whenever the pool gave no instance.
        get { return _createObjTrails; }
    }

    /// <summary>
    /// 開始座標
    /// </summary>
    private Vector3 _startPos;
    /// <summary>
    /// ターゲット座標
    /// </summary>
    private Vector3 _targetPos;
    /// <summary>
    /// 開始座標のビューポート座標
    /// </summary>
    private Vector3 _startViewPortPos;
    /// <summary>
    /// ターゲット座標のビューポート座標
    /// </summary>
    private Vector3 _targetViewPortPos;
    /// <summary>
    /// 生成パターン
    /// </summary>
    [SerializeField]
    private Pattern _patternType;
    /// <summary>
    /// 自動で生成パターンを切り替える
    /// </summary>
    [SerializeField]
    private bool _autoPatternCalculate = false;
    /// <summary>
    /// 自動で開始位置を切り替える
    /// </summary>
    [SerializeField]
    private bool _autoStartPosCalculate = false;
    /// <summary>
    /// パターン生成の基準位置
    /// </summary>
    private Vector3 _baseCenterViewPortPos;
    /// <summary>
    /// 画面上部から座標を作成しない
    /// </summary>
    private bool _forceUnder = false;

    //コンボ最大値
    public const int ChainLevelMax = 9;
    /// <summary>
    /// コンボ数.
    /// </summary>
    private int _chainLevel = -1;
    /// <summary>
    /// 現在のコンボ数.
    /// </summary>
    public int ChainLevel
    {
        // The level starts at -1, so the first Create raises it to 0.
        get { return _chainLevel; }
        set { _chainLevel = value; }
    }

    /// <summary>
    /// 生成数量
    /// </summary>
    public int TrailCount
    {
        set { _trailCount = value; }
        get { return _trailCount; }
    }

    static private CtrlTrail _instance = null;
    static public CtrlTrail GetInstance()
    {
        if (_instance == null)
        {
            // The instance is looked up once by the GameObject name "CtrlTrail" and then cached.
            _instance = GameObject.Find("CtrlTrail").GetComponent<CtrlTrail>();
        }
        return _instance;
    }


    /// <summary>
    /// This holds the most recent snake path, which is kept only for OnDrawGizmos to draw.
    /// </summary>
    private Vector3[] _debugPaths;

    /// <summary>
    /// 初期処理
    /// </summary>
    public void Init()
    {
        // The pool instances are pre-generated under this transform. _createPrefab later looks the
        // pool up by the same prefab, so this must run before Create.
        Pool.PreGeneration(
            _prefabObjTrail.gameObject,
            transform);
    }

    /// <summary>
    /// 動作パターンがランダムの場合
    /// </summary>
    private void _calculateAutoPatternType()
    {
        int patternIndex = 0;

        //自動の場合
        if (_autoPatternCalculate)
        {
            //ランダムで値を取得する
            patternIndex = Random.Range(0, 3);
            _patternType = (Pattern)patternIndex;
        }
    }

    /// <summary>
    /// 軌跡を作成
    /// </summary>
    /// <param name="pos">対象の場所.</param>
    /// <param name="forceUnder">画面上部に生成しないフラグ.</param>
    public void Create(Vector3 pos, bool forceUnder = false)
    {
        // The chain level cycles from 0 to 9, and a Create at level 9 wraps it back to 0.
        ChainLevel++;
        if(ChainLevelMax < ChainLevel)
        {
            ChainLevel = 0;
        }

        //前回作成した軌跡のリストをクリア
        _createObjTrails.Clear();
        // The flag is stored in a field because _createStartPos reads it rather than taking it as
        // an argument.
        _forceUnder = forceUnder;

        //ターゲット座標
        _targetPos = pos;
        _targetPos.z = _trailPosZ;

        //開始座標の作成
        _startPos = _createStartPos();

        //ランダムパターンの場合
        _calculateAutoPatternType();

        //作成処理の実行
        _createByPatternType(_patternType);
    }

    /// <summary>
    /// 軌跡を作成する処理
    /// </summary>
    ///
    /// <param name="startPos">開始位置の座標</param>
    /// <param name="duration">移動時間</param>
    /// <param name="centerPos">中継点の座標</param>
    private ObjTrail _create(Vector3 startPos, float duration, Vector3 centerPos)
    {
        // The path has three points: the start, the given waypoint and the target.
        Vector3[] paths = { _startPos, centerPos, _targetPos };
        return _create(_startPos, _duration, paths);
    }

    /// <summary>
    /// 軌跡を作成する処理
    /// </summary>
    ///
    /// <param name="startPos">開始位置の座標</param>
    private ObjTrail _createPrefab(Vector3 startPos)
    {
        //軌跡オブジェクトの取得
        Pool pool = Pool.GetObjectPool(_prefabObjTrail.gameObject);
        GameObject objTrail = pool.GetInstance(this.transform, startPos);
        // When the pool hands out no instance, null is returned, and the callers pass it on.
        if (!objTrail)
        {
            return null;
        }

        //軌跡コンポーネントの取得
        return objTrail.GetComponent<ObjTrail>();
    }

    /// <summary>
    /// 軌跡を作成する処理
    /// </summary>
    private ObjTrail _create(Vector3 startPos, float duration, Vector3[] paths)
    {
        //軌跡オブジェクトの取得
        ObjTrail trail = _createPrefab(startPos);
        if (!trail)
        {
            return null;
        }

        //軌跡の移動処理を開始する
        trail.MoveStart(duration, paths, _easeType);
        return trail;
    }

    /// <summary>
    /// DOTweenで移動する軌跡を作成する
    /// </summary>
    private ObjTrail _createByPatternTypeSnake(Vector3 startPos, float duration, Vector3[] paths)
    {
        //軌跡オブジェクトの取得
        ObjTrail trail = _createPrefab(startPos);
        if (!trail)
        {
            return null;
        }
        //軌跡の移動処理を開始する
        trail.MoveStartDOTween(duration, paths, _patternSnakeEaseType);
        return trail;
    }

    /// <summary>
    /// 登録された軌跡(プレハブ)の開始位置生成処理
    /// 上部下部の場所を決める
    /// </summary>
    /// <returns>開始ポジション.</returns>
    private Vector3 _createStartPos()
    {
        //座標取得
        if (_autoStartPosCalculate)
        {
            // Auto mode reuses the previous call's target viewport position, because
            // _targetViewPortPos is refreshed only after this line. On the first call it is still
            // a zero vector.
            _startViewPortPos = _targetViewPortPos;
        }
        else
        {
            // The start x is random across the screen width, and y begins at the lower ratio.
            // Unless forceUnder is set, a coin flip from Random.Range(0, 2) moves it to the upper
            // ratio.
            _startViewPortPos = new Vector3(Random.Range(0.0f, 1.0f), _startPosYPattern0, 0.0f);
            if (!_forceUnder)
            {
                int startPosPattern = Random.Range(0, 2);
                if (startPosPattern != 0)
                {
                    _startViewPortPos.y = _startPosYPattern1;
                }
            }
        }

        // ターゲット座標をビューポート座標に変換
        _targetViewPortPos = Camera.main.WorldToViewportPoint(_targetPos);

		// ターゲットのx座標に近すぎる場合は開始位置をずらす
		float startDiffX = _startViewPortPos.x - _targetViewPortPos.x;
		// For example, a start x of 0.42 and a target x of 0.45 give a difference of -0.03. That
		// is inside the 0.1 threshold, so the start x moves away from the target to 0.32.
		if (_targetPosThresholdValue > Mathf.Abs(startDiffX))
		{
			if (0.0f > startDiffX)
			{
				_startViewPortPos.x -= _targetPosCorrectionValue;
			}
			else
			{
				_startViewPortPos.x += _targetPosCorrectionValue;
			}
		}

		// ビューポート座標をワールド座標に変換
		Vector3 startWorldPos = Camera.main.ViewportToWorldPoint(_startViewPortPos);
		// The viewport z of 0 is used as the camera distance during conversion, and then the depth
		// is replaced by the shared trail z.
		startWorldPos.z = _trailPosZ;
		return startWorldPos;
	}

    /// <summary>
    /// パターン別の作成処理
    /// </summary>
    /// <param name="patternType">動作パターン.</param>
    private void _createByPatternType(Pattern patternType)
    {
        switch (patternType)
        {
            //整列
            case Pattern.kAlignment:
                _createByPatternTypeAlignment();
                break;

                //スライド
            case Pattern.kSlide:
                _createByPatternTypeSlide();
                break;

                //大蛇
            case Pattern.kSnake:
                _createByPatternTypeSnake(false);
                break;

                //大蛇(WAVE)
            case Pattern.kSnakeWave:
                _createByPatternTypeSnake(true);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// パターン生成の基準座標の算出
    /// </summary>
    private void _calculateMidpointBasedCoordinate()
    {
        // 作成する開始基準位置を求める
        _baseCenterViewPortPos.x = UnityEngine.Random.Range(0.0f, 1.0f);
        _baseCenterViewPortPos.y = 1.0f;

        // The base y sits on the screen edge opposite the target: the top (1.0) by default, or the
        // bottom (0.0) when the target is in the upper half.
        if (_targetViewPortPos.y > 0.5f)
        {
            _baseCenterViewPortPos.y = 0.0f;
        }
    }

    /// <summary>
    /// 整列パターンの処理
    /// </summary>
    private void _createByPatternTypeAlignment()
    {
        //基準座標の算出
        _calculateMidpointBasedCoordinate();

        for (int count = 0; count < _trailCount; count++)
        {
            Vector3 centerPos = new Vector3(0.0f, 0.0f, 0.0f);
            // The angles step by 45 degrees, plus 15, and are turned by 180 degrees when the
            // target is in the right half. For example, count 2 gives 105 degrees, or 285 degrees.
            // With more than 8 trails the angles repeat.
            float angle = count * 45.0f;
            if (0.5f < _targetViewPortPos.x)
            {
                angle += 180.0f;
            }

            //ちょっと角度をずらす
            angle += 15.0f;

            // The waypoint is derived from the target, the angle and _patternAlignmentRadius, so
            // every trail bends around the target.
            centerPos = Utility.GetCenter2RotPos(_targetPos, angle, _patternAlignmentRadius);
            centerPos.z = _trailPosZ;

            ObjTrail trail = _create(_startPos, _duration, centerPos);
            _createObjTrails.Add(trail);
        }
    }

    /// <summary>
    /// スライドパターンの処理
    /// </summary>
    private void _createByPatternTypeSlide()
    {
        //基準座標の算出
        _calculateMidpointBasedCoordinate();

        for (int count = 0; count < _trailCount; count++)
        {
            Vector3 centerPos = new Vector3(0.0f, 0.0f, 0.0f);
            // The offset grows per trail and pushes away from the screen centre. With a base x of
            // 0.3 and an interval of 0.5, the waypoint x values are 0.3, -0.2, -0.7 and so on.
            float slideWidth = count * _patternSlideWidthInterval;

            //Xが0.5より左の場合はマイナス以外はプラス
            if (_baseCenterViewPortPos.x < 0.5f)
            {
                centerPos.x = _baseCenterViewPortPos.x - slideWidth;
            }
            else
            {
                centerPos.x = _baseCenterViewPortPos.x + slideWidth;
            }
            centerPos.y = _baseCenterViewPortPos.y;
            centerPos.z = _trailPosZ;

            ObjTrail trail = _create(_startPos, _duration, centerPos);
            _createObjTrails.Add(trail);
        }
    }

    /// <summary>
    /// 大蛇パターンの処理
    /// </summary>
    private void _createByPatternTypeSnake(bool wave)
    {
        //開始位置からターゲットへのベクトルを取得
        Vector3 toTarget = _targetPos - _startPos;
        float length = toTarget.magnitude;

        //正規化(長さが1になる)
        Vector3 direction = toTarget / length;

        //開始と目標の間の角度を取得
        float betweenAngle = Utility.Get2PointBetweenAngle(_startPos, _targetPos);

        // セグメントパスを計算
        int trailIndex = 0;
        int waypointIndex = 0;

        // Each rate places a base point that fraction of the way along the line. For example, a
        // rate of 0.5 on a length of 10 lands 5 units from the start.
        for (waypointIndex = 0; waypointIndex < _patternSnakeEaseWaypointRates.Length; waypointIndex++)
        {
            //進行度取得
            float rateMovement = _patternSnakeEaseWaypointRates[waypointIndex];

            //開始位置から割合分進めた位置
            Vector3 movementValue = direction * (rateMovement * length);
            //中継点の基準座標
            _patternSnakeEaseWaypointPoss[waypointIndex] =
                _startPos + movementValue;
        }

        //正規化方向は-1か+1どちらに進むか決まる
        float startDirectionScale = -1.0f;
        // Random.Range(0, 2) returns 0 or 1, so the first side is chosen with even odds.
        if (0 < UnityEngine.Random.Range(0, 2))
        {
            startDirectionScale = 1.0f;
        }
        float localDirectionScale = startDirectionScale;

        for (trailIndex = 0; trailIndex < _trailCount; trailIndex++)
        {
        	//WAVEでない場合は毎回同じ向きから始める
            if (!wave)
            {
                // Without wave, every trail starts on the same side. With wave, the side carries
                // over from the previous trail, so when the waypoint count is odd, consecutive
                // trails start on alternating sides.
                localDirectionScale = startDirectionScale;
            }

            //経路
            Vector3[] paths = new Vector3[_patternSnakeEaseWaypointRates.Length + 2];
            //ギズモ表示用
            _debugPaths = paths;
            paths[0] = _startPos;

            //仲介位置
            //新たに仲介点の算出
            paths[_patternSnakeEaseWaypointRates.Length + 1] = _targetPos;
            for (waypointIndex = 0;
                 waypointIndex < _patternSnakeEaseWaypointRates.Length;
                 waypointIndex++)
            {
                //どこの幅にするか
                float distance =
                    UnityEngine.Random.Range(_patternSnakeEaseWaypointWideMin, _patternSnakeEaseWaypointWideMax);

                //角度分どっちに振ってるか
                float slideAngle = betweenAngle + (90.0f * localDirectionScale);

                paths[waypointIndex + 1] = Utility.GetCenter2RotPos(
                    _patternSnakeEaseWaypointPoss[waypointIndex],
                    slideAngle,
                    distance);

                //左右入れ替え
                localDirectionScale *= -1.0f;
            }

            //軌跡を作成
            ObjTrail trail = _createByPatternTypeSnake(_startPos, _duration, paths);
            // The snake trails use DOTween with _patternSnakeEaseType instead of the iTween ease
            // type.
            _createObjTrails.Add(trail);
        }
    }

    //エディターのギズモを表示
    [SerializeField]
    private float _debugAngle = 90.0f;
    [SerializeField]
    private float _debugDistance = 1.0f;
    /// <summary>
    /// Red spheres mark the last snake path. A green sphere marks the point derived from the first
    /// path point using the debug angle and distance.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        //点の大きさ
        float gizmosRadius = 0.5f;

        if (null == _debugPaths)
        {
            return;
        }
        // Nothing is drawn until a snake path has been built.
        if (1 > _debugPaths.Length)
        {
            return;
        }

        //表示
        for (int count0 = 0; count0 < _debugPaths.Length; count0++)
        {
            Gizmos.DrawWireSphere(_debugPaths[count0], gizmosRadius);
        }

        Vector3 centerPoint =
                Utility.GetCenter2RotPos(_debugPaths[0], _debugAngle, _debugDistance);

        //確認用の円
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(centerPoint, gizmosRadius);
    }

}
