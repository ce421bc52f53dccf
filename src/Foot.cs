/*
 * Places a foot each frame. Most of the time it slides between two targets by a 0..1 mode that
 * ChangeMode nudges; while stuck, it holds the point given to StickTo until UnStick.
 */
using System.Collections.Generic;
using UnityEngine;

public class Foot : MonoBehaviour
{
    [SerializeField]
    private List<Transform> targets = new List<Transform>();
    [Range(0, 1)]
    [SerializeField]
    private float _mode;
    [SerializeField]
    private Vector2 _stickPoint;
    private Vector2 _parentPos;
    private bool _stickEnabled = false;
    private Ground1 _ground;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _parentPos = transform.parent.position;
    }

    private void LateUpdate()
    {
        // The clamp is here, not in ChangeMode, so a nudge can overshoot until the next
        // LateUpdate: mode 0.9 plus 0.3 reads 1.2 and is pulled back to 1.
        if (_mode < 0)
        {
            _mode = 0;
        }
        else if (_mode > 1)
        {
            _mode = 1;
        }

        if (!_stickEnabled)
        {
            Follow(Vector2.Lerp(targets[0].position, targets[1].position, _mode));
        }
        else
        {
            Follow(_stickPoint);
        }
    }

    public void StickTo(Vector2 point)
    {
        // Only the first contact point is kept; later calls are ignored until UnStick.
        if (!_stickEnabled)
        {
            _stickPoint = point;
            _stickEnabled = true;
        }
    }

    public void UnStick()
    {
        if (_stickEnabled)
        {
            _stickEnabled = false;
        }
    }

    private void Follow(Vector2 position)
    {
        transform.position = position;
    }

    public void ChangeMode(float value)
    {
        _mode += value;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Ground contact plays the step sound through Ground1.
        if (col.tag == "Ground")
        {
            _ground = col.GetComponent<Ground1>();

            _ground.createEffect("step");
        }
    }
}
