/*
 * Pressing Escape on this screen loads the scene named TutorialScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialScreen : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("TutorialScene");
        }
    }
}
