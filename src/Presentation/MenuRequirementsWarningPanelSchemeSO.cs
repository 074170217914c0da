/*
 * Asset that the UI system asks for a panel controller; it returns a MenuRequirementsWarningPanel
 * built from the base data it receives by reference.
 */
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Options.Presentation
{
  [CreateAssetMenu(menuName = "UI/Menu/Options/Menu Requirements Warning")]
  public class MenuRequirementsWarningPanelSchemeSO : PanelControllerSchemeSO
  {
    public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
    {
      return new MenuRequirementsWarningPanel(ref p_baseData);
    }
  }
}
