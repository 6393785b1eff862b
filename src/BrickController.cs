/*
 * Moves one sushi plate, here called a brick, across the screen and breaks it apart. Other code
 * sets its velocity and an optional stop distance, then calls BrickSmash on a successful chop or
 * HitLeft/HitRight when only the plate was struck. A smash disables the collider and schedules the
 * whole object's destruction after three seconds. A perfect smash splits the plate into two
 * physics halves; any other smash plays animations. A side hit throws the plate parts, sticks and
 * sushi with random forces, and Chopped is the flag outside code reads to learn that a chop
 * happened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrickController : MonoBehaviour {

    [SerializeField]
    private GameObject[] brickMasks;

    [SerializeField]
    private Rigidbody2D rigidbody2d;

    [SerializeField]
    private Rigidbody2D[] plateParts;

    [SerializeField]
    private GameObject plateMata;

    [SerializeField]
    private GameObject plateShadow;

    [SerializeField]
    private Rigidbody2D[] sticks;

    [SerializeField]
    private ParticleSystem[] eatParticles;

    [SerializeField]
    private Animator plateAnimator;

    [SerializeField]
    private Animator sticksAnimator;

    private bool handSmashed;
    /// <summary>
    /// Set once by BrickSmash; together with handSmashed it makes any later smash call return at
    /// once.
    /// </summary>
    private bool brickSmashed;

    /// <summary>
    /// Becomes true on the first successful BrickSmash and is never cleared here.
    /// </summary>
    public bool Chopped {get; private set;}

    public SushiController sushiController;

    /// <summary>
    /// Absolute x beyond which Update halts the brick; zero or less means no stop is pending.
    /// </summary>
    private float distanceToStop;

    private float brickSize;

    private bool leftHit;
    private bool rightHit;

    // Use this for initialization
    public void Start () {
        leftHit = false;
        rightHit = false;
    }

    public void BrickSmash(bool perfectChop)
    {
        // Guard so particles, animators and the delayed destroy run only once per brick.
        if (brickSmashed || handSmashed) return;
        
        Chopped = true;
        brickSmashed = true;
        // Disabling the collider keeps the smashed brick from raising further trigger events.
        GetComponent<BoxCollider2D>().enabled = false;

        DestroySushiWithDelay();

        // A perfect chop replaces the plate with two simulated halves; otherwise the plate's own
        // animation plays.
        if(perfectChop)
        {
            plateShadow.SetActive(false);
            DestroyPlate();
            eatParticles[0].Play();
            sticksAnimator.enabled = true;
        }
        else
        {
            eatParticles[1].Play();
            plateAnimator.enabled = true;
            sticksAnimator.enabled = true;
        }
    }

    private void DestroyPlate()
    {
        // Vector2.zero as the contact point makes each half's width equal to its mask's horizontal
        // distance from x = 0.
        PrepareChoppedChunk(Vector2.zero, 0);
        PrepareChoppedChunk(Vector2.zero, 1);

        AddForceToChoppedBrick(0);
        AddForceToChoppedBrick(1);
    }


    public void DestroySushiWithDelay()
    {
        StartCoroutine(DestroyAfterTime());
    }

    private void PrepareChoppedChunk(Vector2 contactPoint, int brickMaskIndex)
    {
        // Y is copied from the contact point so the distance below is purely horizontal; e.g. a
        // mask at (1.2, 0.4) against (0, 0) gives 1.2, which becomes the mask's x scale.
        Vector2 brickPosition = brickMasks[brickMaskIndex].transform.position;
        brickPosition.y = contactPoint.y;

        float xDistance = Vector2.Distance(brickPosition, contactPoint);

        // On NaN the mask keeps its current scale.
        if(float.IsNaN(xDistance))
        {
            return;
        }

        var localScale = brickMasks[brickMaskIndex].transform.localScale;
        localScale.x = xDistance;
        brickMasks[brickMaskIndex].transform.localScale = localScale;
    }

    private void AddForceToChoppedBrick(int brickMaskIndex)
    {
        // The forces go to the mask's parent body, which must carry a Rigidbody2D; turning
        // simulated on hands that half over to physics.
        var rb = brickMasks[brickMaskIndex].transform.parent.GetComponent<Rigidbody2D>();

        rb.simulated =  true;

        Vector3 offset = new Vector3(brickSize, 0, 0);
        Vector2 direction = Vector2.left;
        // Half 0 is pushed left and half 1 right; a negative x scale on the brick mirrors both, so
        // the halves still fly outward on a flipped brick.
        if(brickMaskIndex > 0)
        {
            offset *= -1;
            direction *= -1;
        }

        if(transform.localScale.x < 0)
        {
            offset *= -1;
            direction *= -1;
        }

        // The downward push acts at a point offset from the mask, which adds spin, while the
        // sideways push acts at the mask itself.
        rb.AddForceAtPosition(Vector2.down * Random.Range(200f, 600f), brickMasks[brickMaskIndex].transform.position + offset);
        rb.AddForceAtPosition(direction * Random.Range(400f, 700f), brickMasks[brickMaskIndex].transform.position);
    }

    private IEnumerator DestroyAfterTime()
    {
        // Destroying this object also destroys everything still parented under it.
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }

    public void MoveWithSpeed(Vector2 velocity)
    {
        rigidbody2d.velocity = velocity;
    }

    public Vector2 GetBrickCenterPosition()
    {
        return transform.position;
    }

    public void StopAtDistance(float distanceFromZero)
    {
        this.distanceToStop = distanceFromZero;        
    }

    void ThrowSushiStuffWithPhysics(float horizontalDirection)
    {
        sushiController.AddFailVelocity(horizontalDirection);

        for (int i = 0; i < plateParts.Length; i++)
        {
            plateParts[i].AddForce(new Vector2(100f * horizontalDirection, 200f));
            plateParts[i].AddTorque(-horizontalDirection * Random.Range(360f, 720f));
        }

        float[] directions = new float[] { -1f, 1f };

        for (int i = 0; i < sticks.Length; i++)
        {
            // Unparenting lets each stick keep flying after the brick is destroyed.
            sticks[i].transform.parent = null;
            // Picks -1 or 1 at random; the int overload of Random.Range excludes its max, so the
            // index is 0 or 1 and the horizontal force is 50 to 199.
            var randDirection = directions[Random.Range(0, directions.Length)];
            sticks[i].AddForce(new Vector2(randDirection * Random.Range(50, 200), Random.Range(1f, 2.5f) * 200f));
            sticks[i].AddTorque(randDirection * Random.Range(360f, 720f));
            sticks[i].simulated = true;
        }
    }

    // Update is called once per frame
    void Update () {

        // Resetting to zero after the stop makes the halt and the sound happen once per
        // StopAtDistance call.
        if(distanceToStop > 0)
        {
            if(Mathf.Abs(transform.position.x) > distanceToStop)
            {
                rigidbody2d.velocity = Vector2.zero;
                SoundHelper.PlaySFX("SENSEI");
                distanceToStop = 0;
            }
        }
	}

    public bool IsLeftHit()
    {
        return leftHit;
    }

    public bool IsRightHit()
    {
        return rightHit;
    }

    /// <summary>
    /// Marks a left-side hit and throws everything toward negative x; HitRight is the mirror with
    /// positive x.
    /// </summary>
    public void HitLeft()
    {
        leftHit = true;

        // Detaching plateMata leaves it in the world instead of moving with the brick.
        plateMata.transform.parent = null;
        plateShadow.SetActive(false);

        ThrowSushiStuffWithPhysics(-1f);
        
    }

    public void HitRight()
    {
        rightHit = true;

        plateMata.transform.parent = null;
        plateShadow.SetActive(false);

        ThrowSushiStuffWithPhysics(1f);
    }
}
