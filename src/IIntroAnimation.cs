using UnityEngine;

/// <summary>
/// Base of the intro panels: each panel plays its own animation and then starts NextAnimation.
/// </summary>
public abstract class IIntroAnimation : MonoBehaviour
{
    public IIntroAnimation NextAnimation;
    public bool animationEnd;

    public abstract void AnimationStart();
    public abstract void AnimationEnd();
    public abstract void AnimationSkip();
    public abstract void AnimationReset();
}
