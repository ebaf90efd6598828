/*
 * Gives each MonoBehaviour subtype one shared instance: the getter searches the scene on first
 * use, and Awake registers the first instance and removes the component from any later duplicates.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T instance
    {
        get
        {
            if (m_instance == null)
            	m_instance = FindObjectOfType(typeof(T)) as T;

            return m_instance;
        }
    }

	protected virtual void Awake()
	{
		if (m_instance == null)
        {
            m_instance = this as T;
        }
		else
        {
			Debug.LogWarningFormat("An instance of type {0} already exists. Deleting new instance", $"{GetType().Name}");
            Destroy(this);
        }
	}
}
