using UnityEngine;

public class MainExample : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        Keyboard.Create(null);
    }
}
