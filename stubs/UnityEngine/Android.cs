// Stand-in for Unity's Android Java bridge: there is no Java VM here, so each call made through it
// is logged and gives a stand-in object.
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Host.Log("[java] new " + className + "(" + Args(args) + ")");
		}

		internal static string Args(object[] args)
		{
			return string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.className : a?.ToString() ?? "null"));
		}

		public void Call(string methodName, params object[] args)
		{
			Host.Log("[java] " + className + "." + methodName + "(" + Args(args) + ")");
		}
		public void CallStatic(string methodName, params object[] args)
		{
			Host.Log("[java] " + className + "." + methodName + "(" + Args(args) + ")");
		}
		public T GetStatic<T>(string fieldName)
		{
			Host.Log("[java] " + className + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
