/*
 * Collects the HDRP camera data of the scene's cameras and pushes the selected antialiasing mode
 * to each of them. InitializeOption must run for a scene before ApplyValue has anything to write
 * to. The collected list is also read through HdCamerasData by the TAA quality option.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;

using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ElleLia.VF.Options.Logic
{
    [CreateAssetMenu(menuName = "Definitions/Option/Anitaliasing Mode Definition")]
    sealed class AntialiasingOptionSO : CollectionSceneOption<AntialiasingData>
    {
        #region Fields

        private List<HDAdditionalCameraData>                    _hdCamerasData = new List<HDAdditionalCameraData>();

        #endregion

        #region Properties

        public List<HDAdditionalCameraData> HdCamerasData { get => _hdCamerasData; }

        #endregion

        #region Methods

        public override void InitializeOption(ISceneContainer p_sceneContainer)
        {
            // Clearing first drops cameras gathered for an earlier scene, so only the current
            // scene's cameras are kept.
            _hdCamerasData.Clear();

            Camera[] foundedCameras = FindObjectsOfType<Camera>();

            foreach (Camera camera in foundedCameras)
            {
                HDAdditionalCameraData hdAdditionalCameraData = camera.GetComponent<HDAdditionalCameraData>();

                // Cameras without the HDRP component are skipped.
                if (hdAdditionalCameraData != null)
                {
                    _hdCamerasData.Add(hdAdditionalCameraData);
                }
            }
        }

        public sealed override void ApplyValue()
        {
            foreach (HDAdditionalCameraData data in _hdCamerasData)
            {
                data.antialiasing = CurrentElement.AntialiasingMode;
            }
        }

        #endregion
    }
}
