/*
 * Holds every registered option and also files each one into a project set or a scene set,
 * depending on which element interface it implements. Initialization runs per scope.
 * InitializeProjectOptions and InitializeSceneOptions call InitializeOption and then ApplyValue on
 * each member of their set. InvokeSetDefault and ApplyOptionsValues act on all options.
 * GetOptionByOptionSO looks an option up by type with a linear scan. Sets do not guarantee
 * iteration order, so none of these passes runs in a fixed order.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Helpers;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    internal sealed class OptionsContainer : DefaultContainer<IOption>, IOptionsContainer
    {
        private HashSet<IOptionsProjectElement> _projectOptionElementsList = new HashSet<IOptionsProjectElement>();
        private HashSet<IOptionsSceneElement> _sceneOptionElementsList = new HashSet<IOptionsSceneElement>();

        /// <summary>
        /// Exposes the base container's set directly, not a copy.
        /// </summary>
        public HashSet<IOption> Options => ElementsSet;

        public TElement[] GetAllElements<TElement>(bool p_throwError = true) where TElement : class, IOption
        {
            return ValueGetter.GetItems<TElement>(ElementsSet, p_throwError);
        }

        public IOption GetOptionByOptionSO(Type p_optionType, bool p_throwError = true)
        {
            foreach (IOption option in ElementsSet)
            {
                // Matches an option of the given type or of one derived from it; the first match wins.
                if (p_optionType.IsAssignableFrom(option.GetType()))
                {
                    return option;
                }
            }

            // With p_throwError the missing option throws; otherwise the error is logged and null
            // is returned.
            if (p_throwError)
            {
                throw new NullReferenceException($"Failed to find any option with definition <color=red>\"{p_optionType}\"</color>!");
            }
            Debug.LogError($"Failed to find any option with definition <color=red>\"{p_optionType}\"</color>!");
            return null;
        }

        public void InvokeSetDefault()
        {
            Debug.Log("Invoke set default options values");
            foreach (IOption option in ElementsSet)
            {
                // Each SetDefault typically goes through SetValue, so defaults are applied and
                // events fire option by option.
                option.SetDefault();
            }
        }

        public override bool AddElement(IOption p_element)
        {
            // If the base container rejects the element, the scope sets are left unchanged, so
            // they never hold an option the main set lacks.
            if (!base.AddElement(p_element)) return false;

            // The checks are independent, so an option implementing both interfaces lands in both
            // sets and is initialized in both scopes.
            if (p_element is IOptionsProjectElement projectElement) _projectOptionElementsList.Add(projectElement);
            if (p_element is IOptionsSceneElement sceneElement) _sceneOptionElementsList.Add(sceneElement);

            return true;
        }

        public override bool RemoveElement(IOption p_element)
        {
            // Scope sets are only cleaned up when the base removal succeeds, mirroring AddElement.
            if(!base.RemoveElement(p_element)) return false;

            if (p_element is IOptionsProjectElement projectElement) _projectOptionElementsList.Remove(projectElement);
            if (p_element is IOptionsSceneElement sceneElement) _sceneOptionElementsList.Remove(sceneElement);
            
            return true;
        }

        public void InitializeProjectOptions(IProjectContainer p_container)
        {
            foreach (IOptionsProjectElement optionsProjectElement in _projectOptionElementsList)
            {
                // Initialization comes before apply, so ApplyValue can use what InitializeOption
                // resolved from the container.
                optionsProjectElement.InitializeOption(p_container);
                optionsProjectElement.ApplyValue();
            }
        }

        public void InitializeSceneOptions(ISceneContainer p_container)
        {
            foreach (IOptionsSceneElement sceneElement in _sceneOptionElementsList)
            {
                // Called per scene, so scene options can rebind to that scene's services each
                // time.
                sceneElement.InitializeOption(p_container);
                sceneElement.ApplyValue();
            }
        }
        
        public void ApplyOptionsValues()
        {
            // Used after a load, since LoadOption stores values without applying them.
            foreach (var option in ElementsSet)
            {
                option.ApplyValue();
            }
        }
    }
}
