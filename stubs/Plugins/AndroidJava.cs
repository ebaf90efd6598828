// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass), written from the app's
// calls in ConnectivityManager and LowMemoryWarningHandler: new AndroidJavaClass(name).GetStatic<AndroidJavaObject>(field),
// new AndroidJavaObject(className), Call(method, args) and Call<T>(method, args). There is no Java VM here (the app only
// goes this way when Application.platform is Android): objects are made, calls are recorded and answer default values.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string m_className;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject " + m_className + "." + methodName + ": no Java VM here, nothing done.");
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject " + m_className + "." + methodName + ": no Java VM here, nothing returned.");
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}
