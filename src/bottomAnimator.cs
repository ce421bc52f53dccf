/*
 * An Animator state behaviour with no overridden callbacks.
 */
using UnityEngine;

public class bottomAnimator : StateMachineBehaviour
{
}
