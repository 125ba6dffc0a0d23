// Stand-in for Unity's platform bridges (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy) and
// other small engine types. Not Unity: this machine is not Android or iOS, so the game's platform
// checks take their other branch and these are never reached there.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException("Not an Android device"); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException("Not an Android device"); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException("Not an Android device"); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
