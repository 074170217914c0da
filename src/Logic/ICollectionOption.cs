/*
 * An int-valued option whose value picks an entry by index, with a size-change event and
 * callback-delivered entry names.
 */
using System;

namespace ElleLia.VF.Options.Logic
{
    internal interface ICollectionOption : IOption<int>
    {
        event Action OnCollectionSizeChanged;
        int CollectionSize { get; }
        void GetCollectionElementValueName(int p_index, Action<string> p_returnNameCallback);
    }
}
