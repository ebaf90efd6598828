using UnityEngine;

public class iPhoneSpeaker : MonoBehaviour
{

    public static void ForceToSpeaker()
    {
      
    }
    
}
