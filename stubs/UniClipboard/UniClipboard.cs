// Stand-in for UniClipboard (system clipboard plugin): the clipboard text is kept in memory.
public static class UniClipboard
{
    private static string _text = string.Empty;

    public static void SetText(string text) { _text = text ?? string.Empty; }

    public static string GetText() { return _text; }
}
