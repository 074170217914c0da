/*
 * Base asset for option requirements; each subclass supplies its own Passed check.
 */
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    public abstract class OptionRequirementSO : ScriptableObject
    {
        public abstract bool Passed();
    }
}
