/*
 * Runs a day-night cycle and random weather by orbiting a sun sprite around a light's transform.
 * TimeCo turns the sprite every frame. When its z angle crosses a threshold, TimeCo swaps between
 * DayTimeCo and NightTimeCo, which fade the sky, the light, the sprite and the night background.
 * Weather starts one of three timed effects. Rain and snow set the _isWeather flag, which the day
 * and night fades check so they don't fight over the sun and night alpha.
 */
using UnityEngine;
using System.Collections;

public class sun : MonoBehaviour {

	[SerializeField] private float _speed;
	[SerializeField] private Light _sunLight;
	[SerializeField] private ParticleSystem _rainCloud, _rain, _snowFall, _storm;
	[SerializeField] private SpriteRenderer _nightBG, _sky;

	private Material _mat;
	private AudioSource _rainSFX, _stormSFX;
	private SpriteRenderer _sprite;
	private Transform _myTform, _trgt;
	private Vector3 _zAxis = new Vector3(0, 0, -1);
	/// <summary>
	/// _nightTime starts true, so the first switch in the cycle can only be to day.
	/// </summary>
	private bool _dayTime, _nightTime = true, _isWeather;
	private float _sunIntesity;

	void Start()
	{
		_sprite = GetComponent< SpriteRenderer >();
		_mat = _sprite.sharedMaterial;
		_rainSFX = _rain.GetComponent<AudioSource>();
		_stormSFX = _storm.GetComponent<AudioSource>();
		_trgt = _sunLight.GetComponent<Transform>();
		_myTform = transform;
		// Places the sun at the world point of the bottom-left screen corner and keeps its own
		// depth.
		Vector3 _pos = Camera.main.ScreenToWorldPoint (Vector3.zero);
		_pos.z = _myTform.position.z;
		_myTform.position = _pos;
		// Weather recurs at a single interval between 90 and 180 s, drawn once.
		InvokeRepeating("Weather", Random.Range(90f, 180f), Random.Range(90f, 180f));
		StartCoroutine(TimeCo());
	}

	IEnumerator TimeCo()
	{
		while(true)
		{
			// Turns _speed degrees each frame; night sets the speed to 0.04 and day to 0.02.
			_myTform.RotateAround(_trgt.position, _zAxis, _speed);
			// The flags make each switch fire once per crossing: below 190 degrees is night and
			// above 350 is day.
			if(_myTform.eulerAngles.z < 190 && !_nightTime)
			{
				StopCoroutine("DayTimeCo");
				StartCoroutine("NightTimeCo");
				_speed = 0.04f;
				_nightTime = true;
				_dayTime = false;
				_sunIntesity = 0;
			}
			if(_myTform.eulerAngles.z > 350 && !_dayTime)
			{
				StopCoroutine("NightTimeCo");
				StartCoroutine("DayTimeCo");
				_speed = 0.02f;
				_nightTime = false;
				_dayTime = true;
				_sunIntesity = 1;
			}
			yield return null;
		}
	}

