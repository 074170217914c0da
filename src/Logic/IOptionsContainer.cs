/*
 * Options container that can fetch every element of a given option type, look up one option by its
 * type, and run project-level and scene-level option initialization.
 */
using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.VF.Options.Logic
{
    public interface IOptionsContainer : IContainer<IOption>
    {
        T[] GetAllElements<T>(bool p_throwError = true) where T : class, IOption;
        IOption GetOptionByOptionSO(Type p_optionType, bool p_throwError = true);
        void InitializeProjectOptions(IProjectContainer p_container);
        void InitializeSceneOptions(ISceneContainer p_container);
    }
}
