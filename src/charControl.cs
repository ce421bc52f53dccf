/*
 * Forwards PlayerInput messages to charBaseBehaviour. Moves keep only the horizontal axis, and a
 * jump passes through only while the character is not airborne.
 */
using UnityEngine;
using UnityEngine.Jobs;
using UnityEngine.InputSystem;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(PlayerInput))]
[RequireComponent(typeof(Animator))]
public class charControl : MonoBehaviour
{

    [SerializeField]
    private charBaseBehaviour _char;
    public void OnMove(InputValue value)
    {
        _char.MoveVector = new Vector2(value.Get<Vector2>().x, 0);
    }

    public void OnJump()
    {

        if (!_char.IsInAir)
        {
            _char.Jump();
        }
    }
}
