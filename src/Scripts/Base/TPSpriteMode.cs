/// <summary>
/// Accessory display mode; TPObject sets NOT_SPRITE, TPTextureNumberMeta2 sets PLANE.
/// </summary>
public enum TPSpriteMode
{
    NOT_SPRITE = 0,
    SPRITE_META,
    PLANE,
    SPRITE,
    LASER,
    GUI_TEXTURE,
    GUI_TEXT
}
