/*
 * Applies the selected terrain preset's detail density and detail distance to the scene's main
 * terrain. InitializeOption caches that terrain from the scene container's terrain manager, and
 * ApplyValue writes the preset's two values onto it and flushes it. If the container has no
 * terrain manager, the cached terrain stays null and applying has no effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;
using ElleLia.VF.Terrain.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;


namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Terrain Quality Definition")]
    internal sealed class TerrainQualityOptionSO : CollectionSceneOption<TerrainQuality>
    {
        private UnityEngine.Terrain _terrain;

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            // The null-conditional yields null when no terrain manager is registered, which
            // ApplyValue checks before touching the terrain.
            _terrain = p_sceneContainer.GetElement<ITerrainSceneManager>()?.MainTerrain;
        }

        public override void ApplyValue()
        {
            if (_terrain == null)
                return;

            _terrain.detailObjectDensity = CurrentElement.DetailObjectDensity;
            _terrain.detailObjectDistance = CurrentElement.DetailsRenderDistance;
            // Flush pushes the changed detail settings to the terrain so they take effect.
            _terrain.Flush();
        }
    }


    [Serializable]
    internal struct TerrainQuality : ICollectionOptionElement
    {
        [SerializeField] private LocalizedString _qualityName;
        [SerializeField] private float _detailObjectDensity;
        [SerializeField, Range(0, 250)] private int _detailsRenderDistance;
        [SerializeField] private List<OptionRequirementSO> _requirements;

        public float DetailObjectDensity => _detailObjectDensity;
        public int DetailsRenderDistance => _detailsRenderDistance;

        public void GetName(Action<string> p_returnNameCallback)
        {
            _qualityName.GetLocalizedStringAsync().Completed += (AsyncOperationHandle<string> p_name)
                => p_returnNameCallback.Invoke(p_name.Result);
        }

        public List<OptionRequirementSO> GetRequirements() => _requirements;
    }
}
