/*
 * Serves as the shared base for the effects: it holds the color tag, render queue, progress and
 * running flag that subclasses advance, and declares RunEffect to start them.
 */
using UnityEngine;

public abstract class C_FadeEffect : MonoBehaviour
{
    public string Color;
    public int RenderQueue;
    protected float AnimProgress;

	// камера 
    public GameObject MainCamera;
    // запущена ли анимация
    protected bool Run;

    public float GetAnimProgress()
    {
        return AnimProgress;
    }

    public bool IsAnimationRunning()
    {
        return Run;
    }
    

    void Start()
    {

    }

    void Update ()
    {
    
    }

    public abstract void RunEffect();
}
