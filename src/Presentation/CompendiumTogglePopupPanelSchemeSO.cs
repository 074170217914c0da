/*
 * Asset that the UI system asks for a panel controller; it builds a
 * CompendiumTogglePopupPanelController from the base data it receives by reference.
 */
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
  [CreateAssetMenu(menuName = "UI/Menu/Options/Compendium Toggle")]
  public class CompendiumTogglePopupPanelSchemeSO : PanelControllerSchemeSO
  {
    public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
    {
      return new CompendiumTogglePopupPanelController(ref p_baseData);
    }
  }
}
