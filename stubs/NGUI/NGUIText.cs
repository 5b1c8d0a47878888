// Stand-in for NGUI's NGUIText: text measuring and wrapping, approximated with a fixed glyph width of half the font size.
using System.Text;
using UnityEngine;

public static class NGUIText
{
    // Set by UILabel.UpdateNGUIText from the label being measured.
    public static int fontSize = 16;
    public static int rectWidth = 1000000;

    private static float CharWidth { get { return fontSize * 0.5f; } }

    public static Vector2 CalculatePrintedSize(string text)
    {
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
        return new Vector2(longest * CharWidth, lines.Length * fontSize);
    }

    // Breaks lines at spaces so that no line is wider than rectWidth; with keepCharCount a word longer
    // than a line stays whole, otherwise it is cut. There is no height limit, so the text always fits.
    public static bool WrapText(string text, out string finalText, bool keepCharCount)
    {
        int perLine = Mathf.Max(1, Mathf.FloorToInt(rectWidth / CharWidth));
        StringBuilder sb = new StringBuilder();
        string[] lines = text.Split('\n');
        for (int l = 0; l < lines.Length; l++)
        {
            if (l > 0) sb.Append('\n');
            int lineLength = 0;
            bool lineStart = true;
            foreach (string w in lines[l].Split(' '))
            {
                string word = w;
                if (!lineStart && lineLength + 1 + word.Length > perLine)
                {
                    sb.Append('\n');
                    lineLength = 0;
                }
                else if (!lineStart)
                {
                    sb.Append(' ');
                    lineLength++;
                }
                lineStart = false;
                while (!keepCharCount && lineLength + word.Length > perLine)
                {
                    int cut = perLine - lineLength;
                    sb.Append(word, 0, cut).Append('\n');
                    word = word.Substring(cut);
                    lineLength = 0;
                }
                sb.Append(word);
                lineLength += word.Length;
            }
        }
        finalText = sb.ToString();
        return true;
    }
}
