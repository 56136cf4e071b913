/*
 * Runs a touch-driven side-scrolling player. Update turns swipes into horizontal intent, jumps and
 * drop-through, and FixedUpdate holds a constant horizontal speed taken from isSpeed. The
 * collision and trigger callbacks track whether the player is grounded and whether it can drop
 * through a platform. AddInvc, AddDsrpt and ChngColor are the public entry points for power-ups
 * and colour changes. The dash, invincibility and disruption coroutines share the isInvc and
 * _invCoActive flags. ColorHSV is a small HSV colour value that converts from and to a Unity
 * Color.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class playerController : MonoBehaviour {

	public int moveSpeed;
	/// <summary>
	/// Horizontal run factor read by FixedUpdate; a dash also needs it to be above zero.
	/// </summary>
	public int isSpeed { get; set; }

	[SerializeField] private float _jumpHeight;
	[SerializeField] private float _dashTime = 0.7f;
	[SerializeField] private float _dashRate = 5;
	[SerializeField] private GameObject _addons;
	[SerializeField] private ParticleSystem _dashFX, _invcFX, _dsrptFX;
	[SerializeField] private AudioClip _jumpAU, _thumpAU;
	[SerializeField] private SpriteRenderer _dashImg;
	[SerializeField] private LayerMask _dsrptCol;

	private float _move;
	private bool _jumping, _dropable;
	private bool _invCoActive;
	private float _invcTime, _dsrptTime;
	private float _dragDstnc;
	private bool _grounded, _canDash = true;
	private int _colorIndx;
	/// <summary>
	/// Sentinel (-1,-1) meaning no swipe is in progress; Moved and Ended touches are handled only
	/// while its x is non-negative.
	/// </summary>
	private Vector2 _tOrigin = -Vector2.one;
	private CircleCollider2D _col;
	private SpriteRenderer _sprt;
	private TrailRenderer _trail;
	private AudioSource[] _audio;
	private AudioSource _dashAU, _invcAU, _dsrptAU;
	private Transform _myTform;
	/// <summary>
	/// Fixed buffer for OverlapCircleNonAlloc, so at most ten colliders are pulled each frame.
	/// </summary>
	private Collider2D[] _dsrtphit = new Collider2D[10];
	[SerializeField] private ParticleSystem[] _paintFX;

	public bool isInvc { get; private set; }
	public Rigidbody2D rb { get; set; }

	#region Unity Callbacks

	void Awake()
	{
		rb = GetComponent<Rigidbody2D>();
		_col = GetComponent<CircleCollider2D>();
		_sprt = GetComponent<SpriteRenderer>();
		_trail = GetComponent<TrailRenderer>();
		_audio = GetComponents<AudioSource>();
		_dashAU = _dashFX.GetComponent<AudioSource>();
		_invcAU = _invcFX.GetComponent<AudioSource>();
		_dsrptAU = _dsrptFX.GetComponent<AudioSource>();
		_myTform = transform;
		_colorIndx = -1;
		// Minimum swipe margin in pixels, computed with integers: a screen 1080 pixels high gives
		// 1080*5/100 = 54.
		_dragDstnc = Screen.height * 5 / 100;
		_trail.sortingOrder = 0;
	}

	void Update()
	{
		// Reset every frame, so there is a move intent only while a horizontal swipe is being
		// held.
		_move = 0;
		if(_grounded)
		{
			// The trail shortens toward zero while grounded and grows toward one second while
			// airborne.
			if(_trail.time > 0) _trail.time -= Time.deltaTime;
		}
		else
		{
			if(_trail.time < 1) _trail.time += Time.deltaTime;
		}
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
				_tOrigin = touch.position;
			}
			else if(touch.phase == TouchPhase.Moved && _tOrigin.x >= 0)
			{
				// Origin minus current, so dragging right or up gives negative values. With margin
				// 54, origin (100,500) and current (200,510): _x = -100 and _y = -10, and 100 > 10
				// + 54, so _move = 1.
				float _x = _tOrigin.x - touch.position.x;
				float _y = _tOrigin.y - touch.position.y;

				if(Mathf.Abs(_x) > Mathf.Abs(_y) + _dragDstnc)
				{
					_move = _x < 0 ? 1 : -1;
				}
				else if(Mathf.Abs(_x) + _dragDstnc < Mathf.Abs(_y))
				{
					// An upward swipe jumps once, until a collision clears _jumping. A downward
					// swipe over a Dropable trigger turns the collider into a trigger so the
					// player falls through.
					if(_y < 0)
					{
						if(!_jumping)
						{
							Jump(_jumpHeight);
							_jumping = true;
						}
					}
					else if(_y > 0)
					{
						if(_dropable)
						{
							_col.isTrigger = true;
						}
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended && _tOrigin.x >= 0)
			{
				_tOrigin = -Vector2.one;
			}
		}

		// Only a rightward swipe dashes. _canDash stays false through the dash and its cooldown,
		// so the coroutine is not restarted every frame.
		if(_move > 0 && isSpeed > 0 && _canDash)
		{
			StartCoroutine("DashCo");
		}
	}

	void FixedUpdate()
	{
		// Collisions between layers 0 and 10 are ignored while the body moves upward and restored
		// once it stops rising.
		Physics2D.IgnoreLayerCollision(0, 10, rb.velocity.y > 0);
		// Speed is isSpeed * 50 * fixedDeltaTime units per second, so isSpeed 2 at a 0.02 s step
		// gives 2. The vertical velocity is kept.
		rb.velocity = new Vector2(isSpeed * 50 * Time.fixedDeltaTime, rb.velocity.y);
	}

	void OnEnable()
	{
		_dashImg.enabled = true;
		_canDash = true;
		_col.isTrigger = false;
		_addons.SetActive(true);
	}

	void OnDisable()
	{
		// Stops the dash, invincibility and disruption coroutines; OnEnable makes the dash ready
		// again and the collider solid.
		StopAllCoroutines();
		rb.velocity = Vector2.zero;
		if(_addons != null) _addons.SetActive(false);
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		// Only the first contact after a jump plays the landing sound; _grounded is cleared only
		// by Jump.
		if(_grounded) return;
		_jumping = false;
		// The integer Random.Range excludes its maximum, so the pitch is 1, 2 or 3.
		_audio[0].pitch = Random.Range(1, 4);
		_audio[0].PlayOneShot(_thumpAU);
		_grounded = true;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(_dropable) return;
		if(other.CompareTag("Dropable")) _dropable = true;
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(!_dropable) return;
		if(other.CompareTag("Dropable"))
		{
			// Leaving the Dropable volume makes the collider solid again, which ends the
			// fall-through.
			_col.isTrigger = false;
			_dropable = false;
		}
	}

	#endregion

	void Jump(float height)
	{
		_grounded = false;
		_audio[0].pitch = Random.Range(1, 4);
		_audio[0].PlayOneShot(_jumpAU);
		// Zeroing the vertical speed first makes every jump the same height, whether the player
		// was rising or falling.
		rb.velocity = new Vector2(rb.velocity.x, 0);
		rb.AddForce(Vector2.up * height * 99);
	}

	public void ChngColor(Color aColor, int aIndx)
	{
		// A repeated call with the same index does nothing, so the effects and sound play only on
		// a real change. aIndx must be a valid index into _paintFX.
		if(_colorIndx == aIndx) return;
		_colorIndx = aIndx;
		_sprt.color = _dashImg.color = aColor;
		_trail.material.SetColor("_TintColor", aColor);
		_paintFX[aIndx].Clear();
		_paintFX[aIndx].Play();
		_audio[1].Play();
	}

	public void AddInvc(float duration)
	{
		// Restarting the coroutine resets the timer to the new duration rather than stacking a
		// second period.
		_invcTime = duration;
		isInvc = true;
		StopCoroutine("InvcCo");
		StartCoroutine("InvcCo");
	}

	public void AddDsrpt(float duration)
	{
		_dsrptTime = duration;
		StopCoroutine("DsrptCo");
		StartCoroutine("DsrptCo");
	}

	 IEnumerator InvcCo()
	{
		_invCoActive = true;
		_invcFX.Play();
		_invcAU.Play();
		yield return new WaitForSeconds(_invcTime);
		// When invincibility ends, the spawner's ShockWave clears the active hurdles and restarts
		// hurdle spawning after three seconds.
		levelManager.instance.spawner.ShockWave(3);
		_invcFX.Stop();
		_invcFX.Clear();
		isInvc = false;
		_invCoActive = false;
	}

	IEnumerator DsrptCo()
	{
		_dsrptFX.Play();
		_dsrptAU.Play();
		// Each frame, up to ten colliders on the _dsrptCol layers within radius 10 move toward the
		// player at 50 units per second, until the duration runs out.
		while(_dsrptTime > 0)
		{
			int _count = Physics2D.OverlapCircleNonAlloc(_myTform.position, 10, _dsrtphit, _dsrptCol.value);
			if(_count > 0)
			{
				for(int i=0; i < _count; i++)
				{
					_dsrtphit[i].transform.position = Vector3.MoveTowards(_dsrtphit[i].transform.position, _myTform.position, 50 * Time.deltaTime);
				}
			}
			_dsrptTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		_dsrptFX.Stop();
		_dsrptFX.Clear();
	}

	IEnumerator DashCo()
	{
		isInvc = true;
		_canDash = false;

		_dashFX.Clear();
		_dashFX.Play();
		_dashAU.Play();
		_dashImg.enabled = false;
		rb.AddForce(Vector2.right * 250);

		yield return new WaitForSeconds(_dashTime);

		// Dash invincibility lasts _dashTime but is kept while an AddInvc period runs. The dash
		// icon comes back after a further _dashRate seconds.
		if(!_invCoActive) isInvc = false;
		yield return new WaitForSeconds(_dashRate);
		_dashImg.enabled = true;
		_canDash = true;
	}
}

/// <summary>
/// Hue is in degrees from 0 to 360, or -1 for greys; s, v and a range from 0 to 1.
/// </summary>
class ColorHSV
{
	private float h;
    private float s;
    private float v;
    private float a;

    public ColorHSV(float h, float s, float v) 
    {
        this.h = h;
        this.s = s;
        this.v = v;
        a = 1f;
    }
 
    public ColorHSV(float h, float s, float v, float a) 
    {
        this.h = h;
        this.s = s;
        this.v = v;
        this.a = a;
    }
 
    public ColorHSV(Color color) 
    {
        float r = color.r;
        float g = color.g;
        float b = color.b;
 
        float min = Mathf.Min(Mathf.Min(r, g), b);
        float max = Mathf.Max(Mathf.Max(r, g), b);
        float delta = max - min;
 
        v = max;
        if (!Mathf.Approximately(max, 0)) 
        {
            s = delta / max;
        } 
        else 
        {
            s = 0;
            h = -1;
            return;
        }
 
        if (Mathf.Approximately(min, max)) 
        {
            v = max;
            s = 0;
            h = -1;
            return;
        }
 
        // For colour (1, 0.5, 0): max is 1, min 0 and delta 1, so v = 1 and s = 1. Red is the max,
        // so h = 0.5 * 60 = 30.
        if (r == max) 
        {
            h = (g - b) / delta;
        } 
        else if (g == max) 
        {
            h = 2 + (b - r) / delta;
        } 
        else 
        {
            h = 4 + (r - g) / delta;
        }
 
        h *= 60;
        // Wraps negative hues from the red sector, so -0.5 * 60 = -30 becomes 330.
        if (h < 0) 
        {
            h += 360;
        }
    }
 
    public Color ToColor() 
    {
        // Zero saturation is grey, so the hue, including -1, is ignored.
        if (s == 0) 
        {
            return new Color(v, v, v, a);
        }
 
        // Hue split into one of six 60° sectors plus fraction f, e.g. h 90 gives sector 1, f 0.5;
        // hue 360 wraps to sector 0.
        float varH = h / 60 % 6;
        int varI = (int) Mathf.Floor(varH);
 
        // p, q and t are the low, falling and rising channel values that the switch assigns
        // according to the sector.
        float f = varH - varI;
        float p = v * (1f - s);
        float q = v * (1f - s * f);
        float t = v * (1f - s * (1f - f));
 
        Color color = new Color(0, 0, 0, a);
 
        switch (varI) 
        {
            case 0:
                color.r = v;
                color.g = t;
                color.b = p;
                break;
            case 1:
                color.r = q;
                color.g = v;
                color.b = p;
                break;
            case 2:
                color.r = p;
                color.g = v;
                color.b = t;
                break;
            case 3:
                color.r = p;
                color.g = q;
                color.b = v;
                break;
            case 4:
                color.r = t;
                color.g = p;
                color.b = v;
                break;
            default: // case 5: 
                color.r = v;
                color.g = p;
                color.b = q;
                break;
        }
 
        return color;
    }
 
    public override string ToString() 
    {
        return string.Format("h: {0:0.00}, s: {1:0.00}, v: {2:0.00}, a: {3:0.00}", this.h, this.s, this.v, this.a);
    }
}
