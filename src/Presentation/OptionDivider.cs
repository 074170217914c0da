/*
 * Component on a divider prefab that exposes its title text so other code can set the heading.
 */
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Options.Presentation
{
  public class OptionDivider : MonoBehaviour
  {
    [SerializeField] private TextMeshProUGUI _title;
    public TextMeshProUGUI Title => _title;
  }
}
