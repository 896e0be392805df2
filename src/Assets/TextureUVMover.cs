/*
 * Scrolls a named texture on this renderer's material by subtracting speed times frame time from
 * its offset each frame. SetTextureOffset sets the position directly, and ApplyNewOffsetSettings
 * adopts whatever offset the material currently holds.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class TextureUVMover : MonoBehaviour
{
    public string texName;

    public Vector2 speed;
    Material mat;
    Vector2 texPos;

    void Start()
    {
        // Accessing renderer.material gives this renderer its own material instance.
        mat = this.renderer.material;
    }

    public void SetTextureOffset(Vector2 offset)
    {
        texPos = offset;
    }

    void Update()
    {
        // Positive speed moves the offset negative; a speed.x of 0.5 gives -1.0 after 2 s.
        texPos.x -= speed.x * Time.deltaTime;
        texPos.y -= speed.y * Time.deltaTime;

        mat.SetTextureOffset(texName, texPos);
    }

    public void ApplyNewOffsetSettings()
    {
        Vector2 val = mat.GetTextureOffset(texName);
        texPos = val;
    }
}
