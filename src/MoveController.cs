/*
 * Moves the locally owned character each physics step with a CharacterController, using keyboard
 * or mobile input. Update reads the input and run and crouch flags, and it eases the collider
 * between its crouched and standing shapes. FixedUpdate turns those flags into a speed, finds
 * steep slopes to slide down, adds gravity and records whether the move touched ground. Two
 * coroutines started on enable ease the animator's Flow and Horizontal parameters toward targets
 * set by Slow and by input. Remote copies in a room switch themselves off, and Mine gives other
 * scripts the locally owned instance.
 */
using UnityEngine;

public class MoveController : Photon.MonoBehaviour
{
	[HideInInspector]
	public CharacterController controller;

	/// <summary>
	/// Cached instance returned by Mine; Awake sets it for the owned view, otherwise Mine finds it
	/// lazily.
	/// </summary>
	private static MoveController _mine;

	private Animator animator;

	private Vector3 moveDirection = Vector3.zero;

	private Vector3 contactPoint;

	private Vector3 hitNormal;

	private AudioSource JumpLandSource;

	private Transform myTransform;

	private RaycastHit hit;

	private bool playerControl;

	private bool isCrouching;

	private bool grounded;

	private bool sliding;

	private bool crouch;

	private bool run;

	private bool act;

	private int landTimer;

	private int runState;

	private float inputModifyFactor;

	private float minCrouchHeight;

	private float inputX;

	private float inputZ;

	private float fallStartLevel;

	private float defaultHeight;

	private Vector3 defaultCenter;

	private float rayDistance;

	private float slideLimit;

	private float speed;

	public bool canControl = true;

	public float gravity = 20f;

	public float walkSpeed = 6f;

	public float runSpeed = 11f;

	public float crouchSpeed = 2f;

	public float crouchHeight = 1f;

	public KeyCode crouchKey = KeyCode.LeftControl;

	public KeyCode runKey = KeyCode.LeftShift;

	public KeyCode jumpKey = KeyCode.Space;

	public KeyCode actKey = KeyCode.Mouse0;

	public bool airControl = true;

	public bool canCrouch = true;

	private bool canRun = true;

	private float antiBumpFactor = 0.75f;

	private float slideSpeed = 2f;

	private string surfaceTag;

	private bool slowed;

	private float slowTime;

	private float defaultWalkSpeed;

	private float defaultRunSpeed;

	/// <summary>
	/// Target that FlowCoroutine eases the animator's Flow parameter toward: 1 normally, -1 while a
	/// timed slow runs.
	/// </summary>
	private float Flow;

	private float FlowRate = 5f;

	/// <summary>
	/// Target for the animator's Horizontal parameter, taken from the last sideways input above the
	/// dead zone.
	/// </summary>
	private float Horizontal;

	private float HorizontalRate = 5f;

	private float horizontalEps = 0.01f;

	/// <summary>
	/// The setter also pushes the value to PlayerInput.CanRun so the run control agrees;
	/// RunCooldownController switches it as stamina empties and refills.
	/// </summary>
	public bool CanRun
	{
		get
		{
			return canRun;
		}
		set
		{
			canRun = value;
			PlayerInput.CanRun = value;
		}
	}

	/// <summary>
	/// With nothing cached, it searches the scene. In a room only an instance whose view is locally
	/// owned is taken; offline the first one found is used. It returns null if none qualifies, and
	/// the search repeats on each call until one is found.
	/// </summary>
	public static MoveController Mine
	{
	    get
	    {
	        if (_mine == null)
	        {
	            if (PhotonNetwork.inRoom)
	            {
	                var mines = FindObjectsOfType<MoveController>();
	                foreach (var mine in mines)
	                {
	                    if (mine.photonView.isMine)
	                    {
	                        _mine = mine;
	                        break;
	                    }
	                }
	            }
	            else
	            {
	                _mine = FindObjectOfType<MoveController>();
	            }
	        }
	        return _mine;
	    }
		private set
	    {
	        _mine = value;
	    }
	}
	private void Awake()
	{
		PhotonUtility.Observe(this);
		if (photonView.isMine)
		{
			Mine = this;
		}
		controller = GetComponent<CharacterController>();
		animator = GetComponent<Animator>();
	}

