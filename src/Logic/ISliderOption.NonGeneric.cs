namespace ElleLia.VF.Options.Logic
{
    /// <summary>
    /// Non-generic base of the slider options.
    /// </summary>
    internal interface ISliderOption : IOption
    {
    }
}
