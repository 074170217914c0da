// Replacement of the maker's audio manager, over the Wwise stand-in: each volume is a bus
// parameter from 0 to 100.
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Logic;

namespace ElleLia.Core.Audio.Logic
{
    public enum VolumeName { Master, Music, Effects }

    public interface IProjectAudioManager
    {
        void SetVolume(VolumeName p_volumeName, float p_value, float p_max);
    }
}

namespace ElleLia.Core.Audio.Wwise.Logic
{
    public sealed class WwiseProjectAudioManager : LogicManager<IProjectContainer>, IProjectAudioManager
    {
        public WwiseProjectAudioManager(IProjectContainer p_container) : base(p_container) { }

        /// <summary>
        /// Sets the bus of that name to the value scaled against the maximum.
        /// </summary>
        public void SetVolume(VolumeName p_volumeName, float p_value, float p_max) =>
            AkSoundEngine.SetRTPCValue($"{p_volumeName}_Volume", p_value / p_max * 100);
    }
}
