// Stand-in for CzechPOINTLib (the CzechPOINT authorized conversion library, which no registry
// serves): the conversion types JalviLor's links and DialogAuthConversion name.
namespace CzechPOINTLib.Models
{
    public enum ConversionType
    {
        /// <summary>
        /// Paper to electronic form.
        /// </summary>
        Legal2ElectronicNamed,
        Legal2ElectronicUnnamed,
        LegalCopy2Electronic,
        /// <summary>
        /// Electronic to paper form.
        /// </summary>
        Electronic2LegalNamed,
        Electronic2LegalUnnamed
    }
}
