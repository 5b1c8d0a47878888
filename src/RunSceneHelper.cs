using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene chosen for the boot object.
/// </summary>
public class RunSceneHelper : MonoBehaviour
{
    [SerializeField]
    private string selectedSceneName;

    public void RunSelectedScene()
    {
        SceneManager.LoadScene(selectedSceneName);
    }
}
