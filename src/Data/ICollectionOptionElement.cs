/*
 * Contract for one entry of a collection option: it lists its requirement assets and hands its
 * display name to a callback.
 */
using System;
using System.Collections.Generic;
using ElleLia.VF.Options.Logic;

namespace ElleLia.VF.Options.Data
{
    internal interface ICollectionOptionElement
    {
        List<OptionRequirementSO> GetRequirements();
        void GetName(Action<string> p_returnNameCallback);
    }
}
