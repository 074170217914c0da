/*
 * Option that initializes against a scene container rather than the project container.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.VF.Options.Logic
{
    internal interface IOptionsSceneElement : IOption
    {
        void InitializeOption(ISceneContainer p_sceneContainer);
    }
}
