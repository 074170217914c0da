/*
 * Option that initializes against the project container rather than a scene container.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.VF.Options.Logic
{
    internal interface IOptionsProjectElement : IOption
    {
        void InitializeOption(IProjectContainer p_projectContainer);
    }
}
