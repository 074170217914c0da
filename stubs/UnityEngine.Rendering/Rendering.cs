// Stand-in for Unity's Rendering core and HD Render Pipeline: volumes, their profiles and the
// volume components and camera/light data the options write. Nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public sealed class Volume : Behaviour
    {
        /// <summary>
        /// Returns only what was assigned, so it is null until set; Unity's getter instead makes a
        /// copy of sharedProfile when the volume has no profile of its own.
        /// </summary>
        public VolumeProfile profile { get; set; }
        public VolumeProfile sharedProfile { get; set; }
        public float priority { get; set; }
        public float weight { get; set; } = 1;
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components { get; } = new List<VolumeComponent>();

        public bool TryGet<T>(out T p_component) where T : VolumeComponent
        {
            p_component = components.OfType<T>().FirstOrDefault();
            return p_component != null;
        }

        /// <summary>
        /// Adds a component; p_overrides sets the override state of all its parameters.
        /// </summary>
        public T Add<T>(bool p_overrides = false) where T : VolumeComponent, new()
        {
            // Adding a type the profile already has gives a second component here, where Unity
            // throws.
            var l_component = new T();
            foreach (VolumeParameter l_parameter in l_component.parameters)
                l_parameter.overrideState = p_overrides;
            components.Add(l_component);
            return l_component;
        }
    }

    public abstract class VolumeComponent
    {
        internal abstract IEnumerable<VolumeParameter> parameters { get; }
    }

    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        public T value { get; set; }

        public VolumeParameter(T p_value) => value = p_value;

        public void Override(T p_value)
        {
            overrideState = true;
            value = p_value;
        }
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class ColorAdjustments : VolumeComponent
    {
        public VolumeParameter<float> postExposure = new(0f);
        /// <summary>
        /// HDRP clamps contrast and saturation to -100..100; these parameters keep any value.
        /// </summary>
        public VolumeParameter<float> contrast = new(0f);
        public VolumeParameter<float> saturation = new(0f);
        public VolumeParameter<Color> colorFilter = new(Color.white);
        public VolumeParameter<float> hueShift = new(0f);
        internal override IEnumerable<VolumeParameter> parameters => new VolumeParameter[] { postExposure, contrast, saturation, colorFilter, hueShift };
    }

    public sealed class LiftGammaGain : VolumeComponent
    {
        public VolumeParameter<Vector4> lift = new(new Vector4(1, 1, 1, 0));
        public VolumeParameter<Vector4> gamma = new(new Vector4(1, 1, 1, 0));
        public VolumeParameter<Vector4> gain = new(new Vector4(1, 1, 1, 0));
        internal override IEnumerable<VolumeParameter> parameters => new VolumeParameter[] { lift, gamma, gain };
    }

    public sealed class HDAdditionalCameraData : MonoBehaviour
    {
        public enum AntialiasingMode { None, FastApproximateAntialiasing, TemporalAntialiasing, SubpixelMorphologicalAntiAliasing }
        public enum TAAQualityLevel { Low, Medium, High }

        public AntialiasingMode antialiasing;
        public TAAQualityLevel TAAQuality = TAAQualityLevel.Medium;
    }

    public sealed class HDAdditionalLightData : MonoBehaviour
    {
        public sealed class IntScalableSettingValue
        {
            public int @override;
            public bool useOverride;
        }

        public IntScalableSettingValue shadowResolution = new IntScalableSettingValue();
    }
}
