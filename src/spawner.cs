/*
 * Builds an endless level by recycling pooled objects from a point just off the right edge of the
 * screen. SpawnCo probes three lanes every frame and fills any empty lane with a platform.
 * HrdlSpawn and ItemSpawn run on repeating timers and place hurdles and items only on lanes the
 * probe found occupied. ShockWave clears the active hurdles and restarts the hurdle timer. Start
 * deactivates every pool before spawning begins.
 */
using UnityEngine;
using System.Collections;

public class spawner : MonoBehaviour {

	[SerializeField] private GameObject[] _hrdls;
	[SerializeField] private float _hrdlMinTime;
	[SerializeField] private float _hrdlMaxTime;

	[SerializeField] private GameObject[] _items;
	[SerializeField] private float _itemMinTime;
	[SerializeField] private float _itemMaxTime;

	[SerializeField] private GameObject[] _prefsT;
	[SerializeField] private GameObject[] _prefsM;
	[SerializeField] private GameObject[] _prefsB;
	[SerializeField] private float _rateT;
	[SerializeField] private float _rateM;
	[SerializeField] private float _OffsetB;
	[SerializeField] private LayerMask _rayCol;
	[SerializeField] private ParticleSystem _shockFX;
	[SerializeField] private GameObject _dstryFX;
	private AudioSource _shockAU;

	private Transform _myTform;
	/// <summary>
	/// Lane occupancy from the last probe, indexed bottom, middle and top to match _height.
	/// </summary>
	private bool[] _hit = {true, true, true};
	private float[] _height = {0, 2.5f, 5};
	// Use this for initialization
	void Start () 
	{
		_shockAU = _shockFX.GetComponent<AudioSource>();
		_myTform = transform;
		// Moves the spawner ten units past the right edge of the view: orthographicSize 5 on a
		// 1920x1080 screen gives 5 * 1.78 + 10 ≈ 18.9.
		_myTform.position += Vector3.right * (Camera.main.orthographicSize * ((float)Screen.width / Screen.height) + 10);

		for(int i=0; i < _hrdls.Length; i++) { _hrdls[i].SetActive(false); }
		for(int i=0; i < _items.Length; i++) { _items[i].SetActive(false); }
		for(int i=0; i < _prefsT.Length; i++) { _prefsT[i].SetActive(false); }
		for(int i=0; i < _prefsM.Length; i++) { _prefsM[i].SetActive(false); }
		for(int i=0; i < _prefsB.Length; i++) { _prefsB[i].SetActive(false); }

		StartCoroutine(SpawnCo());
		// The repeat interval is drawn once for each InvokeRepeating call, not for each spawn.
		InvokeRepeating("HrdlSpawn", 8, Random.Range(_hrdlMinTime, _hrdlMaxTime));
		InvokeRepeating("ItemSpawn", Random.Range(_itemMinTime, _itemMaxTime), Random.Range(_itemMinTime, _itemMaxTime));
	}
	
	IEnumerator SpawnCo()
	{
		while(true)
		{
			_hit[2] = Physics2D.OverlapCircle(_myTform.position + Vector3.up * 5, 0.01f, _rayCol.value);
			_hit[1] = Physics2D.OverlapCircle(_myTform.position + Vector3.up * 2.5f, 0.01f, _rayCol.value);
			_hit[0] = Physics2D.OverlapCircle(_myTform.position, 0.01f, _rayCol.value);

			// Every lane is filled, so there is nothing to place this frame.
			if(_hit[0] && _hit[1] && _hit[2])
			{
				yield return null;
				continue;
			}

			if(!_hit[2])
			{
				// The top and middle lanes are throttled to one spawn per 0.5 s countdown; the
				// bottom lane has no timer.
				if((_rateT -= Time.deltaTime) < 0)
				{
					GameObject _obj = _prefsT[Random.Range(0, _prefsT.Length)];
					// Uses the first inactive pool entry when the random pick is in use. If every
					// entry is active, the random pick is moved anyway.
					if(_obj.activeSelf)
					{
						for(int i=0; i < _prefsT.Length; i++)
						{
							if(!_prefsT[i].activeSelf)
							{
								_obj = _prefsT[i];
								break;
							}
						}
					}
					_obj.transform.position = _myTform.position + Vector3.up * 5;
					_obj.SetActive(true);
					_rateT = 0.5f;
				}
			}

			if(!_hit[1])
			{
				if((_rateM -= Time.deltaTime) < 0)
				{
					GameObject _obj = _prefsM[Random.Range(0, _prefsM.Length)];
					if(_obj.activeSelf)
					{
						for(int i=0; i < _prefsM.Length; i++)
						{
							if(!_prefsM[i].activeSelf)
							{
								_obj = _prefsM[i];
								break;
							}
						}
					}
					_obj.transform.position = _myTform.position + Vector3.up * 2.5f;
					_obj.SetActive(true);
					_rateM = 0.5f;
				}
			}

			if(!_hit[0])
			{
				GameObject _obj = _prefsB[Random.Range(0, _prefsB.Length)];
				if(_obj.activeSelf)
				{
					for(int i=0; i < _prefsB.Length; i++)
					{
						if(!_prefsB[i].activeSelf)
						{
							_obj = _prefsB[i];
							break;
						}
					}
				}
				// Bottom pieces are placed _OffsetB behind the probe point.
				_obj.transform.position = _myTform.position - Vector3.right * _OffsetB;
				_obj.SetActive(true);
			}
			yield return null;
		}
	}

	void HrdlSpawn()
	{
		int _indx = Random.Range(0,3);
		// Hurdles and items go only on a lane that has a platform, 0.26 above the lane's height.
		// The tick is skipped when the lane is empty or the chosen object is already active.
		if(!_hit[_indx]) return;
		GameObject _obj = _hrdls[Random.Range(0, _hrdls.Length)];
		if(_obj.activeSelf) return;
		_obj.transform.position = _myTform.position + Vector3.up * (_height[_indx] + 0.26f);
		_obj.SetActive(true);
	}

	void ItemSpawn()
	{
		int _indx = Random.Range(0,3);
		if(!_hit[_indx]) return;
		GameObject _obj = _items[Random.Range(0, _items.Length)];
		if(_obj.activeSelf) return;
		_obj.transform.position = _myTform.position + Vector3.up * (_height[_indx] + 0.26f);
		_obj.SetActive(true);
	}

	public void ShockWave(float delay)
	{
		// Cancelling first leaves a single HrdlSpawn repeat, which restarts after delay with a
		// newly drawn interval.
		CancelInvoke("HrdlSpawn");
		_shockFX.Clear();
		_shockFX.Play();
		_shockAU.Play();
		for(int i=0; i < _hrdls.Length; i++)
		{
			if(_hrdls[i].activeSelf)
			{
				Instantiate(_dstryFX, _hrdls[i].transform.position, Quaternion.Euler(-90, 0, 0));
				_hrdls[i].SetActive(false);
			}
		}
		InvokeRepeating("HrdlSpawn", delay, Random.Range(_hrdlMinTime, _hrdlMaxTime));
	}
}
