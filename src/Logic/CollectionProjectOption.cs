/*
 * Implements an int-valued project option whose value is an index into a serialized array of
 * elements. Init copies the serialized array into Collection before the base initialization. The
 * current element then provides the option's requirements. SetDefault writes the serialized
 * default index. LoadOption clamps a saved index into the collection's range before storing it.
 * Subclasses can replace the runtime array with SetCollection, which notifies listeners through
 * OnCollectionSizeChanged.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Options.Data;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    /// <summary>
    /// This base Option is used to assign values by a collection
    /// </summary>
    /// <typeparam name="TCollectionElement"> Value of the collection </typeparam>
    internal abstract class CollectionProjectOption<TCollectionElement> : ProjectOptionSO<int>, ICollectionOption 
        where TCollectionElement : ICollectionOptionElement
    {
        [SerializeField] private TCollectionElement[] _collection;
        [SerializeField] private int _default;

        private int _collectionSize => _collection.Length - 1;

        public TCollectionElement[] Collection { get; private set; }
        public int Default => _default;
        /// <summary>
        /// Indexes the runtime array with the stored value, so it throws if Value lies outside
        /// 0..Length-1 or if Collection has not been set by Init yet.
        /// </summary>
        public TCollectionElement CurrentElement => Collection[Value];
        public virtual int CollectionSize => Collection.Length;

        public event System.Action OnCollectionSizeChanged;

        internal override void Init(IProjectContainer p_projectContainer, IOptionsContainer p_container, SaveController p_saveController)
        {
            // Assigned before base.Init, so the collection is already in place when the option
            // registers with its container and save callbacks.
            Collection = _collection;
            base.Init(p_projectContainer, p_container, p_saveController);
        }

        public override void SetDefault()
        {
            SetValue(_default);
        }

        /// <summary>
        /// The name comes from the element at p_index in the serialized array and is handed back
        /// through the callback, not returned.
        /// </summary>
        public virtual void GetCollectionElementValueName(int p_index, System.Action<string> p_returnNameCallback)
        {
            _collection[p_index].GetName(p_returnNameCallback);
        }

        public sealed override bool HasValue(int p_value)
        {
            // Sealed because the value is only an index, and matching compares indices.
            return Value == p_value;
        }

        public override System.Collections.Generic.List<OptionRequirementSO> GetOptionRequirements()
        {
            // The requirements follow the selected element, so changing the index can change which
            // requirements apply.
            return CurrentElement.GetRequirements();
        }

        protected void PublishCollectionSizeChanged()
        {
            OnCollectionSizeChanged?.Invoke();
        }

        protected void SetCollection(TCollectionElement[] p_collection)
        {
            // Only the array and the event change here; Value keeps its index.
            Collection = p_collection;
            OnCollectionSizeChanged?.Invoke();
        }
        
        public override void LoadOption(ILoadRegisterController p_register)
        {
            // The index is stored under save key 0, the same key the generic OptionSO save path
            // writes.
            int loadValue = p_register.GetValue<int>(saveKey: 0);

            // Keeps a stale save inside the array, e.g. with CollectionSize 4 a saved 7 becomes 3
            // and a saved -2 becomes 0.
            loadValue = Mathf.Clamp(loadValue, 0, CollectionSize - 1);
            // Stores without applying; the value is applied later when the manager applies all
            // options after a successful load.
            SetValue(loadValue, false);
        }
    }
}