	private void Start()
	{
		Flow = 1f;
		Horizontal = 0f;
		defaultHeight = controller.height;
		defaultCenter = controller.center;
		// Crouch height is kept at least the capsule diameter; e.g. radius 0.5 with crouchHeight
		// 0.6 gives 1, while crouchHeight 1.2 stays 1.2.
		minCrouchHeight = ((crouchHeight > controller.radius * 2f) ? crouchHeight : (controller.radius * 2f));
		myTransform = transform;
		speed = walkSpeed;
		// Length of the downward ground probe from the transform position: half the height plus
		// the radius, e.g. height 2 and radius 0.5 give 1.5.
		rayDistance = controller.height * 0.5f + controller.radius;
		// Ground steeper than just under the controller's own slope limit counts as a slide.
		slideLimit = controller.slopeLimit - 0.1f;
		JumpLandSource = gameObject.AddComponent<AudioSource>();
	}

	private void OnEnable()
	{
		// Only the owner runs this component in a room, so remote copies never read input or move;
		// offline it always runs.
		if (PhotonNetwork.inRoom && !photonView.isMine)
		{
			enabled = false;
		}
		else
		{
			StartCoroutine("FlowCoroutine");
			StartCoroutine("HorizontalCoroutine");
		}
	}

	private void OnDisable()
	{
		// Matches OnEnable's condition, so coroutines are stopped only where they were started by
		// name.
		if (!PhotonNetwork.inRoom || photonView.isMine)
		{
			StopCoroutine("FlowCoroutine");
			StopCoroutine("HorizontalCoroutine");
		}
	}

	private void FixedUpdate()
	{
		// Diagonal input is scaled by about 1/sqrt(2), so moving on both axes is no faster than
		// moving on one.
		inputModifyFactor = ((inputX != 0f && inputZ != 0f) ? 0.7071f : 1f);
		// grounded comes from the previous step's Move, so these checks use last step's contact.
		if (grounded)
		{
			sliding = false;
			// Probes straight down first; if that misses, e.g. past a ledge edge, the surface at
			// the last collision point is probed from one unit above instead.
			if (Physics.Raycast(myTransform.position, -Vector3.up, out hit, rayDistance))
			{
				if (Vector3.Angle(hit.normal, Vector3.up) > slideLimit && CanSlide())
				{
					sliding = true;
				}
			}
			else
			{
				Physics.Raycast(contactPoint + Vector3.up, -Vector3.up, out hit);
				if (Vector3.Angle(hit.normal, Vector3.up) > slideLimit && CanSlide())
				{
					sliding = true;
				}
			}
			// Crouching, or having no headroom, forces crouchSpeed; otherwise run gives runSpeed
			// only while CanRun, and walkSpeed in every other case.
			speed = ((isCrouching || !CanStand()) ? crouchSpeed : (run ? (CanRun ? runSpeed : walkSpeed) : walkSpeed));
			if (sliding)
			{
				hitNormal = hit.normal;
				// Flipping the normal's y and orthonormalizing it against the normal leaves a unit
				// vector pointing down the slope, which is scaled by slideSpeed; air control stays
				// blocked until a grounded step without sliding.
				moveDirection = new Vector3(hitNormal.x, 0f - hitNormal.y, hitNormal.z);
				Vector3.OrthoNormalize(ref hitNormal, ref moveDirection);
				moveDirection *= slideSpeed;
				playerControl = false;
			}
			else
			{
				// The small negative y from antiBumpFactor presses the controller onto the ground
				// so it stays grounded going down small steps; y is scaled by speed along with x
				// and z.
				moveDirection = new Vector3(inputX * inputModifyFactor, 0f - antiBumpFactor, inputZ * inputModifyFactor);
				moveDirection = myTransform.TransformDirection(moveDirection) * speed;
				playerControl = true;
			}
		}
		else if (airControl && playerControl)
		{
			// In the air only x and z are replaced from input, while y keeps its accumulated fall.
			moveDirection.x = inputX * speed * inputModifyFactor;
			moveDirection.z = inputZ * speed * inputModifyFactor;
			moveDirection = myTransform.TransformDirection(moveDirection);
		}
		// Gravity builds up in y every step; the grounded branch above resets y each step.
		moveDirection.y -= gravity * Time.deltaTime;
		// grounded is true only when this Move reported a collision below.
		grounded = (controller.Move(moveDirection * Time.deltaTime) & CollisionFlags.CollidedBelow) != 0;
	}

