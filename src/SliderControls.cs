/*
 * Base slider widget. Pressing or dragging on the button moves a knob between two local x limits
 * and turns its position into a value from 0 to 1. That value is shown either as a label from a
 * list, optionally localized, or as a percentage. Subclasses override DoSliderAction to react to
 * the user and RefreshState to resync on re-enable. They set the knob from code with
 * SetKnobToIndex or SetKnobToRatio, which need Start to have run first because it caches the knob
 * transform and slider length.
 */
using UnityEngine;

public class SliderControls : MonoBehaviour {
    [SerializeField]
    GameObject sliderKnob;
    [SerializeField]
    SpriteText valueText;
    [SerializeField]
    string[] valueEnumeration;
    [SerializeField]
    float knobLimitLeft;
    [SerializeField]
    float knobLimitRight;
    [SerializeField]
    bool localizeSliderValues;

    UIButton button;
    Camera  guiCamera;
    Transform knobTransform;
    Vector3 originalLocalKnobPosition = Vector3.zero;
    int    sliderIndex;
    float sliderValue;
    float sliderLength;

    bool sliderInitialized;

    protected string[] ValueEnumerations {
        get { return valueEnumeration; }
        set { valueEnumeration = value; }
    }

    public int SliderIndex {
        get { return sliderIndex; }
    }

    public float SliderValue {
        get { return sliderValue; }
    }

    /// <summary>
    /// Runs after every user press or drag, but not when the knob is set from code.
    /// </summary>
    virtual protected void DoSliderAction() {
        ;
    }

    /// <summary>
    /// OnEnable calls this only after Start has run, because before that the knob transform and
    /// camera are unset.
    /// </summary>
    virtual protected void RefreshState() {
        ;
    }

    /// <summary>
    /// Re-resolves the label shown for the current value without moving the knob.
    /// </summary>
    public void Relocalize() {
        UpdateSliderIndex();
    }

    // Use this for initialization
    protected void Start()
    {
        GetComponent<UIButton>().scriptWithMethodToInvoke = this;
        AssertUtility.IsValid(sliderKnob, gameObject, "sliderKnob");

        button = GetComponent<UIButton>();
        AssertUtility.IsValid(button, gameObject, "button");

        AssertUtility.IsValid(valueText, gameObject, "valueText");

        IUIObject iuiObject = (IUIObject) GetComponent(typeof(IUIObject));
        iuiObject.AddInputDelegate(SliderInputDelegate); 

        originalLocalKnobPosition = sliderKnob.transform.localPosition;
        knobTransform = sliderKnob.transform; 
        // Example: limits of -100 and 100 give a length of 200, the distance between them.
        sliderLength = Mathf.Abs(knobLimitLeft) + Mathf.Abs(knobLimitRight);

        guiCamera = MainGameLogic.FindGuiCamera();

        sliderInitialized = true;
    }

    protected void SetKnobToIndex(int index) {
        // Indices are spread evenly over the track: with 5 labels, index 2 gives 2 / 4 = 0.5.
        float ratio = Mathf.Clamp((float)index, 0.0f, valueEnumeration.Length - 1.0f) / (valueEnumeration.Length - 1.0f);
        SetKnobToRatio(ratio);
    }

    protected void SetKnobToRatio(float ratio) {
        sliderValue = Mathf.Clamp(ratio, 0.0f, 1.0f);

        // Example: a ratio of 0.5 with limits -100 and 100 puts the knob at -100 + 200 * 0.5 = 0.
        float knobPosition = knobLimitLeft + (sliderLength * sliderValue);

        knobTransform.localPosition = new Vector3(knobPosition,
                                                  knobTransform.localPosition.y,
                                                  knobTransform.localPosition.z);
        UpdateSliderIndex();
    }

    void OnEnable() {
        if (sliderInitialized) {
            RefreshState();
        }
    }

    void MoveSliderKnob() {
        UpdateSlider();
    }

    void UpdateSliderIndex() {
        if (valueEnumeration.Length > 0) {
            // Each label owns an equal slice: with 4 labels, a value of 0.6 gives floor(0.6 /
            // 0.25) = 2. The clamp keeps a value of 1.0 on the last label instead of index 4.
            float slice = 1.0f / valueEnumeration.Length;
            sliderIndex = Mathf.Clamp(Mathf.FloorToInt(sliderValue / slice), 0, valueEnumeration.Length - 1);

            if (localizeSliderValues) {
                Localizer.Instance.Resolve(valueEnumeration[sliderIndex], ref valueText);
            } else {
                valueText.Text = valueEnumeration[sliderIndex];
            }
        } else {
            // Without labels the value is shown as a whole percentage, so 0.456 becomes "46%".
            valueText.Text = (sliderValue * 100.0f).ToString("F0") + "%";
        }
    }

    void UpdateSlider() {
        // The knob first jumps to the pointer in world space; the lines below then reset y and z
        // to the rest position, so only local x follows the pointer.
        Vector3 mousePos = guiCamera.ScreenToWorldPoint(Input.mousePosition);
        knobTransform.position = mousePos;

        Vector3 knobPosition = knobTransform.localPosition;

        // Limit vertical movement.
        knobPosition.y = originalLocalKnobPosition.y;
        knobPosition.z = originalLocalKnobPosition.z;
        knobTransform.localPosition = knobPosition;

        // Get slider ratio
        float value = knobTransform.localPosition.x - knobLimitLeft;
        // The value is measured from the left limit and clamped before the knob itself is clamped,
        // so a pointer past either end still gives exactly 0 or 1.
        value = Mathf.Clamp(value, 0.0f, sliderLength);
        sliderValue = Mathf.Clamp(value / sliderLength, 0.0f, 1.0f); 

        UpdateSliderIndex();

        Vector3 knobPositionClamped = knobTransform.localPosition;
        knobPositionClamped.x = Mathf.Clamp(knobPositionClamped.x, knobLimitLeft, knobLimitRight);
        knobTransform.localPosition = knobPositionClamped;
    }

    void SliderInputDelegate(ref POINTER_INFO ptr) {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
            UpdateSlider();
            DoSliderAction();
        }

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
            UpdateSlider();
            DoSliderAction();
        }
    }
}
