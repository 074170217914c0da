// Stand-in for Zenject: a container whose bindings really construct their types (non-public
// constructors too), taking constructor parameters from the given arguments by type, else from the
// bindings of this container or its parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Bindings resolve by exact contract type, and a second Bind of the same contract replaces the
    /// first, where real Zenject keeps both. No [Inject] field or method injection is done.
    /// </summary>
    public sealed class DiContainer
    {
        private readonly DiContainer _parent;
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();

        public DiContainer(DiContainer p_parent = null) => _parent = p_parent;

        public Binding Bind<TContract>()
        {
            var l_binding = new Binding(this, typeof(TContract));
            _bindings[typeof(TContract)] = l_binding;
            return l_binding;
        }

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        /// <summary>
        /// Builds every binding marked NonLazy.
        /// </summary>
        public void ResolveRoots()
        {
            foreach (Binding l_binding in _bindings.Values.Where(p_binding => p_binding._nonLazy).ToList())
                l_binding.GetInstance();
        }

        internal object Resolve(Type p_type) =>
            _bindings.TryGetValue(p_type, out Binding l_binding) ? l_binding.GetInstance()
            : _parent != null ? _parent.Resolve(p_type)
            : throw new InvalidOperationException($"Unable to resolve '{p_type}'");

        internal bool CanResolve(Type p_type) => _bindings.ContainsKey(p_type) || (_parent?.CanResolve(p_type) ?? false);

        public sealed class Binding
        {
            private readonly DiContainer _container;
            private Type _concrete;
            private object[] _arguments = Array.Empty<object>();
            private object _instance;
            internal bool _nonLazy;

            internal Binding(DiContainer p_container, Type p_contract)
            {
                _container = p_container;
                _concrete = p_contract;
            }

            public Binding To<TConcrete>()
            {
                _concrete = typeof(TConcrete);
                return this;
            }

            public Binding FromInstance(object p_instance)
            {
                _instance = p_instance;
                return this;
            }

            /// <summary>
            /// Does nothing, because every binding here builds once and caches. An unscoped binding
            /// is therefore single too, unlike Zenject, where it is transient.
            /// </summary>
            public Binding AsSingle() => this;

            public Binding WithArguments(params object[] p_arguments)
            {
                _arguments = p_arguments;
                return this;
            }

            public void NonLazy() => _nonLazy = true;

            internal object GetInstance() => _instance ??= Construct();

            private object Construct()
            {
                ConstructorInfo l_constructor = _concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .OrderByDescending(p_constructor => p_constructor.GetParameters().Length)
                    .First(p_constructor => p_constructor.GetParameters().All(p_parameter => FindArgument(p_parameter.ParameterType) != null || _container.CanResolve(p_parameter.ParameterType)));
                return l_constructor.Invoke(l_constructor.GetParameters()
                    .Select(p_parameter => FindArgument(p_parameter.ParameterType) ?? _container.Resolve(p_parameter.ParameterType)).ToArray());
            }

            private object FindArgument(Type p_type) => _arguments.FirstOrDefault(p_type.IsInstanceOfType);
        }
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        protected DiContainer Container { get; private set; }

        /// <summary>
        /// Host side: installs this asset's bindings in a context's container.
        /// </summary>
        public void InstallBindings(DiContainer p_container)
        {
            Container = p_container;
            InstallBindings();
        }

        public abstract void InstallBindings();
    }
}
