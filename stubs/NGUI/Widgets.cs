// Stand-in for the NGUI plug-in: widgets, panels, root, fonts and layout components (state only).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    /// <summary>Sizes the widget to its texture, as NGUI does.</summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 clipRange;
    public bool widgetsAreStatic;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}

public class UIScrollBar : MonoBehaviour
{
}

public class UIDraggablePanel : MonoBehaviour
{
    public UIScrollBar verticalScrollBar;

    /// <summary>
    /// Empty here. NGUI's version scrolls the panel back to the start of its contents.
    /// </summary>
    public void ResetPosition() { }
}

public class UITable : MonoBehaviour
{
    /// <summary>
    /// Empty here. NGUI's version rearranges the children into the table's layout.
    /// </summary>
    public void Reposition() { }
}
