using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Abstract Sound parameters is a ScriptableObject that contains the container class of all the Sound stringification enum.
/// </summary>
public abstract class SoundParameters : ScriptableObjectParameters<SoundParameters>
{
    /// <summary>
    /// Class name container.
    /// </summary>
    [HideInInspector]
    public string ClassName;

    /// <summary>
    /// Lists of the sound sources.
    /// </summary>
    [HideInInspector]
    public List<string> EnumList = new List<string>();

    /// <summary>
    /// The array's order defines the clip indices taken by SoundManager.Play and Stop. An empty
    /// array makes them log an error and play nothing.
    /// </summary>
    public abstract AudioClip[] GetSources();
}
