/*
 * Tiles the renderer's shared material to match the object's x and z scale and shifts it by the
 * object's position within a UnitSize cell, once at play start and again whenever the object is
 * selected in the editor.
 */
using UnityEngine;

public class GridConstantTexture : MonoBehaviour
{
    public float UnitSize = 128f;

    void Start ()
    {
        renderer.sharedMaterial.mainTextureScale = new Vector2(transform.localScale.x, transform.localScale.z);
        // Example: scale x 3 gives (1 + 1) / -2 = -1, plus 0.5; at x 192 with UnitSize 128 the
        // cell fraction is 0.5, so the x offset is 0.
        renderer.sharedMaterial.mainTextureOffset = new Vector2((transform.localScale.x % 2f + 1f) / -2f + transform.localPosition.x % UnitSize / UnitSize + 0.5f, (transform.localScale.z % 2f + 1f) / -2f + transform.localPosition.y % UnitSize / UnitSize + 0.5f);

    }

    void OnDrawGizmosSelected()
    {
        renderer.sharedMaterial.mainTextureScale = new Vector2(transform.localScale.x, transform.localScale.z);
        renderer.sharedMaterial.mainTextureOffset = new Vector2((transform.localScale.x % 2f + 1f) / -2f + transform.localPosition.x % UnitSize / UnitSize + 0.5f, (transform.localScale.z % 2f + 1f) / -2f + transform.localPosition.y % UnitSize / UnitSize + 0.5f);
    }
}
