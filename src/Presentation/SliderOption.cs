/*
 * Shows a numeric option as a slider with a title, a value label and step buttons. CanInit
 * switches the slider between whole and fractional numbers, depending on the option's type. Init
 * sets the range and value and then links the slider back to SetValue. Option value events sync
 * the slider without re-notifying it, and the label shows either a rounded number or a percentage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Input.Logic;
using UnityEngine.Localization;
using ElleLia.VF.Options.Logic;

namespace ElleLia.VF.Options.Presentation
{
  public class SliderOption : MonoBehaviour, IOptionUI
  {
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _value;
    [SerializeField] private Slider _slider;
    [SerializeField] private Button _rightButton, _leftButton;

    private ILocalizationProjectManager _localizationProjectManager;

    private ISliderOption<float> _currentOption;

    private OptionsPanelSFXCollection _sfxCollection;
    private Camera _currentCamera;

    public bool CanInit(IOption p_option)
    {
      // CanInit changes the slider as a side effect: wholeNumbers is set here, before Init runs.
      if (p_option is ISliderOption<float> floatOption)
      {
        _slider.wholeNumbers = false;
        return true;
      }
      else if (p_option is ISliderOption<int> intOption)
      {
        _slider.wholeNumbers = true;
        return true;
      }

      return false;
    }

    public void Init(IOption p_option, ILocalizationProjectManager p_localizationProjectManager,
        IInputSceneManager p_inputSceneManager, OptionsPanelSFXCollection p_sfxCollection)
    {

      _currentOption = p_option as ISliderOption<float>;
      _currentOption.OnSetValue += OnOptionChangedValue;
      _currentOption.OnChangeState += OnOptionChangedState;
      OnOptionChangedState();

      _localizationProjectManager = p_localizationProjectManager;
      _localizationProjectManager.OnLocaleChanged += RefreshTexts;
      _sfxCollection = p_sfxCollection;
      _currentCamera = Camera.main;

      _slider.maxValue = _currentOption.MaxValue;
      _slider.minValue = _currentOption.MinValue;
      _slider.value = _currentOption.GetValue();
      OnOptionChangedValue();

      // The listener is added only after the initial value is set, so that assignment does not
      // write back to the option through this handler.
      _slider.onValueChanged.RemoveAllListeners();
      _slider.onValueChanged.AddListener((value) =>
      {
        _currentOption.SetValue(value);
      });

      _rightButton.onClick.RemoveAllListeners();
      _leftButton.onClick.RemoveAllListeners();
      _rightButton.onClick.AddListener(IncreaseValue);
      _leftButton.onClick.AddListener(DecreaseValue);

      RefreshTexts(null);
    }

    public void OnDestroy()
    {
      if (_localizationProjectManager != null)
        _localizationProjectManager.OnLocaleChanged -= RefreshTexts;

      if (_currentOption != null)
      {
        _currentOption.OnSetValue -= OnOptionChangedValue;
        _currentOption.OnChangeState -= OnOptionChangedState;
      }
    }

    public void IncreaseValue()
    {
      _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);

      // Without a percentage display, each press steps the slider by one unit.
      if (!_currentOption.ShowPercentage)
      {
        if (_slider.value + 1 <= _slider.maxValue + 1)
          _slider.value += 1;
      }
      else
      {
        // Reduces to 0.01 for any nonzero range. For example, 0 to 1 gives 1/100, one percent of
        // the range, while 0 to 10 gives 10/1000, a tenth of a percent.
        var proporcional = (_currentOption.MaxValue - _currentOption.MinValue) / ((_currentOption.MaxValue - _currentOption.MinValue) * 100);
        // Past the top, the value snaps to maxValue so it cannot overshoot.
        if (_slider.value + proporcional <= _slider.maxValue)
          _slider.value += proporcional;
        else
          _slider.value = _slider.maxValue;

      }
    }

    public void DecreaseValue()
    {
      _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
      if (!_currentOption.ShowPercentage)
      {
        if (_slider.value - 1 >= _slider.minValue)
          _slider.value -= 1;
      }
      else
      {
        // Same fixed step as IncreaseValue; below the bottom, the value snaps to minValue.
        var proporcional = (_currentOption.MaxValue - _currentOption.MinValue) / ((_currentOption.MaxValue - _currentOption.MinValue) * 100);
        if (_slider.value - proporcional >= _slider.minValue)
          _slider.value -= proporcional;
        else
          _slider.value = _slider.minValue;
      }
    }

    private void OnOptionChangedValue()
    {
      RefreshTexts(null);
      // Updates the slider without firing onValueChanged, which would call SetValue again and loop
      // back here.
      _slider.SetValueWithoutNotify(_currentOption.GetValue());
      if (!_currentOption.ShowPercentage)
      {
        _value.text = Mathf.RoundToInt(_currentOption.GetValue()).ToString();
      }
      else
      {
        float value = _currentOption.GetValue();
        if (_currentOption.NormalizePercentage)
          value = (_currentOption.GetValue() - _currentOption.MinValue) / (_currentOption.MaxValue - _currentOption.MinValue);
        value *= 100;
        _value.text = string.Format("{0}%", Mathf.RoundToInt(value));
      }
    }

    private void RefreshTexts(Locale p_locale)
    {
      _title.text = _currentOption.Data.OptionName.GetLocalizedString();
    }

    private void OnOptionChangedState()
    {
      // The row hides or shows itself when the option's visibility changes.
      gameObject.SetActive(_currentOption.IsVisible);
    }
  }
}
