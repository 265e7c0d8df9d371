/*
 * Applies a level-based theme on startup: the player's level selects an entry in themes, whose
 * road texture goes to both road materials and whose background texture goes to the background
 * material.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Theme
{
  public Texture road;
  public Texture bg;

}
public class ThemeManager : MonoBehaviour
{
    public List<Theme> themes;

    public Material roadMaterial;
    public Material bgMaterial;
    public Material roadHorizontalMaterial;
    public static ThemeManager instance;

    void Start()
    {
        instance = this;

        SetLevelTheme();
    }

    public void SetLevelTheme()
    {
        // Level 1 gives index 0, and the modulo wraps larger levels, so with 3 themes level 4
        // gives index 0 again.
        int themeIndex = (LevelParameters.UserLevel - 1) % themes.Count;
        var curTheme = themes[themeIndex];
        roadMaterial.mainTexture = curTheme.road;
        roadHorizontalMaterial.mainTexture = curTheme.road;
        bgMaterial.mainTexture = curTheme.bg;
    }
}
