/*
 * Loads a scene by build index in the background behind a loading screen, wiping all PlayerPrefs
 * first when Reset is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public GameObject loadingScreen;
    public Slider slider;
    public bool Reset;

    public void LoadLevel (int sceneIndex) {

        if (Reset) {
            PlayerPrefs.DeleteAll();
        }

        
            StartCoroutine(LoadAsync(sceneIndex));

        

    }

    IEnumerator LoadAsync (int sceneIndex) {
        
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

        loadingScreen.SetActive(true);

        while(!operation.isDone) {
            // Load progress pauses at 0.9 until activation, so dividing maps it to 0..1, e.g. 0.45
            // shows as 0.5.
            float progress = Mathf.Clamp01(operation.progress/.9f);
            slider.value = progress;
            
            yield return null;
        }
    }
}
