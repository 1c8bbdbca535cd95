/*
 * Scene-loading singleton that shows a backdrop and drives a progress slider while a scene loads
 * asynchronously. LoadLevel goes through Instance, which finds an existing Loading or creates a
 * bare one and pins it across scene loads, so the coroutine keeps running after the old scene
 * unloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{

    /**
     * синглтон загрузки
     */
    #region Loading
    public GameObject Back;
    public Slider Progress;


    static Loading instance = null;

    public static Loading Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Loading>();
            }
            if (instance == null)
            {
                instance = new GameObject().AddComponent<Loading>();
            }

            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }
    }
    /**
     * Используй этот метод для перехода к уровню
     * @param название уровню т.е имя файла этого уровню
     */
    public static void LoadLevel(string LevelName)
    {
        Instance.Back.SetActive(true);
        Instance.StartCoroutine(Instance.cr_LoadLevel(LevelName));
    }
    #endregion


    private IEnumerator cr_LoadLevel(string LevelName)
    {
        // Waits for the end of the frame so the backdrop enabled in LoadLevel is drawn before
        // loading begins.
        yield return new WaitForEndOfFrame();
        AsyncOperation ao = SceneManager.LoadSceneAsync(LevelName);

        while (!ao.isDone)
        {
            // ao.progress goes from 0 toward 1 and is used directly as the slider value.
            Progress.value = ao.progress;
            yield return null;
        }

        yield return null;

        ao.allowSceneActivation = true;
        Back.SetActive(false);
    }
}
