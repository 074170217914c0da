/*
 * Adds a typed stored value to OptionSO. SetValue stores the value, optionally applies it, then
 * raises the set-value and requirements events. Saving and loading write and read that value under
 * key 0, and loading stores without applying.
 */
using ElleLia.Core.Save.Logic;

namespace ElleLia.VF.Options.Logic
{
    internal abstract class OptionSO<TValue> : OptionSO, IOption<TValue>
    {
        protected TValue Value;

        public abstract bool HasValue(TValue p_value);

        /// <summary>
        /// The value is stored before ApplyValue, so the apply step sees the new value. The events
        /// fire after applying, and they fire even when p_apply is false.
        /// </summary>
        public virtual void SetValue(TValue p_value, bool p_apply = true)
        {
            Value = p_value;
            if (p_apply)
            {
                ApplyValue();
            }

            PublishOnSetValue();
            PublishOnChangeRequirements();
        }

        public virtual TValue GetValue()
        {
            return Value;
        }

        public override void SaveOption(ISaveRegisterController p_register)
        {
            p_register.SetValue(saveKey: 0, Value);
        }

        public override void LoadOption(ILoadRegisterController p_register)
        {
            // Loading skips apply; values are applied in one pass by the manager after the whole
            // file loads.
            SetValue(p_register.GetValue<TValue>(saveKey: 0), false);
        }
    }
}
