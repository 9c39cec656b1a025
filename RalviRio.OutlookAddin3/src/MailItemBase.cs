/// <summary>
/// Empty base that lets the item kinds share one type.
/// </summary>
internal class MailItemBase
{
}
