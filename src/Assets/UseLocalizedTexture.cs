/*
 * Assigns the localized texture at textureId to this renderer's material once
 * LevelTransitionsController has it, polling once per frame until then.
 */
using UnityEngine;
using System.Collections;

public class UseLocalizedTexture : MonoBehaviour
{
    public int textureId;
    public string textureName = "_MainTex";

    IEnumerator Start()
    {
        // the starting scene's objects start before LevelTransitionsController has loaded the textures
        while( LevelTransitionsController.instance.localizedTextures == null || LevelTransitionsController.instance.localizedTextures[ textureId ] == null )
            yield return null;

        // textureName defaults to the main texture property.
        this.renderer.material.SetTexture( textureName, LevelTransitionsController.instance.localizedTextures[ textureId ] );
    }
}
