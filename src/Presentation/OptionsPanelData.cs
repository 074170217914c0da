/*
 * Serializable settings for the options panel: the candidate row prefabs, the divider prefab, a
 * localized tab name and the list of tabs. Each tab pairs a localized name with its layout
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Presentation
{
  [System.Serializable]
  public class OptionsPanelData
  {
    [SerializeField] private GameObject[] _optionsUIPrefabs;
    [SerializeField] private GameObject _optionDividerPrefab;
    [SerializeField] private LocalizedString _tabForGraphicResetButton;
    [SerializeField] private OptionTab[] _options;
    /// <summary>
    /// Read-only views over the serialized arrays, so consumers can enumerate them but not replace
    /// entries.
    /// </summary>
    public IReadOnlyCollection<GameObject> Prefabs => _optionsUIPrefabs;
    public GameObject OptionDividerPrefab => _optionDividerPrefab;
    public IReadOnlyCollection<OptionTab> Options => _options;
    public LocalizedString TabForGraphicResetButton => _tabForGraphicResetButton;

  }

  [System.Serializable]
  public class OptionTab
  {
    public LocalizedString TabName;
    public OptionLayout[] OptionLayout;



    /// <summary>
    /// Header entries get a dark blue and every other layout type gets grey. p_index must be a
    /// valid index into OptionLayout.
    /// </summary>
    private Color SetListColor(int p_index)
    {
      if (OptionLayout[p_index].Type == OptionLayoutType.Header)
        return new Color(0.2f, 0.25f, 0.45f, 1);

      return Color.grey;
    }
  }
}
