using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    /// <summary>
    /// Both cubes run the same endless back-and-forth motion, once with the shortcut and once with
    /// the generic tween.
    /// </summary>
    void Start()
    {
        // DOTween setup
        // Not strictly necessary since these are the default settings,
        // but shows a way to setup DOTween settings by code (alternative to the DOTween Utility Panel)
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Move the cube by a relative offset in 1 second, ease is Linear by default.
        // SetLoops makes the cube go to and from again, then starts again.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        // Same movement for the second cube, using a generic tween on its position
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
