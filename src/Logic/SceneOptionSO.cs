/*
 * Base for typed option assets that initialize from a scene container; subclasses must implement
 * that step.
 */
using ElleLia.Core.Architecture.Data;
using System;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    [Serializable]
    internal abstract class SceneOptionSO<TValue> : OptionSO<TValue>, IOptionsSceneElement
    {
        public abstract void InitializeOption(ISceneContainer p_sceneContainer);
    }
}
