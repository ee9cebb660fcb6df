/*
 * Drives a 2D platformer character from SFControls input. LateUpdate casts three downward rays for
 * ground and edge checks, smooths horizontal input into a target speed, and handles jumping,
 * crouching, throwing the held orb and letting go of a ledge. It also feeds animator parameters,
 * the camera look vector, tiredness, fear of nearby hazards and eye movement. FixedUpdate applies
 * the speed stored in _spd to the Rigidbody2D, records the last falling velocity for landing
 * strength, and grabs ledges while falling. A grab sets _hanged and makes the body kinematic until
 * LateUpdate releases it. Die swaps the character for a ragdoll.
 */
using UnityEngine;

public class SFPlayer : MonoBehaviour {

	/// <summary>
	/// Horizontal velocity computed in LateUpdate as _accel * PlayerSpeed and applied in
	/// FixedUpdate.
	/// </summary>
	private float _spd;

	public float PlayerSpeed = 5;
	/// <summary>
	/// Full upward jump velocity; each jump overwrites it from _basejump (×1.25 when crouched), so
	/// only the value present at Start matters.
	/// </summary>
	public float PlayerJump = 15;
	public float PlayerThrow = 15;

	private bool _faceRight = true;
	private bool _running;
	private bool _grounded;
	private bool _edgeStanding;
	private float _jumpTime;
	private bool _jumping;
	/// <summary>
	/// Animator blend from 0.01 to 0.99 derived from vertical velocity; it only grows during one
	/// airborne phase and is reset to 0 when leaving the ground.
	/// </summary>
	private float _midAirOffset;
	private float _throwTime;
	private float _throwWeight;
	/// <summary>
	/// Smoothed horizontal input, bounded by the current axis value, so it stays within -1..1 for
	/// axis input.
	/// </summary>
	private float _accel;
	private bool _reversed;
	private bool _crouched;
	private float _basejump;
	/// <summary>
	/// True while hanging on a ledge; the body is kinematic then, and FixedUpdate does not set its
	/// velocity.
	/// </summary>
	private bool _hanged;

	private bool _canJump = true;

	/// <summary>
	/// Last vertical velocity below -0.1 seen in FixedUpdate; it is kept after landing and read
	/// when the next landing happens.
	/// </summary>
	private float _airborneVelocity;

	private float _scale;

	// LOOK AT
	private float _lookVectorX;
	private float _lookVectorY;

	/// <summary>
	/// Grows while running or airborne and is capped at 6; read by the animator as "Tired".
	/// </summary>
	private float _tired;
	/// <summary>
	/// Compared with Time.time as an expiry time: the character counts as scared while it is
	/// larger.
	/// </summary>
	private float _scared;
	[HideInInspector]
	public float _happy;
	private float _prevHappy;

	private Transform _scareHazard;
	private float _hazardCheck;
	/// <summary>
	/// Collected once in Start, so hazards created later are never scanned.
	/// </summary>
	private SFHazard[] _hazards;



	public Transform Eye1;
	public Transform Eye2;

	public Transform Eye1Center;
	public Transform Eye2Center;

	public Transform EyeTarget;

	public Vector3 LookPos;
	private Vector3 Eye1BasePos;
	private Vector3 Eye2BasePos;

	private float RandomLookTime;
	//=======================

	[HideInInspector]
	public SFOrb orb;


	//GRAPHIX
	public Transform OrbDummy;
	public Rigidbody2D Rig;
	public Transform GFX;
	public Animator Anim;

	//CONTROLS

	public SFControls Controls;

	//COLLIDERS

	public Collider2D StandCollider;
	public Collider2D CrouchCollider;

	public LayerMask RayMask;

	public Transform RobbieRagdoll;



	//AUDIO

	public AudioSource Aud;
	public AudioClip[] LandSound;

	public AudioSource VoiceAud;
	public AudioSource BreathAud;

	//AUDIO

