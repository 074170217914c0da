// Replacement of the maker's architecture framework: containers of elements (project, scene,
// player) and the managers that join them. The host initializes, ticks and disposes a container.
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public interface IContainerElement<TContainer>
    {
        TContainer Container { get; }
    }

    public interface IContainer<TElement>
    {
        HashSet<TElement> ElementsSet { get; }
        bool AddElement(TElement p_element);
        bool RemoveElement(TElement p_element);
        T GetElement<T>(bool p_throwError = false);
    }

    public class DefaultContainer<TElement> : IContainer<TElement>
    {
        public HashSet<TElement> ElementsSet { get; } = new HashSet<TElement>();

        /// <summary>
        /// False when the element is already held.
        /// </summary>
        public virtual bool AddElement(TElement p_element) => ElementsSet.Add(p_element);

        /// <summary>
        /// False when the element is not held.
        /// </summary>
        public virtual bool RemoveElement(TElement p_element) => ElementsSet.Remove(p_element);

        /// <summary>
        /// The first element that is a T; none gives null, or throws when asked to.
        /// </summary>
        public T GetElement<T>(bool p_throwError = false)
        {
            foreach (TElement l_element in ElementsSet)
                if (l_element is T l_found)
                    return l_found;

            if (p_throwError)
                throw new NullReferenceException($"Failed to find any element of type \"{typeof(T)}\"!");
            return default;
        }
    }

    public interface IPlayerContainer : IContainer<object>
    {
        GameObject GameObject { get; }
    }

    public interface IProjectContainer : IContainer<object>
    {
        IPlayerContainer Player { get; }
        event Action OnSetPlayer;
    }

    public interface ISceneContainer : IContainer<object>
    {
        IProjectContainer Project { get; }
    }

    /// <summary>
    /// Runs the lifecycle of the managers that joined it, in the order they joined.
    /// </summary>
    public abstract class LogicContainer : DefaultContainer<object>
    {
        public void InitializeElements() { foreach (var l_element in ElementsSet.OfType<IInitializableElement>().ToList()) l_element.InitializeElement(); }
        public void TickElements() { foreach (var l_element in ElementsSet.OfType<ITickableElement>().ToList()) l_element.TickElement(); }
        public void DisposeElements() { foreach (var l_element in ElementsSet.OfType<IDisposableElement>().ToList()) l_element.DisposeElement(); }
    }

    public sealed class ProjectContainer : LogicContainer, IProjectContainer
    {
        public IPlayerContainer Player { get; private set; }
        public event Action OnSetPlayer;

        public void SetPlayer(IPlayerContainer p_player)
        {
            Player = p_player;
            OnSetPlayer?.Invoke();
        }
    }

    public sealed class SceneContainer : LogicContainer, ISceneContainer
    {
        public IProjectContainer Project { get; }
        public SceneContainer(IProjectContainer p_project) => Project = p_project;
    }

    public sealed class PlayerContainer : LogicContainer, IPlayerContainer
    {
        public GameObject GameObject { get; }
        public PlayerContainer(GameObject p_gameObject) => GameObject = p_gameObject;
    }
}

namespace ElleLia.Core.Architecture.Logic
{
    using ElleLia.Core.Architecture.Data;

    public interface IInitializableElement { void InitializeElement(); }
    public interface ITickableElement { void TickElement(); }
    public interface IDisposableElement { void DisposeElement(); }

    /// <summary>
    /// A manager that joins its container when it is made.
    /// </summary>
    public abstract class LogicManager<TContainer> : IContainerElement<TContainer> where TContainer : IContainer<object>
    {
        public TContainer Container { get; }

        protected LogicManager(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
        }
    }
}