	IEnumerator DayTimeCo()
	{	
		float curNightAlpha = _nightBG.color.a;
		float elapsedTime = 0;
	
		while(elapsedTime < 1)
		{
            // Dividing deltaTime by 6 makes each fade last about six seconds; the colour loop
            // below divides by 10.
            elapsedTime += Time.deltaTime / 6;
            _nightBG.color = new Color(1, 1, 1, Mathf.Lerp(curNightAlpha, 0, elapsedTime));
            yield return null;
		}
		_mat.SetFloat("_ShineWidth", 1);

		while(true)
		{
			// Each day cycle picks a random hue at half saturation and value, blends toward it
			// over about ten seconds, then holds for 30 s.
			ColorHSV _randHSV = new ColorHSV(Random.Range(0f, 360f), 0.5f, 0.5f);
			Color _color = _randHSV.ToColor();
			Color _curSky = _sky.color;
			float curSunAlpha = _sprite.color.a;
			float curLight = _sunLight.intensity;
			elapsedTime = 0;
			while(elapsedTime < 1)
	    	{
	            elapsedTime += Time.deltaTime / 10;
	            _sky.color = _sunLight.color = _sprite.color = Color.Lerp(_curSky, _color, elapsedTime);
	            // During weather the sun's alpha is held, so the weather fade isn't undone.
	            // Otherwise the alpha returns to 1 and the light goes to full intensity.
	            if(!_isWeather)
		            {
		            	_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Mathf.Lerp(curSunAlpha, 1, elapsedTime));
						_sunLight.intensity = Mathf.Lerp(curLight, _sunIntesity, elapsedTime);
					}
					else
					_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, curSunAlpha);
	            yield return null;
	        }
	        yield return new WaitForSeconds(30);
	    }
	}

	IEnumerator NightTimeCo()
	{
		_mat.SetFloat("_ShineWidth", 0);
		Color _curSky = _sky.color;
		float curLight = _sunLight.intensity;
		float elapsedTime = 0;
	
		while(elapsedTime < 1)
		{
            elapsedTime += Time.deltaTime / 6;
            _sky.color = _sunLight.color = _sprite.color = Color.Lerp(_curSky, Color.black, elapsedTime);
            // _sunIntesity is 0 at night, so the light fades out along with the colour.
            _sunLight.intensity = Mathf.Lerp(curLight, _sunIntesity, elapsedTime);
            yield return null;
        }

		float curNightAlpha = _nightBG.color.a;
		elapsedTime = 0;	
		while(elapsedTime < 1)
		{
            elapsedTime += Time.deltaTime / 6;
			// The night background fades in only while no weather is active.
			if(!_isWeather) _nightBG.color = new Color(1, 1, 1, Mathf.Lerp(curNightAlpha, 1, elapsedTime));
            yield return null;
		}
	}

	void Weather()
	{
		// The integer Random.Range gives 0, 1 or 2, one for each weather type.
		int _indx = Random.Range(0,3);
		if(_indx == 0) StartCoroutine(RainCo());
		if(_indx == 1) StartCoroutine(SnowFallCo());
		if(_indx == 2) StartCoroutine(StormCo());
	}

	IEnumerator RainCo()
	{
		_isWeather = true;

		_rainCloud.Clear();
		_rainCloud.Play();

		float curSunAlpha = _sprite.color.a;
		float curNightAlpha = _nightBG.color.a;
		float curLight = _sunLight.intensity;
		float elapsedTime = 0;
	
		// Dims the sun and the light over about six seconds before the rain starts, and at night
		// also hides the night background. DayTimeCo brings the sun's alpha back once _isWeather
		// clears.
		while(elapsedTime < 1)
		{
            elapsedTime += Time.deltaTime / 6;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Mathf.Lerp(curSunAlpha, 0, elapsedTime));
            _sunLight.intensity = Mathf.Lerp(curLight, 0.2f, elapsedTime);
            if(_nightTime)
            _nightBG.color = new Color(1, 1, 1, Mathf.Lerp(curNightAlpha, 0, elapsedTime));
            yield return null;
		}

		_rain.Clear();
		_rain.Play();
		_rainSFX.Play();

		yield return new WaitForSeconds(Random.Range(30f, 60f));
		_rainSFX.Stop();
		_rain.Stop();
		_rainCloud.Stop();
		_isWeather = false;
	}


	IEnumerator SnowFallCo()
	{
		_isWeather = true;
		float curSunAlpha = _sprite.color.a;
		float curNightAlpha = _nightBG.color.a;
		float curLight = _sunLight.intensity;
		float elapsedTime = 0;
	
		while(elapsedTime < 1)
		{
            elapsedTime += Time.deltaTime / 6;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Mathf.Lerp(curSunAlpha, 0, elapsedTime));
            _sunLight.intensity = Mathf.Lerp(curLight, 0.2f, elapsedTime);
            if(_nightTime)
            _nightBG.color = new Color(1, 1, 1, Mathf.Lerp(curNightAlpha, 0, elapsedTime));
            yield return null;
		}

		_snowFall.Clear();
		_snowFall.Play();
		yield return new WaitForSeconds(Random.Range(30f, 60f));
		_snowFall.Stop();
		_isWeather = false;
	}

	IEnumerator StormCo()
	{
		// Storm leaves _isWeather unset, so the day and night fades keep running during it.
		_storm.Clear();
		_storm.Play();
		_stormSFX.Play();
		yield return new WaitForSeconds(Random.Range(30f, 60f));
		_storm.Stop();
		_stormSFX.Stop();
	}
}