	public AudioClip[] VoiceHappy;
	public AudioClip[] VoiceJump;
	public AudioClip[] VoiceCrouchJump;
	public AudioClip[] VoiceLand;
	private int prevJumpSound = -1;
	private int prevCrouchJumpSound = -1;

	public AudioClip GrabSound;



	private void Start() {
		_basejump = PlayerJump;
		_scale = GFX.localScale.y;
		Eye1BasePos = Eye1Center.localPosition;
		Eye2BasePos = Eye2Center.localPosition;
		// Detached so the look target moves in world space and can ease toward LookPos
		// independently of the player.
		EyeTarget.parent = null;


		_hazards = GameObject.FindObjectsOfType<SFHazard>();


		// Starts the player 2 units lower and already grounded, so the first ground contact
		// triggers no landing animation or sound.
		Rig.MovePosition(new Vector2(transform.position.x, transform.position.y - 2));
		Rig.velocity = Vector2.zero;
		_grounded = true;
		Anim.SetBool("MidAir", false);

		FindObjectOfType<SFMusicSystem>().Level();
	}

	private float _localXAxis;

	void LateUpdate () {

		// Button 10 ends the level through SFEndLevel.
		if (Controls.CheckButtonDown(10))
		{
			FindObjectOfType<SFEndLevel>().EndLevel();
		}

		// Each ray starts 0.1 above the pivot and reaches 0.9 below it; the two side rays sit
		// 0.449 to either side.
		RaycastHit2D ray = Physics2D.Raycast(transform.position + new Vector3(0,.1f), -Vector2.up, 1,RayMask);

		// rayCenter is kept before ray is reused as a fallback to the side rays.
		RaycastHit2D rayCenter = ray;
		RaycastHit2D rayRight = Physics2D.Raycast(transform.position + new Vector3(0.449f, 0.1f, 0), -Vector2.up, 1, RayMask);
		RaycastHit2D rayLeft = Physics2D.Raycast(transform.position + new Vector3(-0.449f, .1f, 0), -Vector2.up, 1, RayMask);

		if (!ray) {
			ray = rayRight;
		}

		if (!ray)
		{
			ray = rayLeft;
		}


		Debug.DrawLine(ray.point, ray.point + new Vector2(0,1));
		// Ground only counts when the hit lies within 0.2 below the pivot, and never while
		// hanging.
		if (ray && ray.point.y > transform.position.y - 0.2f && !_hanged)
		{
				if (!_grounded)
				{
					// Landing waits until the body stops rising, so the frames right after a
					// jump's takeoff are not taken as a landing.
					if (Rig.velocity.y <= 0.0f) {
						_grounded = true;
						// Harder falls give a smaller landSpeed: velocity -15 gives 1, -30 gives
						// 0.5 (the floor), -7.5 gives 2; a recorded 0 also ends at the 0.5 floor.
						float landSpeed = Mathf.Max(1.0f / (-_airborneVelocity / 15), 0.5f);
						Anim.SetBool("MidAir", false);
						Anim.SetFloat("LandSpeed", landSpeed);
						Anim.SetTrigger("Land");
						// Layer 2 weight is 1/landSpeed, so it ranges from 2 for the hardest
						// landing down to small values for soft ones.
						Anim.SetLayerWeight(2, 1 / landSpeed);
						Debug.Log("Landed anim with " + landSpeed + " velocity.");
						if (landSpeed < 1)
						{
							// The landing voice plays only for landings harder than velocity -15,
							// at volume 0.5/landSpeed capped at 1.
							VoiceAud.PlayOneShot(VoiceLand[Random.Range(0, VoiceLand.Length)], Mathf.Min(0.5f / landSpeed, 1f));
						}
						// Thud volume is 1.2 - landSpeed/2 with a floor of 0.2: landSpeed 0.5
						// gives 0.95 and landSpeed 2 gives 0.2.
						Aud.PlayOneShot(LandSound[Random.Range(0, LandSound.Length)], Mathf.Max(1.2f - (Anim.GetFloat("LandSpeed") / 2), 0.2f));
						BreathAud.Stop();
					}
				}
			}
			else
			{
				if (_grounded)
				{
					// Reached when walking off ground without a jump, which sets the same mid-air
					// state a jump does.
					_grounded = false;
					Anim.SetBool("MidAir", true);
					_midAirOffset = 0;
				}
			}


		// EDGE DETECTION
		if(!rayCenter && rayRight && !rayLeft)
		{
			// EdgeDirection is 1 when the only supported side is the side the player faces, and 0
			// when it is behind; the left-ray case below mirrors this.
			if (_faceRight)
			{
				Anim.SetFloat("EdgeDirection", 1f);
			}
			else
			{
				Anim.SetFloat("EdgeDirection", 0f);
			}
			// Edge and expression flags are set only on entering the edge state; _edgeStanding
			// also stops the eye tracking further down.
			if (!_edgeStanding)
			{
				Anim.SetBool("Edge", true);
				_scared = 2;
				Anim.SetBool("OverrideExpression", true);
				_edgeStanding = true;
			}
		}

		if (!rayCenter && !rayRight && rayLeft)
		{
			if (_faceRight)
			{
				Anim.SetFloat("EdgeDirection", 0f);
			}
			else
			{
				Anim.SetFloat("EdgeDirection", 1f);
			}
			if (!_edgeStanding)
			{
				Anim.SetBool("Edge", true);
				_scared = 2;
				Anim.SetBool("OverrideExpression", true);
				_edgeStanding = true;
			}
		}

		// Edge state clears only once the center ray hits again.
		if (rayCenter && _edgeStanding)
		{
			Anim.SetBool("Edge", false);
			Anim.SetBool("OverrideExpression", false);
			_edgeStanding = false;
		}

		if (!_grounded)
		{
			float lastOffset = _midAirOffset;
			// Vertical velocity 11 maps to 0.01, 0 maps to 0.5, and -11 or lower maps to 0.99.
			_midAirOffset = Mathf.Clamp(-Rig.velocity.y * 1/22 + 0.5f, 0.01f, 0.99f);
			if (_midAirOffset < lastOffset) {
				_midAirOffset = lastOffset;
			}
			Anim.SetFloat("MidAirOffset", _midAirOffset);
		}

		_localXAxis = 0f;

		{
			// The digital buttons 0 and 1 are used only when the axes sum exactly to zero and just
			// one of the buttons is held.
			_localXAxis = Controls.CheckAxis(0) + Controls.CheckAxis(1);

			float axisChange = 10;
			if(_localXAxis == 0) {
				if (Controls.CheckButton(0) && !Controls.CheckButton(1)) {
					_localXAxis = -1;
				}

				if (Controls.CheckButton(1) && !Controls.CheckButton(0)) {
					_localXAxis = 1;
				}
			}

			// _accel moves toward the input at 10 per second, so 0 to 1 takes 0.1 s; it is capped
			// at the input, so half tilt gives half speed. Input within ±0.1 decays it to 0 at the
			// same rate.
			if (_localXAxis < -0.1f) {
				_accel -= Time.deltaTime * axisChange;
				if (_accel < _localXAxis) {
					_accel = _localXAxis;
				}
			} else if (_localXAxis > 0.1f) {
				_accel += Time.deltaTime * axisChange;
				if (_accel > _localXAxis) {
					_accel = _localXAxis;
				}
			} else {
				if (_accel > 0) {
					_accel -= Time.deltaTime * axisChange;
					if (_accel < 0)
						_accel = 0;
				}
				if (_accel < 0) {
					_accel += Time.deltaTime * axisChange;
					if (_accel > 0)
						_accel = 0;
				}
			}


			// Facing is shown by the sign of GFX's x scale and is locked while hanging.
			if (_localXAxis > 0 && !_faceRight && !_hanged) {
				GFX.localScale = new Vector3(_scale, _scale, _scale);
				_faceRight = true;
			}
			if (_localXAxis < 0 && _faceRight&& !_hanged) {
				GFX.localScale = new Vector3(-_scale, _scale, _scale);
				_faceRight = false;
			}

			if (_running && _localXAxis == 0) {
				Anim.SetBool("Running", false);
				_running = false;
			}

			// On starting to run, the eyes look 10 units ahead and the next random look is
			// scheduled 0.5–1.5 s later.
			if (!_running && _localXAxis != 0) {
				if (_faceRight) {
					EyesRandomDir(new Vector3(10, 0), 0.5f);
				} else {
					EyesRandomDir(new Vector3(-10, 0), 0.5f);
				}

				RandomLookTime = Time.time + Random.Range(0.5f, 1.5f);

				Anim.SetBool("Running", true);
				_running = true;
			}

			_spd = _accel * PlayerSpeed;

			// _canJump is false while crouched under a low ceiling.
			if (_grounded && Controls.CheckButtonDown(2) && _canJump) {

				if (_crouched)
				{
					PlayerJump = _basejump * 1.25f;
				}
				else
				{
					PlayerJump = _basejump;
				}

				// A jump starts at half of PlayerJump and rises over 0.1 s while the button is
				// held. With PlayerJump 15 it starts at 7.5, is 11.25 at 0.05 s, and is set to 15
				// after 0.1 s if still held. Releasing early keeps the lower velocity.
				Rig.velocity = new Vector2(Rig.velocity.x, PlayerJump / 2);
				_jumpTime = Time.time;
				_jumping = true;
				_grounded = false;
				Anim.SetBool("MidAir", true);

				if (!_crouched)
				{
					// The roll is repeated up to twice to avoid the previous clip, so a repeat is
					// still possible, and with one clip it always repeats.
					int jumpsound = Random.Range(0, VoiceJump.Length);
					if (jumpsound == prevJumpSound)
						jumpsound = Random.Range(0, VoiceJump.Length);
					if (jumpsound == prevJumpSound)
						jumpsound = Random.Range(0, VoiceJump.Length);

					VoiceAud.Stop();
					VoiceAud.PlayOneShot(VoiceJump[jumpsound]);
					prevJumpSound = jumpsound;
				}
				else
				{
					int jumpsound = Random.Range(0, VoiceCrouchJump.Length);
					if (jumpsound == prevCrouchJumpSound)
						jumpsound = Random.Range(0, VoiceCrouchJump.Length);
					if (jumpsound == prevCrouchJumpSound)
						jumpsound = Random.Range(0, VoiceCrouchJump.Length);

					VoiceAud.Stop();
					VoiceAud.PlayOneShot(VoiceCrouchJump[jumpsound]);
					prevCrouchJumpSound = jumpsound;
				}
				BreathAud.Stop();
				_midAirOffset = 0;
		    	_tired += 0.5f;
			}

			float jumpTime = .1f;
			if (_jumping && _jumpTime + jumpTime > Time.time && Controls.CheckButton(2)) {
				float lerpTime = (Time.time - _jumpTime);

				Rig.velocity = Vector2.Lerp(new Vector2(Rig.velocity.x, PlayerJump / 2), new Vector2(Rig.velocity.x, PlayerJump), lerpTime / jumpTime);
			}

			if (_jumping && _jumpTime + jumpTime < Time.time) {
				_jumping = false;
				if (Controls.CheckButton(2)) {
					Rig.velocity = new Vector2(Rig.velocity.x, PlayerJump);
				}
			}

			if (_grounded) {
				// Holding button 3 on the ground crouches and swaps the stand collider for the
				// crouch collider.
				if (Controls.CheckButton(3)) {
					Anim.SetBool("Crouch", true);
					_crouched = true;
					CrouchCollider.enabled = true;
					StandCollider.enabled = false;
				}

				if (_crouched) {

					// Three upward rays start 0.5 above the pivot and reach 0.75 upward, tried
					// center, then left, then right. Any hit keeps the player crouched and blocks
					// jumping.
					RaycastHit2D crouchRay = Physics2D.Raycast(transform.position + new Vector3(0.0f, 0.5f), Vector2.up, 0.75f, RayMask);
					
					if (!crouchRay) {
						crouchRay = Physics2D.Raycast(transform.position + new Vector3(-0.45f, 0.5f), Vector2.up, 0.75f, RayMask);
					}

					if (!crouchRay) {
						crouchRay = Physics2D.Raycast(transform.position + new Vector3(0.45f, 0.5f), Vector2.up, 0.75f, RayMask);
					}

					if (crouchRay.collider == null) {
						_canJump = true;
						if (!Controls.CheckButton(3)) {
							Anim.SetBool("Crouch", false);
							_crouched = false;
							CrouchCollider.enabled = false;
							StandCollider.enabled = true;
						}
					} else {
						_canJump = false;
					}

				}
			} else {
				// While airborne, the player is forced to stand and jumping is allowed again.
				_canJump = true;
				Anim.SetBool("Crouch", false);
				_crouched = false;
				CrouchCollider.enabled = false;
				StandCollider.enabled = true;
			}


			


			if (orb) {

				if (Controls.CheckButtonDown(4)) {
					Anim.SetBool("Throwing", true);
					_throwTime = Time.time;
				}

				if(Controls.CheckButtonUp(4) && Anim.GetBool("Throwing")) {
					// Releasing within 0.1 s cancels the throw. Otherwise, power is the hold time
					// in seconds, capped at 1, times PlayerThrow. A 0.5 s hold with 15 gives 7.5,
					// so the orb is thrown at (±7.5 + player x velocity, 2.5).
					if(_throwTime > Time.time - 0.1f) {
						Anim.SetBool("Thrown", false);
						Anim.SetBool("Throwing", false);
					} else {
						Anim.SetBool("Thrown", true);
						Anim.SetBool("Throwing", false);
						float throwPower = Mathf.Clamp01(Time.time - _throwTime) * PlayerThrow;
						if (!_faceRight) {
							throwPower = -throwPower;
						}
						orb.Throw(new Vector2(throwPower + Rig.velocity.x, Mathf.Abs(throwPower / 3)));
						orb = null;
						_tired += 0.5f;
					}
				}
			}

			if (Anim.GetBool("Throwing")) {
				// Throw layer 3 fades in or out at 10 per second, taking 0.1 s each way.
				_throwWeight += Time.deltaTime * 10;
				_throwWeight = Mathf.Clamp01(_throwWeight);
				Anim.SetLayerWeight(3, _throwWeight);
			} else {
				_throwWeight -= Time.deltaTime * 10;
				_throwWeight = Mathf.Clamp01(_throwWeight);
				Anim.SetLayerWeight(3, _throwWeight);
			}


			if (_hanged) {
				// Dropping makes the body dynamic again and nudges it 0.01 down with a small x
				// velocity.
				if (Controls.CheckButtonDown(3)) {
					_hanged = false;
					Rig.bodyType = RigidbodyType2D.Dynamic;
					Rig.velocity = new Vector2(0.1f,0);
					transform.position += Vector3.down * 0.01f;
					Anim.SetBool("Hang", false);
				}

				// Jumping from a hang uses a fixed upward velocity of 16 instead of PlayerJump.
				if (Controls.CheckButtonDown(2)) {
					VoiceAud.PlayOneShot(VoiceJump[Random.Range(0, VoiceJump.Length)]);
					_hanged = false;
					Rig.bodyType = RigidbodyType2D.Dynamic;
					Anim.SetBool("Hang", false);
					Rig.velocity = new Vector2(0, 16f);
					_midAirOffset = 0;
					_tired += 0.5f;
				}
			}



		}
		// Each look axis eases toward -1, 0 or 1 at rate 5 per second and is published through the
		// static SFCamera.LookVector.
		if (Controls.CheckButton(5)) {
			_lookVectorY = Mathf.Lerp(_lookVectorY, 1f, Time.deltaTime * 5);
		} else if (Controls.CheckButton(6)) {
			_lookVectorY = Mathf.Lerp(_lookVectorY, -1f, Time.deltaTime * 5);
		} else {
			_lookVectorY = Mathf.Lerp(_lookVectorY, 0f, Time.deltaTime * 5);
		}
		


		if (Controls.CheckButton(7)) {
			_lookVectorX = Mathf.Lerp(_lookVectorX, -1f, Time.deltaTime * 5);
		} else if (Controls.CheckButton(8)) {
			_lookVectorX = Mathf.Lerp(_lookVectorX, 1f, Time.deltaTime * 5);
		} else {
			_lookVectorX = Mathf.Lerp(_lookVectorX, 0f, Time.deltaTime * 5);
		}

		SFCamera.LookVector = new Vector2(_lookVectorX, _lookVectorY);

		if (_running || !_grounded) {
			// Tiredness grows 0.25 per second while running or airborne and falls 1 per second
			// otherwise while positive.
			_tired += Time.deltaTime / 4;
		} else if(_tired > 0f) {
			_tired -= Time.deltaTime;
		}

		if(_tired > 6f) {
			_tired = 6f;
		}

		Anim.SetFloat("Tired", _tired);

		// Hazards are rescanned every 0.2 s; a hit keeps the player scared for 1 s past that scan
		// and points the eyes at that hazard.
		if(_hazardCheck < Time.time) {
			Transform closeHaz = GetClosestHazard();
			if(closeHaz) {
				_scareHazard = closeHaz;
			}

			if (closeHaz) {
				_scared = Time.time + 1f;
			}
			_hazardCheck = Time.time + 0.2f;
		}

		if (_scared > Time.time && _scareHazard) {
			LookPos = _scareHazard.position;
		}

		// Both values are remaining seconds and go negative after they expire.
		Anim.SetFloat("Scared", _scared - Time.time);
		Anim.SetFloat("Happy", _happy - Time.time);
		if (_prevHappy < _happy)
		{
			VoiceAud.PlayOneShot(VoiceHappy[Random.Range(0, VoiceHappy.Length)]);
		}
		_prevHappy = _happy;

		if (!_edgeStanding)
		{
			// Eye offset is 1/40 of the distance to the target, mirrored in x when facing right.
			Vector3 eye1Delta = (EyeTarget.position - Eye1Center.position) / 40;
			if (_faceRight)
			{
				eye1Delta = new Vector3(-eye1Delta.x, eye1Delta.y);
			}
			Eye1.localPosition = Eye1BasePos + eye1Delta;
			Vector3 eye2Delta = (EyeTarget.position - Eye2Center.position) / 40;
			if (_faceRight)
			{
				eye2Delta = new Vector3(-eye2Delta.x, eye2Delta.y);
			}
			Eye2.localPosition = Eye2BasePos + eye2Delta;
		}

		//EyeTarget
		if (_scared < Time.time) {
			if (RandomLookTime < Time.time) {
				
				if (!_running) {
					// When idle, the eyes pick a spot near the player every 1, 2 or 3 whole
					// seconds, since the integer Random.Range excludes 4.
					EyesRandomDir(Vector3.zero,1);
					RandomLookTime = Time.time + Random.Range(1, 4);
				} else {
					if (_faceRight) {
						EyesRandomDir(new Vector3(10, 0), 0.5f);
					} else {
						EyesRandomDir(new Vector3(-10, 0), 0.5f);
					}
					RandomLookTime = Time.time + Random.Range(0.5f, 1.5f);
				}
			}

			// The look target eases at rate 5, or at rate 20 while scared so the eyes snap to the
			// hazard.
			EyeTarget.position = Vector3.Lerp(EyeTarget.position, LookPos, Time.deltaTime * 5);
		} else {
			EyeTarget.position = Vector3.Lerp(EyeTarget.position, LookPos, Time.deltaTime * 20);
		}

		// Eye offsets are clamped around their base positions; while scared, the upper y limit
		// widens to 0.030.
		if (_scared < Time.time) {
			Eye1.localPosition = new Vector2(Mathf.Clamp(Eye1.localPosition.x, Eye1BasePos.x - 0.035f, Eye1BasePos.x + 0.035f), Mathf.Clamp(Eye1.localPosition.y, Eye1BasePos.y - 0.018f, Eye1BasePos.y + 0.018f));
			Eye2.localPosition = new Vector2(Mathf.Clamp(Eye2.localPosition.x, Eye2BasePos.x - 0.025f, Eye2BasePos.x + 0.025f), Mathf.Clamp(Eye2.localPosition.y, Eye2BasePos.y - 0.016f, Eye2BasePos.y + 0.016f));
		} else {
			Eye1.localPosition = new Vector2(Mathf.Clamp(Eye1.localPosition.x, Eye1BasePos.x - 0.035f, Eye1BasePos.x + 0.035f), Mathf.Clamp(Eye1.localPosition.y, Eye1BasePos.y - 0.018f, Eye1BasePos.y + 0.030f));
			Eye2.localPosition = new Vector2(Mathf.Clamp(Eye2.localPosition.x, Eye2BasePos.x - 0.025f, Eye2BasePos.x + 0.025f), Mathf.Clamp(Eye2.localPosition.y, Eye2BasePos.y - 0.016f, Eye2BasePos.y + 0.030f));
		}
	}

