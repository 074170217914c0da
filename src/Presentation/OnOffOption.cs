/*
 * Shows a boolean option as a title and an on/off button pair. Init subscribes to the option's
 * value and state events and to locale changes, wires both buttons, and syncs their state once.
 * Whenever the value changes, it decides which button is clickable and which image is visible.
 */
using TMPro;
using UnityEngine;
using ElleLia.Core.Localization.Logic;
using UnityEngine.Localization;
using ElleLia.VF.Options.Logic;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
  public class OnOffOption : MonoBehaviour, IOptionUI
  {
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private Button _onButton, _offButton;
    [SerializeField] private Image _onButtonImage, _offButtonImage;

    private ILocalizationProjectManager _localizationProjectManager;

    private IToggleOption _currentOption;

    private OptionsPanelSFXCollection _sfxCollection;
    private Camera _currentCamera;

    public bool CanInit(IOption p_option)
    {
      if (p_option is not IToggleOption)
        return false;

      return true;
    }

    public void Init(IOption p_option, ILocalizationProjectManager p_localizationProjectManager,
        Core.Input.Logic.IInputSceneManager p_inputSceneManager, OptionsPanelSFXCollection p_sfxCollection)
    {

      _currentOption = p_option as IToggleOption;
      _currentOption.OnSetValue += OnOptionChangedValue;
      _currentOption.OnChangeState += OnOptionChangedState;
      OnOptionChangedState();

      _sfxCollection = p_sfxCollection;
      _currentCamera = Camera.main;

      _localizationProjectManager = p_localizationProjectManager;
      _localizationProjectManager.OnLocaleChanged += RefreshTexts;

      RefreshTexts(null);

      // Only the button matching the current value is interactable, so a press flips the value.
      // While the value is false, the off button is clickable and sets true.
      _offButton.onClick.AddListener(() =>
      {
        _sfxCollection.ChangeValueButtonSFX?.Post(_currentCamera.gameObject);
        _currentOption.SetValue(true);
      });

      _onButton.onClick.AddListener(() =>
      {
        _sfxCollection.ChangeValueButtonSFX?.Post(_currentCamera.gameObject);
        _currentOption.SetValue(false);
      });

      // Sets the initial interactable and image state before any value event fires.
      OnOptionChangedValue();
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

    private void OnOptionChangedValue()
    {
      RefreshTexts(null);
      // When the value is true, only the on button can be pressed and only its image is shown;
      // false does the reverse.
      _onButton.interactable = _currentOption.GetValue();
      _offButton.interactable = !_currentOption.GetValue();
      _onButtonImage.transform.gameObject.SetActive(_currentOption.GetValue());
      _offButtonImage.transform.gameObject.SetActive(!_currentOption.GetValue());
    }

    private void RefreshTexts(Locale p_locale)
    {
      _title.text = _currentOption.Data.OptionName.GetLocalizedString();
    }

    private void OnOptionChangedState()
    {
      gameObject.SetActive(_currentOption.IsVisible);
    }
  }
}
