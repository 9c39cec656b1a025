/// <summary>
/// Holds one code fragment of a FragmentDocument. Code lazily strips the document's start and end
/// tokens from FragmentText, trims the result, and caches it. A leading "=" is rewritten into the
/// document's response-write token. The setter replaces the cached value outright.
/// </summary>
internal sealed class CodeFragment : Fragment
{
    internal string _code;

    internal CodeFragment(FragmentDocument doc) : base(doc, FragmentKind.Code)
    {
    }

    public string Code
    {
        get
        {
            if (_code == null)
            {
                // The length also drops one extra character. For example, with 20-char text, a
                // 2-char start and a 2-char end token, this takes 15 chars starting at index 2.
                _code = FragmentText.Substring(
                    _doc.TokenCodeStart.Length,
                    FragmentText.Length - _doc.TokenCodeEnd.Length - _doc.TokenCodeStart.Length - 1).Trim();

                if (_code.StartsWith("="))
                {
                    _code = _doc.TokenResponseWrite + _code.Substring(1, _code.Length - 1);
                }
            }

            return _code;
        }
        set
        {
            _code = value;
        }
    }
}