	private void Update()
	{
		// When canControl is false, input is not read, and FixedUpdate keeps using the last stored
		// input values.
		if (!canControl)
		{
			return;
		}
		if (!PlayerInput.UseMobileInput)
		{
			inputX = Input.GetAxis("Horizontal");
			inputZ = Input.GetAxis("Vertical");
			crouch = Input.GetKey(crouchKey);
			run = Input.GetKey(runKey);
			act = Input.GetKey(actKey);
		} else {
			// On mobile, holding run while allowed and not crouching forces full forward input
			// (runState 1 replaces z); otherwise z comes from the move stick.
			runState = ((!PlayerInput.Run() || !CanRun || isCrouching) ? 0 : 1);
			inputX = PlayerInput.MoveInput().x;
			inputZ = ((runState > 0) ? runState : PlayerInput.MoveInput().z);
			crouch = PlayerInput.Crouch();
			run = PlayerInput.Run();
			act = PlayerInput.Shoot();
		}
		// Movement beyond a 0.01 dead zone calls User.Mine.Break every frame it lasts and sets the
		// sideways target; after input stops, Horizontal keeps its last value.
		if (Mathf.Abs(inputX) > 0.01f || Mathf.Abs(inputZ) > 0.01f)
		{
			User.Mine.Break();
			Horizontal = inputX;
		}
		// The act input fires User.Mine.Act every frame it is held, as long as CanAction allows.
		if (act && User.Mine.CanAction)
		{
			User.Mine.Act();
		}
		// landTimer becomes 1 once the character is more than 2 units from the last collision
		// point; OnControllerColliderHit resets it to 0.
		if (Mathf.Abs((base.transform.position - contactPoint).magnitude) > 2f)
		{
			landTimer = 1;
		}
		isCrouching = crouch && canCrouch;
		if (grounded)
		{
			if (isCrouching)
			{
				// The collider eases toward the crouch shape at a factor of 15 per second, with
				// the center lowered by half the height lost; e.g. default height 2 and crouch 1
				// give center y -0.5, so the capsule bottom does not move when the default center
				// is at 0.
				controller.center = Vector3.Lerp(controller.center, new Vector3(controller.center.x, (0f - (defaultHeight - minCrouchHeight)) / 2f, controller.center.z), 15f * Time.deltaTime);
				controller.height = Mathf.Lerp(controller.height, minCrouchHeight, 15f * Time.deltaTime);
			}
			else if (CanStand())
			{
				// Standing back up happens only when the upward sphere cast finds no ceiling;
				// otherwise the collider keeps its current shape.
				controller.center = Vector3.Lerp(controller.center, defaultCenter, 15f * Time.deltaTime);
				controller.height = Mathf.Lerp(controller.height, defaultHeight, 15f * Time.deltaTime);
			}
		}
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Each controller collision records its point and surface tag; the point feeds the
		// fallback slide probe and the landTimer distance check.
		landTimer = 0;
		contactPoint = hit.point;
		surfaceTag = hit.collider.tag;
	}

	public bool IsGrounded()
	{
		return grounded;
	}

	public bool IsCrouching()
	{
		return isCrouching;
	}

	public bool IsRunning()
	{
		return run;
	}

	public bool IsMoving()
	{
		// Counts as moving when horizontal movement exceeds a tenth of walkSpeed, e.g. 0.6 with
		// the default 6; moveDirection here is already scaled by speed.
		return new Vector2(moveDirection.x, moveDirection.z).magnitude > walkSpeed * 0.1f;
	}

	private bool CanStand()
	{
		RaycastHit hitInfo = default(RaycastHit);
		// Casts a sphere the size of the capsule radius upward from the collider center, for half
		// the height plus 0.5; any hit means there is no room to stand.
		return !Physics.SphereCast(controller.bounds.center, controller.radius, Vector3.up, out hitInfo, controller.height / 2f + 0.5f);
	}

	private bool CanSlide()
	{
		// A slide starts only below half of walkSpeed (3 with the defaults), so moving fast across
		// a steep patch does not start one.
		return new Vector3(controller.velocity.x, 0f, controller.velocity.z).magnitude < walkSpeed / 2f;
	}

