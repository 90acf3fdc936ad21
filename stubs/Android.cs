// Stand-in for the Android activity that Unity reaches through AndroidJavaClass: there is no
// phone here, so each method called on the activity is printed and kept in a list.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class AndroidJavaObject : IDisposable
{
    /// <summary>Every call made on the activity, as "Method(arg,...)".</summary>
    public static readonly List<string> calls = new List<string>();

    public void Call(string methodName, params object[] args)
    {
        var call = methodName + "(" + string.Join(",", args) + ")";
        calls.Add(call);
        Engine.Print("Android: " + call, true);
    }

    public void Dispose() { }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) { }

    /// <summary>The static field asked for here is always the current activity.</summary>
    public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
}
