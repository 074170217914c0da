/*
 * Option contract for elements held by an options container. Each option exposes its data,
 * visibility and lock state, raises events when its value, state or requirements change, and can
 * apply its value or reset to default. The generic variant adds typed get and set and a value
 * membership test.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Options.Data;

namespace ElleLia.VF.Options.Logic
{
    public interface IOption : IContainerElement<IOptionsContainer>
    {
        OptionData Data { get; }
        bool IsVisible { get; }
        bool IsLocked { get; }

        event Action OnSetValue;
        event Action OnChangeState;
        event Action OnChangeRequirements;

        void ApplyValue();
        void SetDefault();
        List<OptionRequirementSO> GetOptionRequirements();
    }

    internal interface IOption<TValue> : IOption
    {
        void SetValue(TValue p_value, bool p_apply = true);
        TValue GetValue();
        bool HasValue(TValue p_value);
    }
}
