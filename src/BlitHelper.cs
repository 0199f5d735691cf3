/*
 * Copies each rendered camera image unchanged to its destination, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
public class BlitHelper : MonoBehaviour {
    void OnRenderImage ( RenderTexture src, RenderTexture dst ) {
        Graphics.Blit ( src, dst );
    }
}
