/*
 * Each physics step moves its Rigidbody2D to the target's position through MovePosition, without
 * setting the transform directly.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class RigidbodyMover : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    private Rigidbody2D rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        rb.MovePosition(target.position);
    }
}
