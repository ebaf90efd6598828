using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CYDAVIK.Forms.V1
{
	[System.Serializable]
	/// <summary>
	/// An object that contains key and value for input fields.
	/// </summary>
	public class InputFieldContainer
	{
		[SerializeField]
		private string m_key;
		public string key { get { return m_key; } }

		[SerializeField]
		private InputField m_value;
		public InputField val { get { return m_value; } }
	}

	
	/// <summary>
	/// Basic form.
	/// </summary>
	public class BasicForm : MonoBehaviour
	{
		[SerializeField]
		private UnityDictionaryEvent m_onSubmit;

		[SerializeField]
		private List<InputFieldContainer> m_formFields = new List<InputFieldContainer>();

		private Dictionary<string, string> m_inputData = new Dictionary<string, string>();
		
		/// <summary>
		/// Submits the data.
		/// </summary>
		public void SubmitData()
		{
			foreach (var item in m_formFields)
			{
				try
				{
					m_inputData[item.key] = item.val.text;
				}
				catch (System.Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
			m_onSubmit.Invoke(m_inputData);
		}
	}
}
