/*
 * Asset that creates the language selection popup controller and hands it the serialized pair of
 * Wwise events for selecting and confirming.
 */
using System;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Localization;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
  [CreateAssetMenu(menuName = "UI/Menu/Options/Language Selection")]
  public class LanguageOptionPopupPanelSchemeSO : PanelControllerSchemeSO
  {
    [SerializeField] private LanguageOptionPopupSFXCollection _sfxCollection;

    public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
    {
      return new LanguageOptionPopupPanelController(ref p_baseData, _sfxCollection);
    }
  }

  /// <summary>
  /// Serializable, so both events can be assigned in the inspector on the scheme asset and passed
  /// as one object.
  /// </summary>
  [Serializable]
  public class LanguageOptionPopupSFXCollection
  {
    public AK.Wwise.Event SelectButtonSFX;
    public AK.Wwise.Event ConfirmButtonSFX;
  }
}
