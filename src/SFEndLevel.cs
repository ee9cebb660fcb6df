using UnityEngine;
using UnityEngine.SceneManagement;

public class SFEndLevel : MonoBehaviour {
    public string NextLevel;

    /// <summary>
    /// Fades the camera out and loads NextLevel one second later.
    /// </summary>
    public void EndLevel() {
        FindObjectOfType<SFCamera>().FadeOut();
        Invoke("LoadNextLevel", 1f);
    }

    void LoadNextLevel() {
        SceneManager.LoadScene(NextLevel);
    }
}
