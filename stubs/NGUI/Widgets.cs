// Stand-in for the NGUI widgets the game's menus use: labels, sprites and buttons hold the text
// and colours the scripts set. Nothing is drawn: the renderer is not here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor, hover, pressed, disabledColor;
}
