/*
 * Defines a float slider option asset that holds one named audio volume between a configured
 * minimum and maximum, and pushes the current value to the project audio manager. InitializeOption
 * has to run before ApplyValue, because ApplyValue calls the audio manager that InitializeOption
 * looks up.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Save.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
  [CreateAssetMenu(menuName = "Definitions/Option/Audio Volume Option Definition")]
  internal sealed class AudioVolumeOptionSO : ProjectOptionSO<float>, ISliderOption<float>
  {
    [SerializeField] private VolumeName _volumeName;
    [SerializeField] private float _minVolume;
    [SerializeField] private float _maxVolume;
    [SerializeField] private float _defaultVolume;

    private IProjectAudioManager _projectAudioManager;

    public float MinValue => _minVolume;
    public float MaxValue => _maxVolume;
    public bool ShowPercentage => true;
    public bool NormalizePercentage => true;

    public override void InitializeOption(IProjectContainer p_projectContainer)
    {
      _projectAudioManager = p_projectContainer.GetElement<IProjectAudioManager>(true);
    }

    public override void SetDefault()
    {
      SetValue(_defaultVolume);
    }

    public override void ApplyValue()
    {
      // Passes _maxVolume along with the value so the audio manager gets the upper bound with the
      // level; _minVolume in this class only feeds MinValue.
      _projectAudioManager.SetVolume(_volumeName, Value, _maxVolume);
    }

    public override bool HasValue(float p_value)
    {
      // Uses a tolerance-based float comparison, so a value that differs only by rounding error
      // counts as already set.
      return Mathf.Approximately(Value, p_value);
    }

    public override List<OptionRequirementSO> GetOptionRequirements() => null;

  }
}
