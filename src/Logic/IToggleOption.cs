namespace ElleLia.VF.Options.Logic
{
    /// <summary>
    /// A two-state option, shown as an on/off row.
    /// </summary>
    internal interface IToggleOption : IOption<bool>
    {
    }
}
