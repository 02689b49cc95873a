// Replacement for NGUI: a text widget keeping its text and font size.
/// <summary>A widget showing text (NGUI colour tags such as "[ff0000]" and "[-]" stay in the text).</summary>
public class UILabel : UIWidget
{
    /// <summary>The text shown.</summary>
    public string text = "";

    /// <summary>Font size in UI units.</summary>
    public int fontSize = 16;

    /// <summary>The size the label's font is drawn at.</summary>
    public int defaultFontSize
    {
        get { return fontSize; }
    }
}
