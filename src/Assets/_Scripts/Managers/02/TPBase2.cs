using UnityEngine;

public static class TPBase2
{
    public static TPSpriteManager2 SpriteManager2;
}
