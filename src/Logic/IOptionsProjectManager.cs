using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Options.Logic
{
    /// <summary>
    /// The options' project manager as the project installer binds it; the project container runs
    /// its lifecycle.
    /// </summary>
    internal interface IOptionsProjectManager : IInitializableElement, ITickableElement, IDisposableElement
    {
    }
}
