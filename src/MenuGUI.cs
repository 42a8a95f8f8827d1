using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuGUI : MonoBehaviour
{

    //Go back to the menu
    public void GoToMenu()
    {
        // The scene name must match a scene in the build settings.
        SceneManager.LoadScene("Start");
    }
}
