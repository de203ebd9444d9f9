public static class LogHelper
{
    /// <summary>
    /// The text in Unity's rich-text red.
    /// </summary>
    public static string Red(string text)
    {
        return "<color=red>" + text + "</color>";
    }
}
