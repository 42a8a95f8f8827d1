/*
 * Starts play by loading the scene named "MiniGame" whenever PlayGame is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MazeGUI : MonoBehaviour
{

    //Start the game
    public void PlayGame()
    {
        // Loading by name needs a scene called "MiniGame" in the build settings.
        SceneManager.LoadScene("MiniGame");
    }
}
