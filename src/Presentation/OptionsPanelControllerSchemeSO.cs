/*
 * Asset that builds the main options panel controller. It passes the serialized panel data, which
 * holds the prefabs and tabs, and the sound event set, so both can be edited in the inspector.
 */
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Audio.Wwise.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Options.Logic;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Presentation
{
  [CreateAssetMenu(menuName = "UI/Menu/Options/Panel Controller")]
  public class OptionsPanelControllerSchemeSO : PanelControllerSchemeSO
  {
    [SerializeField] private OptionsPanelData _data;
    [SerializeField] private OptionsPanelSFXCollection _sfxCollection;

    public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
    {
      // The same _data and _sfxCollection instances go to every controller this asset creates.
      return new OptionsPanelController(ref p_baseData, _data, _sfxCollection);
    }
  }
}
