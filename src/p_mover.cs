/*
 * Drives a physics walker from PlayerInput. Update scales forces by _force times frame time, ramps
 * a run timer, moves the head, spreads or closes the feet, and runs while grounded. Each Ground
 * contact grants two jumps, and the second adds an air roll. Balance switches between a
 * rotation-locked plank with ballasts and a free-spinning body.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SocialPlatforms.Impl;

[RequireComponent(typeof(PlayerInput))]
public class p_mover : MonoBehaviour
{

    [SerializeField]
    private Transform _head;
    [SerializeField]
    private float _force = 1;
    [SerializeField]
    private PlayerInput m_PlayerInput;

    [SerializeField]
    private Transform _headTarget;
    private Vector2 m_Move;

    [SerializeField]
    private List<Foot> _footTargets = new List<Foot>();
    [SerializeField]
    private Rigidbody2D _rotateBody;
    [SerializeField]
    private Rigidbody2D _moveBody;
    [SerializeField]
    private DirectionalRotate direction;

    [SerializeField]
    private Transform _walkWheel;

    // power control variables
    [SerializeField]
    private float _maxForce;
    float[] _ballastValues = new float[4];

    // Jump-related variables
    [SerializeField]
    private Rigidbody2D[] _ballasts = new Rigidbody2D[2];
    private int _jumpsleft = 2; // default value = 2
    /// <summary>
    /// Scales how fast _airTimer grows: 0 while touching ground, 1 after leaving it.
    /// </summary>
    private float _airTimeM = 1;
    private bool _inAir;
    [SerializeField]
    private Rigidbody2D _plank;
    private bool _balanced = true;
    [SerializeField]
    private GameObject _airRollEffect;
    [SerializeField]
    private GameObject _jumpEffect;
    [SerializeField]
    private GameObject _jumpShockWave;
    private GameObject newFlip;

    // time variables
    private float _runTimer;
    private float _airTimer;

    /// <summary>
    /// Force scale for the current frame; with _force 1 at 60 fps it is about 0.0167.
    /// </summary>
    private float _deltaForce;

    // METHODS START

    // MOVEMENT RELATED

    public void OnMove(InputValue value)
    {
        m_Move = value.Get<Vector2>();
    }

    void Start()
    {
        _deltaForce = _force * Time.deltaTime;
        _inAir = true;
        _jumpsleft = 0;
    }

    // Update is called once per frame
    void Update()
    {
        _deltaForce = _force * Time.deltaTime;

        if (m_Move.x == 0)
        {
            ChangeFootTargets(-Time.deltaTime * 2); // makes characters legs the standard distance apart
            _runTimer = 0;
        }
        if (CalculateHeadOffSet().magnitude < 1000)
        {
            // The run timer grows to 1.5 seconds; it can pass 1.5 by one frame's delta before
            // being set back.
            if (_runTimer > 1.5)
            {
                _runTimer = 1.5f;
            }
            else
            {
                _runTimer += Time.deltaTime;
            }
            MoveHead();
        }
        if (_inAir)
        {
            // A large negative step drives every foot's mode to 0 at its next clamp.
            ChangeFootTargets(-1000);
        }
        if (!_inAir && m_Move.x != 0)
        {
            Run();
        }

        // After half a second of air time the walker counts as airborne, so the next jump uses the
        // air branch.
        if (_airTimer > 0.5)
        {
            _inAir = true;
        }

        _airTimer += Time.deltaTime * _airTimeM;
    }

    void FixedUpdate()
    {

    }

    private void LateUpdate()
    {
        if (newFlip != null)
        {
            // Keeps the air-roll effect at the walker's position even though it is parented to
            // _moveBody.
            newFlip.transform.position = transform.position;
        }
    }

    private void MoveHead()
    {
        _head.localPosition = m_Move * 1;
    }

    public void OnJump(InputValue value)
    {
        if (_jumpsleft > 0)
        {
            Jump();
        }
    }

    // position of the head from the joint.
    private Vector2 CalculateHeadOffSet()
    {
        return _head.position - _headTarget.position;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.tag == "Ground")
        {
            GroundReset();
        }
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        if (col.collider.tag == "Ground")
        {
            _airTimeM = 1;
        }
    }

    private void GroundReset()
    {
        Balance(true);
        _inAir = false;
        _airTimeM = 0;
        _airTimer = 0;
        _jumpsleft = 2;
    }

    private void AirRoll()
    {
        newFlip = Object.Instantiate(_airRollEffect, _moveBody.transform);
        // Torque follows horizontal speed, clamped to plus or minus _maxForce. The effect is
        // mirrored when the torque is negative, and the negated torque spins a body moving right
        // clockwise.
        float torqueForce = ClampForce(_moveBody.velocity.x * 500 * _deltaForce);
        if (torqueForce < 0)
        {
            newFlip.transform.localScale = new Vector2(-newFlip.transform.localScale.x, newFlip.transform.localScale.y);
        }
        _rotateBody.AddTorque(-torqueForce, ForceMode2D.Impulse);
    }

    private void ChangeFootTargets(float value)
    {
        foreach (Foot f in _footTargets)
        {
            f.ChangeMode(value);
        }

        // UnStick runs only for a change of exactly 0.
        if (value == 0)
        {
            foreach (Foot f in _footTargets)
            {
                f.UnStick();
            }
        }
    }

    private void Run()
    {
        // how long you hold the run key(button) affects speed
        Debug.Log("I'm running.");
        // Time enters twice, once directly and once through _deltaForce. At 60 fps with _force 1,
        // input 1 and a run timer of 1.5, the wheel turns about 1.25 degrees per frame.
        float wheelForce = _walkWheel.rotation.eulerAngles.z - (Time.deltaTime * m_Move.x * _deltaForce * 3000) * _runTimer;
        _walkWheel.eulerAngles = new Vector3(0, 0, wheelForce);
        ChangeFootTargets(Time.deltaTime); // increses distance between the two feet
        if (_rotateBody.velocity.magnitude < _maxForce)
        {
            _rotateBody.AddForce(new Vector2(m_Move.x, 0) * _deltaForce * 100 * _runTimer);
        }
    }

    private void Jump()
    {
        // Unlocks the plank and turns off the ballasts so the body can tumble until GroundReset
        // restores balance.
        Balance(false);
        Vector2 jumpForce;
        // From the ground the jump follows DirectionalRotate's direction. In the air it blends
        // half the normalized velocity with input: velocity (3, 4) and input (1, 0) give (1.3,
        // 0.4), times 1000 times _deltaForce.
        if (!_inAir)
        {
            var hit = Physics2D.Raycast(transform.position, -Vector2.up, 2);
            Object.Instantiate(_jumpEffect, hit.point, _moveBody.transform.rotation);
            jumpForce = direction.Dir.normalized * 1000 * _deltaForce;
        }
        else
        {
            jumpForce = (_moveBody.velocity.normalized / 2 + m_Move) * 1000 * _deltaForce;
        }
        _inAir = true;
        // A count of 1 here means the second of the two jumps, which adds the air roll.
        if (_jumpsleft == 1)
        {
            AirRoll();
        }
        Object.Instantiate(_jumpShockWave, transform.position, _rotateBody.transform.rotation);
        _rotateBody.AddForce(jumpForce, ForceMode2D.Impulse);
        _jumpsleft -= 1;
        Debug.Log("I Jump!");
    }

    private void Balance(bool value)
    {
        // Acts only on a change of state; true locks plank rotation and simulates the ballasts,
        // and false does the opposite.
        if (value != _balanced)
        {
            _plank.freezeRotation = value;

            foreach (Rigidbody2D b in _ballasts)
            {
                if (value)
                {
                    b.simulated = true;
                }
                else
                {
                    b.simulated = false;
                }
            }
            _balanced = value;
        }
    }

    private float ClampForce(float force)
    {
        if (force < -_maxForce)
        {
            return -_maxForce;
        }
        else if (force > _maxForce)
        {
            return _maxForce;
        }
        else
        {
            return force;
        }
    }
}
