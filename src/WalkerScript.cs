/*
 * Pins a Foot to the ground. Entering a Ground-tagged trigger sticks the foot at the ground
 * collider's point closest to this transform, and leaving the trigger lets the foot follow its
 * targets again.
 */
using UnityEngine;

public class WalkerScript : MonoBehaviour
{
    [SerializeField]
    private Foot _foot;
    private Vector2 _parentPos;

    // Start is called before the first frame update
    void Start()
    {
    }

    private void Update()
    {
        _parentPos = transform.parent.position;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Ground")
        {
            _foot.StickTo(col.gameObject.GetComponent<Collider2D>().ClosestPoint(transform.position));
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Ground")
        {
            _foot.UnStick();
        }
    }
}
