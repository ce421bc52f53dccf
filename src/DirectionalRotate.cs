using UnityEngine;

/// <summary>
/// Rotates this object so its up axis points along a direction: the rigidbody velocity if one is
/// set, else from t1 to t2.
/// </summary>
public class DirectionalRotate : MonoBehaviour
{
    [SerializeField]
    private Transform t1;
    [SerializeField]
    private Transform t2;
    [SerializeField]
    private Rigidbody2D rb;
    private Vector2 dir;
    private Vector2 lastDir;
    public Vector2 Dir { get { return dir; } }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (rb == null)
        {
            dir = t2.position - t1.position;
        }
        else
        {
            dir = rb.velocity;
        }
        // Skips the rotation when the direction is unchanged since last frame.
        if (lastDir != dir)
        {

            transform.rotation = Quaternion.FromToRotation(Vector2.up, dir); // aotuomatically calculates for quaternion's Z axis
        }
        lastDir = dir;
    }
}
