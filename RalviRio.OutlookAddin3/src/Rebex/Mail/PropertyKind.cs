/*
 * Defines three property kinds: one tagged and two named variants.
 */
namespace Rebex.Mail;

internal enum PropertyKind
{
    /// <summary>
    /// Declared first, so it is 0 and the enum's default value.
    /// </summary>
    Tagged,
    NumericalNamed,
    StringNamed,
}
