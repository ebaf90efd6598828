/*
 * MonoBehaviour with empty Start and Update, so attaching it changes nothing.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

public class EndGameOC : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
