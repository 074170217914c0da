/*
 * Shows a collection option as a title, the current element's name, left and right buttons, and a
 * row of page markers. Init subscribes to the option's size, value and state events and to locale
 * changes. InitPages builds one marker per element and rewires the buttons so they cycle the value
 * with wraparound. Later value changes only recolor the markers and refresh the texts.
 */
using TMPro;
using UnityEngine;
using ElleLia.Core.Localization.Logic;
using UnityEngine.Localization;
using ElleLia.VF.Options.Logic;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
  public class LeftRightOption : MonoBehaviour, IOptionUI
  {
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _option;
    [SerializeField] private RectTransform _pages;
    [SerializeField] private GameObject _pagePrefab;
    [SerializeField] private Color _activePageColor;
    [SerializeField] private Color _inactivePageColor;

    [SerializeField] private Button _rightButton, _leftButton;

    private ILocalizationProjectManager _localizationProjectManager;

    private ICollectionOption _currentOption;

    /// <summary>
    /// One image per collection element; the marker at index i is highlighted when the option's
    /// value equals i.
    /// </summary>
    private Image[] _createdPages;
    private OptionsPanelSFXCollection _sfxCollection;
    private Camera _currentCamera;

    public bool CanInit(IOption p_option)
    {
      if (p_option is not ICollectionOption)
        return false;

      return true;
    }

    public void Init(IOption p_option, ILocalizationProjectManager p_localizationProjectManager,
        Core.Input.Logic.IInputSceneManager p_inputSceneManager, OptionsPanelSFXCollection p_sfxCollection)
    {

      _currentOption = p_option as ICollectionOption;
      // A change in collection size rebuilds the markers and rewires the buttons.
      _currentOption.OnCollectionSizeChanged += InitPages;
      _currentOption.OnSetValue += OnOptionChangedValue;
      _currentOption.OnChangeState += OnOptionChangedState;
      OnOptionChangedState();

      _sfxCollection = p_sfxCollection;
      _currentCamera = Camera.main;

      _localizationProjectManager = p_localizationProjectManager;
      _localizationProjectManager.OnLocaleChanged += SetTexts;

      SetTexts(null);
      InitPages();
    }

    private void InitPages()
    {
      // Destroy takes effect at the end of the frame, so childCount stays stable while this loop
      // runs.
      if (_pages != null)
        for (int i = 0; i < _pages.childCount; i++)
          Destroy(_pages.GetChild(i).gameObject);

      // A collection of 3 gives markers 0, 1 and 2; a size of 0 creates none.
      _createdPages = new Image[_currentOption.CollectionSize];
      for (int i = 0; i < _createdPages.Length; i++)
      {
        _createdPages[i] = Instantiate(_pagePrefab, _pages).GetComponentInChildren<Image>();
        _createdPages[i].color = (i == _currentOption.GetValue()) ? _activePageColor : _inactivePageColor;
      }

      // Listeners are cleared first, because InitPages runs again on every size change and would
      // otherwise stack handlers.
      _rightButton.onClick.RemoveAllListeners();
      _rightButton.onClick.AddListener(() =>
      {
        _sfxCollection.ChangeValueButtonSFX?.Post(_currentCamera.gameObject);
        // Wraps forward, so with a size of 3 the value goes 0, 1, 2, 0.
        _currentOption.SetValue((_currentOption.GetValue() + 1 >= _currentOption.CollectionSize
             ? 0 : _currentOption.GetValue() + 1));
      });

      _leftButton.onClick.RemoveAllListeners();
      _leftButton.onClick.AddListener(() =>
      {
        _sfxCollection.ChangeValueButtonSFX?.Post(_currentCamera.gameObject);
        // Wraps backward, so with a size of 3 the value goes from 0 to 2.
        _currentOption.SetValue((_currentOption.GetValue() - 1 < 0
            ? _currentOption.CollectionSize - 1 : _currentOption.GetValue() - 1));
      });
    }

    public void OnDestroy()
    {
      if (_localizationProjectManager != null)
        _localizationProjectManager.OnLocaleChanged -= SetTexts;

      if (_currentOption != null)
      {
        _currentOption.OnCollectionSizeChanged -= InitPages;
        _currentOption.OnSetValue -= OnOptionChangedValue;
        _currentOption.OnChangeState -= OnOptionChangedState;
      }
    }

    private void OnOptionChangedValue()
    {
      SetTexts(null);
      // Recolors the existing markers only; their count changes only through InitPages.
      for (int i = 0; i < _createdPages.Length; i++)
        _createdPages[i].color = (i == _currentOption.GetValue()) ? _activePageColor : _inactivePageColor;
    }

    private void SetTexts(Locale p_locale)
    {
      _title.text = _currentOption.Data.OptionName.GetLocalizedString();

      // The element name comes back through a callback, so the label updates whenever the option
      // supplies it.
      _currentOption.GetCollectionElementValueName(_currentOption.GetValue(), p_name => _option.SetText(p_name));
    }

    private void OnOptionChangedState()
    {
      gameObject.SetActive(_currentOption.IsVisible);
    }
  }
}
