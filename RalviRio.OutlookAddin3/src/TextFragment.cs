/// <summary>
/// Plain-text fragment. The setter writes _fragmenttext directly, and the getter reads it back
/// through FragmentText.
/// </summary>
internal sealed class TextFragment : Fragment
{
    internal TextFragment(FragmentDocument doc) : base(doc, FragmentKind.Text)
    {
    }

    public string Text
    {
        get
        {
            return FragmentText;
        }
        set
        {
            _fragmenttext = value;
        }
    }
}
