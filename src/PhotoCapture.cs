/*
 * After each camera render, copies the screen into the texture given by SetTexture, which must be
 * set before rendering or saving. It can then write that texture as a PNG to a fixed file under
 * the project's data folder.
 */
using UnityEngine;

using System.IO;

[AddComponentMenu("")]
public class PhotoCapture : MonoBehaviour {
    
    private Texture2D texture = null;

	void OnPostRender() {
        // Reads from the screen origin into the texture at (0, 0). Apply uploads the pixels.
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
    }

    public void SetTexture(Texture2D texture) {
        this.texture = texture;
    }

    public void SaveTextureToFile() {

        byte[] bytes = texture.EncodeToPNG();
        FileStream stream = File.Open(Application.dataPath + "/Resources/Minimap/minimap" + ".png", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(bytes);
        stream.Close();

    }
	
}
