using UnityEngine;
using UnityEngine.SceneManagement;

public class ABButton : MonoBehaviour
{
  public ABButton()
  {
  }

  private void OnGUI()
  {
    int size = Screen.height / 12;
    if (!GUI.Button(new Rect((float) (Screen.width / 2 - size), (float) (Screen.height - size), (float) (size * 2), (float) size), "A/B"))
      return;
    SceneManager.LoadScene("ABSwitcher");
  }
}
