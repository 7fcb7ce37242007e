using UnityEngine;

/// <summary>
/// AI cow that steers a separate physics sphere toward a point behind the ball, so the ball is
/// pushed away from the opposite goal.
/// </summary>
public class BotCowBehaviour : MonoBehaviour
{
    public float maxSpeed;
    public float movePower;
    public float steerPower;
    public float airDrag;
    public float groundDrag;
    public float detectionRadius;
    public bool isBlue;
    public Rigidbody sphereRB;
    public Transform ownGoal;
    public Transform oppositeGoal;
    public LayerMask groundLayer;

    private bool isGrounded;
    private float currentSpeed;
    private float targetSpeed;

    private Transform ball;
    private Vector3 target;
    private float ballRadius;
    private float ballRadiusOffset;
    private AudioSource gallopSFX;

    void Start()
    {
        // Detaches the sphere so its physics movement is not dragged along by this transform,
        // which follows it instead.
        sphereRB.transform.parent = null;

        //Randomises gallop timing to feel more natural
        gallopSFX = GetComponent<AudioSource>();
        // A random start within the clip keeps several cows' gallops out of step.
        float randomStart= Random.Range(0f, 11f);
        gallopSFX.time = randomStart;
        gallopSFX.Play();

        // Throws here if no Ball-tagged collider exists yet, since the result is used without a
        // null check.
        ball = FindBall();
        ballRadius = ball.GetComponent<SphereCollider>().radius; // get colldier out of sphere
        // Aims well behind the ball when far away; Update shrinks this to 3 radii within 5 units.
        ballRadiusOffset = ballRadius * 10f;
    }

    private void Update()
    {
        // Searched every frame because the ball object is replaced after each goal.
        ball = FindBall();
        // Makes it so the cow pushes the ball towards the goal, rather than hitting the centre of the ball
        if (Vector3.Distance(transform.position, ball.position)<5f)
        {
            ballRadiusOffset = ballRadius * 3f;
        }
        else
        {
            ballRadiusOffset = ballRadius * 10f;
        }
        // Must run after the offset is chosen, as the target depends on it.
        target = GetBallTarget();

        if (IsBallAirborne())
        {
            BallInAirBehaviour();
        }
        else
        {
            BallOnGroundBehaviour();
        }
        SphereHandling();
    }

    private void FixedUpdate()
    {
        Vector3 goalTarget = FlatDirectionTo(oppositeGoal);
        // Scales the target speed by how much the BotCow faces the opposite goal
        float match = Vector3.Dot(transform.forward, goalTarget);
        // A negative dot product, when facing away, flips the sign of targetSpeed.
        targetSpeed *= match;
        // Uses currentSpeed, which Update sets; the scaled targetSpeed feeds only the next
        // MoveTowards.
        sphereRB.AddForce(transform.forward * currentSpeed, ForceMode.Acceleration);

        if (sphereRB.velocity.magnitude > maxSpeed)
        {
            sphereRB.velocity = sphereRB.velocity.normalized * maxSpeed;
        }
        // Volume runs 0 to 1 because the speed is capped at maxSpeed above.
        gallopSFX.volume = sphereRB.velocity.magnitude / maxSpeed;
        
        if (!isGrounded)
        {
            // Extra downward push while airborne so the sphere lands faster.
            sphereRB.AddForce(transform.up * -30f);
        }
    }

    private void BallInAirBehaviour()
    {
        // Aims halfway between the ball and its own goal, placing the cow to defend while the ball
        // falls.
        Quaternion lookRotation = Quaternion.LookRotation((ball.position + ownGoal.position) / 2 - transform.position); // As the ball is in the air, find the point between it and its own goal
        targetSpeed = movePower; // Because you cant move in the air, change your forward rather than moving you forward
        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, steerPower * Time.deltaTime);
        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, Time.deltaTime * movePower);
    }

    private void BallOnGroundBehaviour()
    {
        // target is already a normalised direction, so it serves as the look direction.
        Quaternion lookRotation = Quaternion.LookRotation(target);
        float angleToTarget = Vector3.Angle(transform.forward, target);
        float movementMultiplier = AdjustBasedOnAngle(angleToTarget);

        // Makes it so the cow is not more likely to go under the ball
        targetSpeed = movementMultiplier * movePower;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, steerPower * Time.deltaTime);
        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, Time.deltaTime * movePower);
    }

    // Method for finding the ball using an unlimited sphere overlap
    private Transform FindBall()
    {
        // An infinite radius returns every collider in the scene, so this cost grows with the
        // scene size.
        Collider[] inRadius = Physics.OverlapSphere(transform.position, float.PositiveInfinity);

        foreach (var collider in inRadius)
        {
            if (collider.CompareTag("Ball"))
                return collider.transform;
        }

        // Null means there is no ball; the callers do not check for it.
        return null;
    }

    // Method to get a point that moves the ball twoards the cows goal.
    private Vector3 GetBallTarget()
    {
        Vector3 oppToBall = ball.position - oppositeGoal.position;
        oppToBall.Normalize();
        // Point past the ball on the far side from the opposite goal, offset by ballRadiusOffset,
        // as a direction from the cow.
        Vector3 ballTarget = ball.position + oppToBall * ballRadiusOffset - transform.position;
        ballTarget.Normalize();
        return ballTarget;
    }

    // Gets the flat direction from this cow to a Transform.
    private Vector3 FlatDirectionTo(Transform target)
    {
        Vector3 direction = target.position - transform.position;
        // Flattening keeps ball height out of the heading used for speed scaling.
        direction.y = 0;
        direction.Normalize();
        return direction;
    }

    // Using the angle to the target, slow down the cow if it is more likely to travel under the ball
    private float AdjustBasedOnAngle(float angleToTarget)
    {
        float movementMultiplier = 1f;

        // Above 40 degrees, speed drops to 15 percent; 25 to 40 gives 33 percent, 15 to 25 gives
        // 50 percent, and 15 or less keeps full speed.
        if (angleToTarget > 40f)
        {
            movementMultiplier = 0.15f;
        }
        else if (angleToTarget > 25f)
        {
            movementMultiplier = 0.33f;
        }
        else if (angleToTarget > 15f)
        {
            movementMultiplier = 0.5f;
        }

        return movementMultiplier;
    }

    // Handles the movement and out of bounds of the sphere collider.
    private void SphereHandling()
    {
        transform.position = sphereRB.transform.position;
        RaycastHit hit;
        // When the ray misses, hit.normal is zero and the alignment below works from that.
        isGrounded = Physics.Raycast(transform.position, -transform.up, out hit, 10, groundLayer);
        transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;

        if (isGrounded)
        {
            sphereRB.drag = groundDrag;
        }
        else
        {
            sphereRB.drag = airDrag;
        }
    }

    //Method for finding out if the ball is in the air
    private bool IsBallAirborne()
    {
        RaycastHit hit;
        bool groundBelowBall = Physics.Raycast(ball.position, Vector3.down, out hit, float.PositiveInfinity, groundLayer);
        // Counts as airborne with no ground below, or at 8 or more units above it.
        return !groundBelowBall || hit.distance >= 8;
    }
}
