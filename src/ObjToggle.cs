/*
 * Wraps one UI Toggle belonging to an ObjToggleGroup. On start it subscribes to the toggle's
 * changes, sets the label to the group's default color and gives an optional shiny effect a random
 * speed. Turning on notifies the group, which moves its marker and plays a sound keyed by Value,
 * and fades the label and icon to the active color. Turning off fades them back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ObjToggle : MonoBehaviour
{
    [SerializeField]
    private ObjToggleGroup _objToggleGroup;

    [SerializeField]
    private Image _image;

    /// <summary>
    /// アイコンのイメージ
    /// </summary>
    [SerializeField]
    private Image _iconImage = null;

    /// <summary>
    /// ラベルテキスト
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _labelTextMesh;

    public TextMeshProUGUI LabelTextMesh
    {
        get { return _labelTextMesh;}
        set { _labelTextMesh = value;}
    }

    /// <summary>
    /// 登録されている値
    /// それがけんさくモードの場合
    /// 上から０～
    /// </summary>
    [SerializeField]
    private int _value = -1;

    /// <summary>
    /// 登録されている値
    /// それがけんさくモードの場合
    /// 上から０～
    /// </summary>
    public int Value
    {
        get
        {
            return _value;
        }
    }

    [SerializeField]
    private _2dxFX_AL_Shiny_Reflect _shinyReflect;
    [SerializeField]
    private float _shinyReflectSpeedMin = 6f;
    [SerializeField]
    private float _shinyReflectSpeedMax = 10f;

    void Start()
    {
        var toggle = GetComponent<Toggle>();
        // The listener is added in Start, so changes to isOn made before Start runs are not
        // handled here.
        toggle.onValueChanged.AddListener((bool value) => OnValueChanged(value));

        // 文字色デフォルトに変更
        _labelTextMesh.color = _objToggleGroup.ToggleDefautFontColor;


        if (_shinyReflect)
        {
            // Each toggle draws its own speed, 6 to 10 by default, so items in a list shimmer out
            // of step.
            var speed = UnityEngine.Random.Range(_shinyReflectSpeedMin, _shinyReflectSpeedMax);
            _shinyReflect.gameObject.SetActive(true);
            _shinyReflect.AnimationSpeedReduction = speed;
        }


    }

    void OnValueChanged(bool value)
    {
        Toggle toggle = this.gameObject.GetComponent<Toggle>();

        if (value)
        {
            // Value is passed through the group to choose the toggle sound; it keeps its default
            // of -1 if not set in the inspector.
            _objToggleGroup.SetOnToggle(toggle, this);
            _objToggleGroup.FadeInToggleLabel(_labelTextMesh);
            if (_iconImage)
            {
                _objToggleGroup.FadeInToggleImage(_iconImage);
            }
        }
        else
        {
            _objToggleGroup.SetOffToggle(toggle, this);
            _objToggleGroup.FadeOutToggleLabel(_labelTextMesh);
            if (_iconImage)
            {
                _objToggleGroup.FadeOutToggleImage(_iconImage);
            }
        }

    }

    /// <summary>
    /// Only fades the label to the active color; it neither notifies the group nor plays a sound.
    /// </summary>
    public void firstSelect()
    {
        _objToggleGroup.FadeInToggleLabel(_labelTextMesh);
    }
}
