// Stand-in for the scene-fade asset's Initiate class: it loads the scene at once through
// SceneManager; the fade itself is the renderer's.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Initiate
{
    public static void Fade(string scene, Color32 color, float damp)
    {
        SceneManager.LoadScene(scene);
    }
}
