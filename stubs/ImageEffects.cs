// Stand-in for UnityStandardAssets.ImageEffects (Unity's standard image effects): the vignette
// component, which the game only switches on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour { }
}
