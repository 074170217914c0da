/*
 * Base for typed option assets that initialize from the project container; subclasses supply that
 * initialization.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    internal abstract class ProjectOptionSO<TValue> : OptionSO<TValue>, IOptionsProjectElement
    {
        public abstract void InitializeOption(IProjectContainer p_projectContainer);
    }
}
