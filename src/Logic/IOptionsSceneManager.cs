using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Options.Logic
{
    /// <summary>
    /// The options' scene manager as the scene installer binds it; the scene container runs its
    /// lifecycle.
    /// </summary>
    public interface IOptionsSceneManager : IInitializableElement, ITickableElement
    {
    }
}
