using UnityEngine;

public class UseLocalizedTexture : MonoBehaviour
{
    public int textureId;
    public string textureName = "_MainTex";

    void Start()
    {
        this.renderer.material.SetTexture( textureName, LevelTransitionsController.instance.localizedTextures[ textureId ] );
    }
}
