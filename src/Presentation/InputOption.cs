/*
 * Shows one keybind option as a row and rebinds its input actions interactively when the button is
 * pressed. Init subscribes to the option and locale events, and OnDestroy undoes those
 * subscriptions. StartListening starts one rebinding operation per keybinding and disables scene
 * input. The operation's complete or cancel callback then restores each action's enabled state,
 * resets the listening flags and the label, and re-enables scene input. A static flag is shared by
 * every row, so only one row can listen at a time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Collections.Generic;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Input.Logic;
using UnityEngine.Localization;
using ElleLia.VF.Options.Logic;

namespace ElleLia.VF.Options.Presentation
{

  public class InputOption : MonoBehaviour, IOptionUI
  {
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _text;

    private IInputSceneManager _inputSceneManager;
    private ILocalizationProjectManager _localizationProjectManager;

    /// <summary>
    /// Holds the rebinding operations of the current listen, one per keybinding of the option, so
    /// they can be cancelled together.
    /// </summary>
    private readonly List<InputActionRebindingExtensions.RebindingOperation> _currentRebindingOperations = new();

    private KeybindOptionSO _currentOption;
    private bool _listening = false;

    /// <summary>
    /// Static, so it is shared by all rows; StartListening refuses to start while any row has it
    /// set.
    /// </summary>
    public static bool AnyOptionIsListening { get; private set; }

    private OptionsPanelSFXCollection _sfxCollection;
    private Camera _currentCamera;

    public bool CanInit(IOption p_option)
    {
      if (p_option is not KeybindOptionSO)
        return false;

      return true;
    }

    public void Init(IOption p_option, ILocalizationProjectManager p_localizationProjectManager,
        IInputSceneManager p_inputSceneManager, OptionsPanelSFXCollection p_sfxCollection)
    {

      _currentOption = p_option as KeybindOptionSO;
      _currentOption.OnSetValue += RefreshTexts;
      _currentOption.OnChangeState += OnOptionChangedState;
      OnOptionChangedState();

      _localizationProjectManager = p_localizationProjectManager;
      _localizationProjectManager.OnLocaleChanged += RefreshTexts;

      _inputSceneManager = p_inputSceneManager;

      _sfxCollection = p_sfxCollection;
      _currentCamera = Camera.main;

      // Fills the title and the binding label with the current locale.
      RefreshTexts(null);
      _text.SetText(_currentOption.GetReadableName());
      _button.onClick.AddListener(StartListening);
    }

    public void OnDestroy()
    {
      if (_localizationProjectManager != null)
        _localizationProjectManager.OnLocaleChanged -= RefreshTexts;

      _currentOption.OnSetValue -= RefreshTexts;
      _currentOption.OnChangeState -= OnOptionChangedState;
      // Cancels any rebinding still running, so an operation never outlives the row. This also
      // re-enables scene input.
      CancelListening();
    }

    private void RefreshTexts()
    {
      RefreshTexts(null);
    }

    private void RefreshTexts(Locale p_locale)
    {
      _title.text = _currentOption.Data.OptionName.GetLocalizedString();
      _text.SetText(_currentOption.GetReadableName());
    }


    /// <summary>Chama a ação de cancelar as rebindings startadas no listening</summary>
    private void CancelListening()
    {
      // Walks a copy, because the cancel callback removes its operation from this same list and
      // cancels the rest; cancelling an operation that has already finished does nothing.
      var operations = _currentRebindingOperations.ToArray();
      for (int i = operations.Length - 1; i >= 0; i--)
      {
        var operation = operations[i];
        operation.Cancel();
      }
      _currentRebindingOperations.Clear();

      _listening = false;
      AnyOptionIsListening = false;
      _text.SetText(_currentOption.GetReadableName());
      _inputSceneManager.EnableInput();
    }

    /// <summary>
    /// Setta o estado atual para de listening e dispara a ação de rebbindings
    /// </summary>
    private void StartListening()
    {
      // The sound plays even when the guard below ignores the press.
      _sfxCollection.KeybindButtonSFX?.Post(_currentCamera.gameObject);

      if (_listening || AnyOptionIsListening)
        return;

      // Clears leftovers from an earlier listen before new operations start. It also resets the
      // label, which the next line overwrites with the listening prompt.
      CancelListening();
      _text.SetText(_localizationProjectManager.GetLocalizedText("Settings", "listening"));

      _listening = true;
      AnyOptionIsListening = true;
      foreach (var bind in _currentOption.Keybindings)
      {
        // Interactive rebinding needs the action disabled. The earlier state is captured per
        // binding and passed to the callbacks, so only actions that were enabled get re-enabled.
        bool wasEnabled = bind.InputAction.enabled;

        bind.InputAction.Disable();

        // After a control matches, waits 0.1 s for a better match. The generic any-key control is
        // excluded, and Escape cancels the operation instead of being bound.
        var currentRebindingOp = bind.InputAction.PerformInteractiveRebinding()
            .OnMatchWaitForAnother(0.1f)
            .WithControlsExcluding("<keyboard>/anyKey")
            .WithCancelingThrough("<keyboard>/escape")
            .OnComplete(p_operation => OnRebindingComplete(p_operation, wasEnabled))
            .OnCancel(p_operation => OnCanceling(p_operation, wasEnabled));

        // Only a positive index sets an explicit target binding. Index 0 leaves the target to the
        // rebinding operation's default choice.
        if (bind.ActionBindingIndex > 0)
          currentRebindingOp.WithTargetBinding(bind.ActionBindingIndex);

        if (!_currentOption.AllowMouse)
          currentRebindingOp.WithControlsExcluding("Mouse");

        currentRebindingOp.Start();
        _currentRebindingOperations.Add(currentRebindingOp);
      }

      // Blocks the rest of the scene's input while a key is awaited. CancelListening and
      // OnRebindingComplete re-enable it.
      _inputSceneManager.DisableInput();
    }

    /// <summary>
    /// Runs when one operation is cancelled, for example by Escape. It drops and disposes that
    /// operation, then CancelListening cancels the rest and restores the label and input.
    /// </summary>
    private void OnCanceling(InputActionRebindingExtensions.RebindingOperation p_operation,
        bool p_enable)
    {
      if (p_enable)
        p_operation.action.Enable();
      _currentRebindingOperations.Remove(p_operation);
      p_operation.Dispose();
      CancelListening();
    }

    /// <summary>
    /// Runs when one binding receives a new control. It empties the tracking list, disposes this
    /// operation and ends the listening state for the row.
    /// </summary>
    private void OnRebindingComplete(InputActionRebindingExtensions.RebindingOperation p_operation, bool p_enable)
    {
      if (p_enable)
        p_operation.action.Enable();
      _currentRebindingOperations.Clear();
      p_operation.Dispose();

      _listening = false;
      AnyOptionIsListening = false;
      _text.SetText(_currentOption.GetReadableName());
      _inputSceneManager.EnableInput();
    }

    /// <summary>
    /// The row's visibility follows the option's IsVisible each time the option changes state.
    /// </summary>
    private void OnOptionChangedState()
    {
      gameObject.SetActive(_currentOption.IsVisible);
    }
  }
}
