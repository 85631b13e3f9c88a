/*
 * Survives scene loads, opens HomeScene on start, and switches scenes through Initiate.Fade with a
 * fill colour and 1.0f.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene("HomeScene");

    }

    public void GoFade(string scene)
    {
        Initiate.Fade(scene, new Color32(250, 250, 250, 255), 1.0f);
    }

    
}