	void FixedUpdate()
	{
		// Only falling speeds are stored, so the value read at landing is the last one before
		// touching down.
		if (Rig.velocity.y < -0.1f) {
			_airborneVelocity = Rig.velocity.y;
		}

		Anim.SetFloat("Speed", Mathf.Abs(_spd));

		// Horizontal velocity is overwritten every step from _spd, at a third of it while
		// crouched.
		if (!_hanged) {
			if (!_crouched) {
				Rig.velocity = new Vector2(_spd, Rig.velocity.y);
			} else {
				Rig.velocity = new Vector2(_spd/3, Rig.velocity.y);
			}
		}

		{
			if (!_hanged) {
				if (Rig.velocity.y < 0.0f && !_grounded) {
					RaycastHit2D ray = Physics2D.Raycast(transform.position + new Vector3(0, .1f), -Vector2.up, 1, RayMask);
					if (!ray)
					{
						ray = Physics2D.Raycast(transform.position + new Vector3(0.45f, .1f), -Vector2.up, 1, RayMask);
					}
					if (!ray) {
						ray = Physics2D.Raycast(transform.position + new Vector3(-0.45f, .1f), -Vector2.up, 1, RayMask);
					}

					// Ground found 0.2 to 0.9 below the pivot means the landing is close, so no
					// ledge grab is tried.
					if (ray)
						if (ray.point.y < transform.position.y - 0.2f)
						{
							return;
						}

					if (_faceRight) {

						// ray2 looks down from 0.7 ahead and 1.98 up for a ledge top; ray3 looks
						// ahead from 1.5 up for the wall. A distance above 0 excludes a ray that
						// starts inside a collider.
						RaycastHit2D ray2 = Physics2D.Raycast(transform.position + new Vector3(0.7f, 1.98f), -Vector2.up, 0.5f, RayMask);
						RaycastHit2D ray3 = Physics2D.Raycast(transform.position + new Vector3(0.44f, 1.5f), Vector2.right, 1f, RayMask);


						if (ray2.collider && ray2.distance > 0f) {
							// Lowering by ray2.distance puts the ledge top 1.98 above the new
							// pivot: a hit at distance 0.3 lies 1.68 up, and moving down 0.3 makes
							// it 1.98.
							transform.position = new Vector3(transform.position.x + (ray3.distance - 0.02f), transform.position.y - ray2.distance, transform.position.z);
							Rig.MovePosition(new Vector2(transform.position.x + 0.1f, transform.position.y));
							// Kinematic stops gravity, so the player stays hanging until
							// LateUpdate restores Dynamic.
							Rig.bodyType = RigidbodyType2D.Kinematic;
							_hanged = true;
							Anim.SetBool("Hang", true);

							Aud.PlayOneShot(GrabSound, 1);
						}
					} else {

						RaycastHit2D ray2 = Physics2D.Raycast(transform.position + new Vector3(-0.7f, 1.98f), -Vector2.up, 0.5f, RayMask);
						RaycastHit2D ray3 = Physics2D.Raycast(transform.position + new Vector3(-0.44f, 1.5f), Vector2.left, 1f, RayMask);


						if (ray2.collider && ray2.distance > 0f) {
							transform.position = new Vector3(transform.position.x - (ray3.distance - 0.02f), transform.position.y - ray2.distance, transform.position.z);
							

							Debug.Log("Grab hor distance: " + ray3.distance);
							Rig.MovePosition(new Vector2(transform.position.x - 0.1f, transform.position.y));
							Rig.bodyType = RigidbodyType2D.Kinematic;
							_hanged = true;
							Anim.SetBool("Hang", true);

							Aud.PlayOneShot(GrabSound, 1);
						}
					}
			}
		}
		}
	}

