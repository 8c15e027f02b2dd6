/*
 * Destroys its object once the current state on the Animator's first layer has played past one
 * full loop.
 */
using UnityEngine;

public class SpriteController : MonoBehaviour
{
    Animator animator;

    void OnEnable()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            Destroy(gameObject);
    }
}
