/*
 * Marks a labels button with the on or off state it requests.
 */
using UnityEngine;

public class ShowLabelsButton : MonoBehaviour 
{
	public bool m_on;
}
