using System;
using UnityEngine;

/// <summary>
/// Generic singleton parameters for a ScriptableObject inheritor type with a specific name getter.
/// </summary>
public abstract class ScriptableObjectParameters<T> : ScriptableObject where T : ScriptableObject
{
    private static T m_parameters;

    public static T Get(System.String a_path = "")
    {
        // The asset is cached per T, so only the first call that loads it uses its path. Later
        // calls return the cached asset whatever path they pass. A null result is retried on the
        // next call.
        if (ScriptableObjectParameters<T>.m_parameters == null)
        {
            Type type = typeof(T);
            String name = type.Name;

            // With no path the asset is loaded from the Resources root under the type's own name.
            if (a_path != System.String.Empty)
            {
                name = a_path + "/" + name;
            }
            
            ScriptableObjectParameters<T>.m_parameters = Resources.Load<T>(name);
        }
        return ScriptableObjectParameters<T>.m_parameters;
    }
}
