using CYDAVIK.BookPlayerUI.V1.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parent to a text element that shows the browser version number.
/// </summary>
public class UIVersionNumber : MonoBehaviour
{
  /// <summary>
  /// The prefab name.
  /// </summary>
  public const string PREFAB_NAME = "version_prefab_bookplayer";

  private const string CONTAINER_NAME = "RootContainer_Bookplayer";

  private const string INSTANCE_NAME = "VersionNumber";

  private const string VERSION_NUMBER = "v0.0.24";

  
  /// <summary>
  /// Create UI Version instance.
  /// </summary>
  public static UIVersionNumber Create(Transform p_parent)
  {
    GameObject version = (Instantiate(UIMainManager.m_uiPrefabs.m_uiVersionNumber) as GameObject);
    Transform parent = p_parent;
    if (parent == null)
    {
      parent = GameObject.Find(CONTAINER_NAME).transform;
    }
    version.transform.SetParent(
        parent,
        false);
    version.GetComponent<UIVersionNumber>().Initialize();
    version.name = INSTANCE_NAME;
    return version.GetComponent<UIVersionNumber>();
  }

  /// Initialize the UI version number.
  public void Initialize()
  {
    this.GetComponent<Text>().text = VERSION_NUMBER;
  }
}
