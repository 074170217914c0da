/*
 * Finds or creates the scene object named Options_Volume and makes sure it carries a Volume with a
 * profile, so that options add post processing overrides to one shared volume.
 */
using UnityEngine;
using UnityEngine.Rendering;


namespace ElleLia.VF.Options.Logic
{
    internal static class OptionsVolume
    {
        private const string VOLUME_NAME = "Options_Volume";

        /// <summary>
        /// Using to add all post processing effects from options
        /// </summary>
        public static Volume GetVolume()
        {
            GameObject volumeObj = GameObject.Find(VOLUME_NAME);
            if (volumeObj == null)
                volumeObj = new GameObject(VOLUME_NAME);

            if(!volumeObj.TryGetComponent<Volume>(out Volume volume))
                volume = volumeObj.AddComponent<Volume>();

            if (volume.profile == null)
                volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();

            // Set on every call, so the volume is back at priority 100 and full weight whatever
            // changed them before.
            volume.priority = 100;
            volume.weight = 1;

            return volume;
        }
    }
}