	public string SurfaceTag()
	{
		return surfaceTag;
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	public void Slow(float koef)
	{
		// Any earlier slow is undone first (its timer stopped) so the saved defaults are the unslowed
		// speeds. Walk and run then both become koef times the default walk speed, e.g. koef 0.5
		// gives 3 and 3. This overload has no timer and lasts until Unslow.
		if (slowed)
		{
			walkSpeed = defaultWalkSpeed;
			runSpeed = defaultRunSpeed;
			StopCoroutine("SlowCoroutine");
		}
		defaultWalkSpeed = walkSpeed;
		defaultRunSpeed = runSpeed;
		slowed = true;
		walkSpeed = koef * defaultWalkSpeed;
		runSpeed = walkSpeed;
	}

	public void Unslow()
	{
		if (slowed)
		{
			walkSpeed = defaultWalkSpeed;
			runSpeed = defaultRunSpeed;
			slowed = false;
			StopCoroutine("SlowCoroutine");
			Flow = 1f;
		}
	}

	public void Slow(float koef, float time)
	{
		// Timed variant: it restores the speeds and stops any running timer before reapplying the
		// slow, then sets the Flow target to -1. SlowCoroutine counts time down and restores the
		// speeds and Flow.
		if (slowed)
		{
			walkSpeed = defaultWalkSpeed;
			runSpeed = defaultRunSpeed;
			StopCoroutine("SlowCoroutine");
		}
		defaultWalkSpeed = walkSpeed;
		defaultRunSpeed = runSpeed;
		slowed = true;
		walkSpeed = koef * defaultWalkSpeed;
		runSpeed = walkSpeed;
		slowTime = time;
		Flow = -1f;
		StartCoroutine("SlowCoroutine");
	}

	private System.Collections.IEnumerator SlowCoroutine()
	{
		while (slowTime > 0f)
		{
			slowTime -= Time.deltaTime;
			// Resumes once per frame, so one frame's deltaTime is subtracted on each pass.
			yield return new WaitForEndOfFrame();
		}
		walkSpeed = defaultWalkSpeed;
		runSpeed = defaultRunSpeed;
		Flow = 1f;
		slowed = false;
	}

	private System.Collections.IEnumerator FlowCoroutine()
	{
		while (enabled)
		{
			float flow = animator.GetFloat("Flow");
			if (Flow != flow)
			{
				bool higher = Flow > flow;
				// Moves the animator value by FlowRate per second and clamps it at the target;
				// e.g. going from 1 to -1 at rate 5 takes 0.4 seconds.
				flow += ((higher ? 1 : (-1)) * FlowRate * Time.deltaTime);
				if ((higher && flow > Flow) || (!higher && flow < Flow))
				{
					flow = Flow;
				}
				animator.SetFloat("Flow", flow);
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private System.Collections.IEnumerator HorizontalCoroutine()
	{
		while (enabled)
		{
			float horizontal = animator.GetFloat("Horizontal");
			// Gaps smaller than horizontalEps are ignored, so tiny differences are not written to
			// the animator.
			if (Mathf.Abs(Horizontal - horizontal) > horizontalEps)
			{
				bool higher = Horizontal > horizontal;
				horizontal += ((higher ? 1 : (-1)) * HorizontalRate * Time.deltaTime);
				if ((higher && horizontal > Horizontal) || (!higher && horizontal < Horizontal))
				{
					horizontal = Horizontal;
				}
				animator.SetFloat("Horizontal", horizontal);
			}
			yield return new WaitForEndOfFrame();
		}
	}

    public void SetDestination(Vector3 target)
    {
		// Stops any turn that is still running first, so only one ScreenDestination runs at a
		// time.
		StopCoroutine("ScreenDestination");
        StartCoroutine("ScreenDestination", target);
    }
	
	private System.Collections.IEnumerator ScreenDestination(Vector3 target)
	{
		// Turns only about the vertical axis, with pitch and roll zeroed, slerping from the
		// current yaw to the yaw that faces the target over totalTime seconds.
		Vector3 direction = target - transform.position;
		Vector3 begin = transform.rotation.eulerAngles;
		begin.x = 0;
		begin.z = 0;
		Vector3 end = Quaternion.LookRotation(direction).eulerAngles;
		end.x = 0;
		end.z = 0;
		Quaternion beginRotate = Quaternion.Euler(begin);
		Quaternion endRotate = Quaternion.Euler(end);
		float time = 0;
		while (time < totalTime)
		{
			transform.rotation = Quaternion.Slerp(beginRotate, endRotate, time / totalTime);
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
		transform.rotation = endRotate;
	}

	/// <summary>
	/// Duration of the ScreenDestination turn in seconds.
	/// </summary>
	private float totalTime = 0.16f;
}
