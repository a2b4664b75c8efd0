using UnityEngine;

namespace Brarator.Unity.Utilities
{
    /// <summary>
    /// Put in a scene, it gives the material of every renderer in the scene its Texture as main
    /// texture. SceneLoaderBase runs it after each scene load.
    /// </summary>
    public class SetAllMaterialsInSceneToTexture : MonoBehaviour
    {
        public Texture Texture;

        public static void ApplyAllToScene()
        {
            foreach (SetAllMaterialsInSceneToTexture setter in FindObjectsOfType<SetAllMaterialsInSceneToTexture>())
            {
                setter.Apply();
            }
        }

        public void Apply()
        {
            foreach (Renderer renderer in FindObjectsOfType<Renderer>())
            {
                if (renderer.sharedMaterial != null)
                {
                    renderer.sharedMaterial.mainTexture = Texture;
                }
            }
        }
    }
}