	public void Die(bool randomTorque, bool speedTorque) {
		// The ragdoll inherits a held orb, twice the player's velocity, and the facing direction
		// through its x scale.
		Transform ragdoll = Instantiate(RobbieRagdoll, transform.position, Quaternion.identity);
		SFRobbieRagdoll ragScript = ragdoll.GetComponent<SFRobbieRagdoll>();

		if (orb) {
			ragScript.ActivateOrb();
		}

		if (randomTorque) {
			// Integer Random.Range gives a torque from -200 to 199.
			ragScript.TorsoRig.AddTorque(Random.Range(-200, 200));
		}
		if (speedTorque) {
			ragScript.TorsoRig.AddTorque(-Rig.velocity.x * 50);
		}
		ragScript.TorsoRig.velocity = Rig.velocity * 2;

		if (!_faceRight) {
			ragdoll.localScale = new Vector3(-1, 1, 1);
		}

		// The camera follows the ragdoll torso before the player object is destroyed.
		SFCamera.ChangeFocus(ragScript.TorsoRig.transform);

		Destroy(gameObject);
	}

	void EyesRandomDir(Vector3 offset, float randomness) {
		// Integer ranges give x from -5 to 4 and y from -3 to 6, scaled by randomness: with 0.5
		// and offset (10, 0), x lands 7.5 to 12 to the side of the player.
		LookPos = transform.position + new Vector3(Random.Range(-5, 5) * randomness, Random.Range(-3, 7) * randomness) + offset;
	}

	Transform GetClosestHazard() {

		// Squared distances are measured from a point 1 unit above the pivot; starting at 1000
		// ignores anything farther than about 31.6.
		float closeDist = 1000;
		float newDist = 0;
		Transform newTransform = null;
		foreach (SFHazard hazard in _hazards) {
			// Destroyed hazards fail this check, and inactive ones are skipped by the activeSelf
			// test.
			if (hazard) {
					newDist = Vector3.SqrMagnitude(hazard.transform.position - (transform.position + new Vector3(0, 1)));
					if (newDist < closeDist && hazard.gameObject.activeSelf) {
						newTransform = hazard.transform;
						closeDist = newDist;
					}
			}
		}

		// Only a hazard within a squared distance of 12, about 3.46 units, is returned; otherwise
		// the result is null.
		if (closeDist > 12) {
			newTransform = null;
		}
		return newTransform;
	}
}
