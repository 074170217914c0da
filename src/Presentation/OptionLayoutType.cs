/*
 * Chooses which OptionLayout field a row uses: the option or the header.
 */
namespace ElleLia.VF.Options.Presentation
{
    public enum OptionLayoutType
    {
        Option,
        Header
    }
}
