/*
 * Typed slider option with minimum and maximum bounds and flags controlling percentage display.
 */
namespace ElleLia.VF.Options.Logic
{
    internal interface ISliderOption<T> : ISliderOption, IOption<T>
    {
        T MinValue { get; }
        T MaxValue { get; }
        bool ShowPercentage { get; }
        bool NormalizePercentage { get; }
    }
}
