/*
 * Runs a physics-driven 2D character. charControl sets MoveVector and calls Jump, and FixedUpdate
 * turns the move into force. LateUpdate handles delayed turning and feeds the animator and speed
 * texts. Ground and Wall collisions set inAir, walled and canTurn, and the shared _speedMultiplier
 * scales the move force.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
public class charBaseBehaviour : MonoBehaviour
{
    [SerializeField]
    private charControl control;
    [SerializeField]
    private TextMeshProUGUI globalSpeedText;
    [SerializeField]
    private TextMeshProUGUI forwardSpeedText;
    [SerializeField]
    private Transform _model;
    [SerializeField]
    private WheelJoint2D _wheel;

    private Animator _animator;
    private Rigidbody2D rb;
    private float _currentTurnRate;
    private float _stickTime;
    /// <summary>
    /// Per-axis velocity cap; through TurnToMetres it shows as 10 m/s on the speed texts.
    /// </summary>
    private float maxSpeed = 47f;
    private float _speed;
    private float _turnRate = 0.3f;
    private float _magnitudeX;
    private float _verticalSpeed;
    private float _speedMultiplier = 1.0f;
    private Vector2 _move;
    private Vector2 _jump;
    public bool IsInAir { get { return inAir; } }
    private int dir;
    private bool inAir;
    private bool canTurn;
    private bool walled;

    public Vector2 MoveVector { get { return _move; } set { _move = value; } }
    private bool crouch;
    public bool Crouch { get { return crouch; } set { crouch = value; } }

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        inAir = true;
        walled = false;
        dir = 1;
        _animator = GetComponent<Animator>();
        _stickTime = 0f;
        crouch = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Speed follows the multiplier: 20 on the ground, 0 after Walled.
        _speed = 20.0f * _speedMultiplier;

        if (_move.x != 0)
        {
            _animator.SetBool("running", true);
        }
        else
        {
            _animator.SetBool("running", false);
        }

        // clamp X and Y speed directly
        float clampedX = Mathf.Clamp(rb.velocity.x, -maxSpeed, maxSpeed);
        // The axes are clamped separately, so diagonal speed can reach about 66.5, which is 47
        // times the square root of 2.
        float clampedY = Mathf.Clamp(rb.velocity.y, -maxSpeed, maxSpeed);
        rb.velocity = new Vector2(clampedX, clampedY);
    }

    private void FixedUpdate()
    {

        Move();

        if (inAir)
        {
            // Each airborne physics step cuts the move force by 15 percent; after 10 steps it is
            // about 0.2 of the ground value.
            _speedMultiplier *= 0.85f;
        }

        if (_move.x != 0)
        {
            // The clamp lifts any held input straight to at least 2 and caps it at 5, so the
            // animator sees values from 0.43 to 1.06.
            _stickTime = Mathf.Clamp(_stickTime + Time.deltaTime, 2, 5);
            _animator.SetFloat("stickTime", Singleton.TurnToMetres(_stickTime));
        }
        else if (!inAir && _move.x == 0) // resistance for flat(non-slope) surface
        {
            // Ground drag opposes horizontal velocity; with the default 0.02 s fixed step, a speed
            // of 10 gives a force of -20.
            rb.AddForce(new Vector2((rb.velocity.x * 100f) * -Time.deltaTime, 0));
        }

        if (walled)
        {
            rb.AddForce(new Vector2(0, Vector2.up.y * 0.9f));
            rb.velocity = new Vector2(0, rb.velocity.y);
        }
        // check for rotation and reseting that lag to 0
        _wheel.transform.localRotation = Quaternion.identity;
    }

    private void LateUpdate()
    {
        if (canTurn)
        {
            // Input here has a y of 0, so normalized x is 1, -1 or 0. Holding the reverse for
            // _turnRate seconds flips the character, and the flip makes this test false, so the
            // timer resets.
            if (_move.normalized.x == -dir)
            {
                _currentTurnRate += Time.deltaTime;
                _stickTime = 0f;
                if (_currentTurnRate >= _turnRate)
                {
                    Flip(-dir);
                }
            }
            else
            {
                _currentTurnRate = 0f;
            }
        }
        _animator.SetBool("walled", walled);
        _animator.SetBool("inAir", inAir);
        _verticalSpeed = Singleton.TurnToMetres(rb.velocity.y);
        // Multiplying by dir makes forward speed positive in the facing direction: velocity -9.4
        // with dir -1 reads as 2 m/s.
        _magnitudeX = Singleton.TurnToMetres(rb.velocity.x * dir);
        _animator.SetFloat("verticalSpeed", _verticalSpeed);
        _animator.SetFloat("forwardSpeed", _magnitudeX);

        if (!walled && !inAir)
        {
            _speedMultiplier = 1f;
        }
        UpdateTexts();
    }

    private void Flip(int direction)
    {

        if (direction != 1 && direction != -1)
        {
            direction = 1;
        }

        dir = direction;
        _model.localScale = new Vector3(1, direction, 1);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Tags are checked only when landing from the air; any collision while grounded clears
        // walled and allows turning again.
        if (inAir)
        {
            if (collision.collider.tag == "Ground" || collision.collider.tag == "Wall")
            {
                inAir = false;
                canTurn = true;

                if (collision.collider.tag == "Ground")
                {
                    _speedMultiplier = 1;

                }
                else if (collision.collider.tag == "Wall")
                {
                    // If the wall lies on the side the character faces, it flips to face away
                    // before clinging, so a wall jump pushes off the wall.
                    if ((new Vector2(collision.collider.transform.position.x - transform.position.x, 0)).normalized.x == dir)
                    {
                        Flip(-dir);
                    }
                    Walled();
                }
            }
        }
        else
        {
            walled = false;
            canTurn = true;

        }
    }

    private void Walled()
    {
        walled = true;
        _speedMultiplier = 0;
    }

    private void UpdateTexts()
    {
        float globalSpeed = Singleton.TurnToMetres(rb.velocity.magnitude);
        string gS = globalSpeed.ToString("0.00");
        string fSpeed = _magnitudeX.ToString("0.00");
        globalSpeedText.text = "Global Speed: " + gS + " m/s";
        forwardSpeedText.text = "Forward Speed: " + fSpeed + " m/s";
    }


    // METHODS
    public void Jump()
    {
        inAir = true;
        canTurn = false;

        // A wall jump pushes along the facing direction, which points away from the wall after the
        // landing flip. Otherwise input and current speed shape x: input 1 and velocity 30 give
        // (8, 20).
        if (walled)
        {
            walled = false;
            _jump = new Vector2(dir * 20, 20);
        }
        else
        {
            _jump = new Vector2((_move.x * 5) + (rb.velocity.x / 10), 20);
        }
        rb.AddForce(_jump, ForceMode2D.Impulse);
    }

    public void Move()
    {
        rb.AddForce(_move * _speed);
    }
}
