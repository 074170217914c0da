/*
 * Applies the selected shadow preset's resolution to the light tagged MainLight in the scene. Each
 * ShadowsQuality preset holds a localized name, a resolution and its requirements, and ApplyValue
 * reads the current one through CurrentElement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Rendering.HighDefinition;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;


namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Shadows Quality")]
    internal sealed class ShadowsQualityOptionSO : CollectionSceneOption<ShadowsQuality>
    {
        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {}

        public override void ApplyValue()
        {
            GameObject mainLight = GameObject.FindGameObjectWithTag("MainLight");

            // Without a tagged light, or when that light has no HD light data, nothing changes.
            if(mainLight != null && mainLight.TryGetComponent(out HDAdditionalLightData lightData))
            {
                lightData.shadowResolution.@override = CurrentElement.Resolution;
                // Set together with the value above so the light takes the preset resolution
                // instead of its own.
                lightData.shadowResolution.useOverride = true;
            }
        }
    }


    [Serializable]
    internal struct ShadowsQuality : ICollectionOptionElement
    {
        [SerializeField] private LocalizedString _qualityName;
        [SerializeField] private int _resolution;
        [SerializeField] private List<OptionRequirementSO> _requirements;

        public int Resolution => _resolution;

        public void GetName(Action<string> p_returnNameCallback)
        {
            // The name arrives asynchronously: the callback runs only once the localized string
            // operation completes.
            _qualityName.GetLocalizedStringAsync().Completed += (AsyncOperationHandle<string> p_name)
                => p_returnNameCallback.Invoke(p_name.Result);
        }

        public List<OptionRequirementSO> GetRequirements() => _requirements;
    }
}
