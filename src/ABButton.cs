/*
 * Draws a centered "A/B" button at the bottom of the screen that loads the ABSwitcher scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ABButton : MonoBehaviour
{
  public ABButton()
  {
  }

  private void OnGUI()
  {
    // The button is one twelfth of the screen tall and two of those units wide. On a 1200x600
    // screen that is 100x50, with its top-left corner at (500, 550).
    int size = Screen.height / 12;
    if (!GUI.Button(new Rect(Screen.width / 2 - size, Screen.height - size, size * 2, size), "A/B"))
      return;
    SceneManager.LoadScene("ABSwitcher");
  }
}
