using UnityEngine;

/// <summary>
/// Snaps to the target in LateUpdate, after that frame's movement has run.
/// </summary>
public class GenericTransformFollowerScript : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    // Start is called before the first frame update
    void Start()
    {
    }

    private void LateUpdate()
    {
        transform.position = target.position;
    }
}
