/*
 * Moves the player by its own velocity integration. Update calls updateForces, which applies
 * gravity, horizontal input and jumps, clamps and integrates velocity and sets animator triggers.
 * It then casts eight short rays that push the player out of Default-layer objects and cancel
 * velocity into them. _OnGround from that pass is read by the next frame's updateForces.
 * FreezeControllsTimer, IsDancing and IsHugging are public so event code can freeze input and
 * request dance or hug poses.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public GameObject player;
    public float FreezeControllsTimer;
    public bool IsDancing;
    public bool IsHugging;
    private Vector2 _Velocity;
    // Constant SCALES
    private float _SpeedX = 3.0f;
    private float _SpeedY = 10.0f;
    private float _GroundAccX = 15.0f;
    private float _AirAccX = 7.0f;
    private float _Gravity = 8.0f;
    private float _JumpSpeed = 8.0f;
    private float _GroundDampingX = 100.0f;
    // State references
    private bool _OnGround;
    private bool _OnCeiling;
    private bool _OnRight;
    private bool _OnLeft;

    // Start is called before the first frame update
    void Start()
    {
        _Velocity = new Vector2(0.0f, 0.0f);
    }

    private void updateForces()
    {
        // Counts down to zero; while above zero, ground acceleration and jumping are ignored,
        // though the airborne branch still applies input.
        FreezeControllsTimer = Mathf.Max(0.0f, FreezeControllsTimer - Time.deltaTime);
        bool ControlsFrozen = FreezeControllsTimer > 0.0f;
        _Velocity.y -= Time.deltaTime * _Gravity;
        float HorizontalInput = Input.GetAxis("Horizontal");
        if (_OnGround)
        {
            if (HorizontalInput == 0.0f)
            {
                // With no ground input, x speed is scaled by 1 - 100·dt, floored at 0.01: at dt
                // 0.016 the floor applies, keeping 1% per frame; at dt 0.005 speed halves.
                _Velocity.x *= Mathf.Max(1.0f - _GroundDampingX * Time.deltaTime, 0.01f);
            }
            else if (!ControlsFrozen)
            {
                _Velocity.x += _GroundAccX * Time.deltaTime * HorizontalInput;
            }
        }
        else
        {
            _Velocity.x += _AirAccX * Time.deltaTime * HorizontalInput;
        }
        if (_OnGround && Input.GetKey(KeyCode.Space) && !ControlsFrozen)
        {
            _Velocity.y = _JumpSpeed;
        }
        _Velocity.x = Mathf.Clamp(_Velocity.x, -_SpeedX, _SpeedX);
        _Velocity.y = Mathf.Clamp(_Velocity.y, -_SpeedY, _SpeedY);
        // Only this step caps dt at 0.033 s, so one long frame moves at most about 0.1 units
        // sideways; gravity above uses the full dt.
        Vector3 delta = new Vector3(_Velocity.x, _Velocity.y, 0.0f) * Mathf.Min(Time.deltaTime, 0.033f);
        player.transform.position += delta;
        var animator = player.GetComponent<Animator>();
        // While frozen with IsDancing or IsHugging set, only that trigger fires; once unfrozen
        // both flags are cleared, so callers must re-arm them every frame.
        if (ControlsFrozen)
        {
            if (IsDancing)
            {
                animator.SetTrigger("isDancing");
                return;
            }
            else if (IsHugging)
            {
                animator.SetTrigger("isHugging");
                return;
            }
        }
        else
        {
            IsDancing = false;
            IsHugging = false;
        }
        // Running triggers need speed above a quarter of the cap, 0.75 units per second.
        if (_Velocity.x > _SpeedX * 0.25f)
        {
            animator.SetTrigger("isRunningRight");
        }
        else if (_Velocity.x < _SpeedX * -0.25f)
        {
            animator.SetTrigger("isRunningLeft");
        }
        // Ground wins over airborne states; in the air the sign of y velocity picks falling or
        // jumping.
        if (_OnGround)
        {
            animator.SetTrigger("isStanding");
        }
        else if (_Velocity.y < 0.0f)
        {
            animator.SetTrigger("isFalling");
        }
        else
        {
            animator.SetTrigger("isJumping");
        }
    }

    // Update is called once per frame
    void Update()
    {
        updateForces();
        var position = player.transform.position;
        // Each side is probed at two points: vertical rays 0.4 left and right, horizontal rays 0.2
        // below and 0.4 above.
        Vector2 LeftPosition = new Vector2(position.x - 0.4f, position.y);
        Vector2 RightPosition = new Vector2(position.x + 0.4f, position.y);
        Vector2 BottomPosition = new Vector2(position.x, position.y - 0.2f);
        Vector2 TopPosition = new Vector2(position.x, position.y + 0.4f);
        Vector2 DownDirection = new Vector2(0.0f, -1.0f);
        Vector2 UpDirection = new Vector2(0.0f, 1.0f);
        Vector2 LeftDirection = new Vector2(-1.0f, 0.0f);
        Vector2 RightDirection = new Vector2(1.0f, 0.0f);
        // Cleared every frame and set again only by a down ray that has to push the player up.
        _OnGround = false;

        // Bit 0 selects only Unity's Default layer.
        int DefaultLayerMask = 1;
        RaycastHit2D DownRaycastHitLeft = Physics2D.Raycast(LeftPosition, DownDirection, 2.0f, DefaultLayerMask);
        if (DownRaycastHitLeft.transform)
        {
            // Uses the hit object's pivot, not the hit point: the player must stay at least 1
            // above it. Example: pivot y 2, player y 2.7 gives delta 0.3, lifting the player to 3.
            float delta = DownRaycastHitLeft.transform.position.y + 1.0f - player.transform.position.y;
            if (delta > 0.0f)
            {
                player.transform.position += new Vector3(0.0f, delta, 0.0f);
                // Keeps upward speed, so a jump begun this frame survives, but cancels falling.
                _Velocity.y = Mathf.Max(0.0f, _Velocity.y);
                _OnGround = true;
            }
        }
        RaycastHit2D DownRaycastHitRight = Physics2D.Raycast(RightPosition, DownDirection, 2.0f, DefaultLayerMask);
        if (DownRaycastHitRight.transform)
        {
            // Recomputed from the already corrected position, so if the left ray lifted the player
            // onto the same object this adds nothing.
            float delta = DownRaycastHitRight.transform.position.y + 1.0f - player.transform.position.y;
            if (delta > 0.0f)
            {
                player.transform.position += new Vector3(0.0f, delta, 0.0f);
                _Velocity.y = Mathf.Max(0.0f, _Velocity.y);
                _OnGround = true;
            }
        }
        RaycastHit2D UpRaycastHitLeft = Physics2D.Raycast(LeftPosition, UpDirection, 2.0f, DefaultLayerMask);
        if (UpRaycastHitLeft.transform)
        {
            // Ceiling mirrors the floor: player y may be at most the object's y minus 1, and
            // upward speed is cancelled.
            float delta = UpRaycastHitLeft.transform.position.y - 1.0f - player.transform.position.y;
            if (delta < 0.0f)
            {
                player.transform.position += new Vector3(0.0f, delta, 0.0f);
                _Velocity.y = Mathf.Min(0.0f, _Velocity.y);
                _OnCeiling = true;
            }
        }
        RaycastHit2D UpRaycastHitRight = Physics2D.Raycast(RightPosition, UpDirection, 2.0f, DefaultLayerMask);
        if (UpRaycastHitRight.transform)
        {
            float delta = UpRaycastHitRight.transform.position.y - 1.0f - player.transform.position.y;
            if (delta < 0.0f)
            {
                player.transform.position += new Vector3(0.0f, delta, 0.0f);
                _Velocity.y = Mathf.Min(0.0f, _Velocity.y);
                _OnCeiling = true;
            }
        }
        RaycastHit2D LeftRaycastHitBottom = Physics2D.Raycast(BottomPosition, LeftDirection, 2.0f, DefaultLayerMask);
        if (LeftRaycastHitBottom.transform)
        {
            // Walls use the same 1-unit rule on x: at least object x + 1 on the left, at most
            // object x - 1 on the right, cancelling only velocity toward the wall.
            float delta = LeftRaycastHitBottom.transform.position.x + 1.0f - player.transform.position.x; 
            if (delta > 0.0f)
            {
                player.transform.position += new Vector3(delta, 0.0f, 0.0f);
                _Velocity.x = Mathf.Max(0.0f, _Velocity.x);
                _OnLeft = true;
            }
        }
        RaycastHit2D LeftRaycastHitTop = Physics2D.Raycast(TopPosition, LeftDirection, 2.0f, DefaultLayerMask);
        if (LeftRaycastHitTop.transform)
        {
            float delta = LeftRaycastHitTop.transform.position.x + 1.0f - player.transform.position.x;
            if (delta > 0.0f)
            {
                player.transform.position += new Vector3(delta, 0.0f, 0.0f);
                _Velocity.x = Mathf.Max(0.0f, _Velocity.x);
                _OnLeft = true;
            }
        }
        RaycastHit2D RightRaycastHitBottom = Physics2D.Raycast(BottomPosition, RightDirection, 2.0f, DefaultLayerMask);
        if (RightRaycastHitBottom.transform)
        {
            float delta = RightRaycastHitBottom.transform.position.x - 1.0f - player.transform.position.x;
            if (delta < 0.0f)
            {
                player.transform.position += new Vector3(delta, 0.0f, 0.0f);
                _Velocity.x = Mathf.Min(0.0f, _Velocity.x);
                _OnRight = true;
            }
        }
        RaycastHit2D RightRaycastHitTop = Physics2D.Raycast(TopPosition, RightDirection, 2.0f, DefaultLayerMask);
        if (RightRaycastHitTop.transform)
        {
            float delta = RightRaycastHitTop.transform.position.x - 1.0f - player.transform.position.x;
            if (delta < 0.0f)
            {
                player.transform.position += new Vector3(delta, 0.0f, 0.0f);
                _Velocity.x = Mathf.Min(0.0f, _Velocity.x);
                _OnRight = true;
            }
        }
    }
}
