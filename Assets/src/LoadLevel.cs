/*
 * Loads a scene by build index or quits the application, for use from UI buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {

    public void Load(int level) {
        SceneManager.LoadScene(level);
    }
    public void Exit() {
        Application.Quit();
    }
}
