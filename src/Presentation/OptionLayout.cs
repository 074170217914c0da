/*
 * One row of an options tab: an option asset or a localized header, selected by Type.
 */
using ElleLia.VF.Options.Logic;
using UnityEngine.Localization;

namespace ElleLia.VF.Options.Presentation
{
    [System.Serializable]
    public struct OptionLayout
    {
        public OptionLayoutType Type;
        public OptionSO Option;
        public LocalizedString Header;
    }
}
