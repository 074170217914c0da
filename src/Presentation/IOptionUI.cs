using ElleLia.Core.Input.Logic;
using ElleLia.Core.Localization.Logic;
using ElleLia.VF.Options.Logic;

namespace ElleLia.VF.Options.Presentation
{
    public interface IOptionUI
    {
        /// <summary>
        /// Lets the panel pick the prefab matching an option's kind before creating it.
        /// </summary>
        bool CanInit(IOption p_option);
        void Init(IOption p_option, ILocalizationProjectManager p_localizationProjectManager, IInputSceneManager p_inputSceneManager, OptionsPanelSFXCollection p_sfxCollection);
        /// <summary>
        /// Called by the panel before it destroys the object, so handlers can unsubscribe from the
        /// option.
        /// </summary>
        void OnDestroy();
    }
}
