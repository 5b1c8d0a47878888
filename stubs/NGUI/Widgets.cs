// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot, UIAtlas): they keep their values, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }

    public Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public FontStyle fontStyle;
    public Font trueTypeFont;

    // Hands this label's font size and width to NGUIText before measuring or wrapping.
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = fontSize;
        NGUIText.rectWidth = width;
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
    private float panelAlpha = 1f;
    // An unclipped panel sees the whole screen.
    public float width = Screen.width;
    private float viewHeight = Screen.height;

    public override float alpha
    {
        get { return panelAlpha; }
        set { panelAlpha = Mathf.Clamp01(value); }
    }

    public Vector2 GetViewSize()
    {
        return new Vector2(width, viewHeight);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
