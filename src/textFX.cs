/*
 * Pulses a UI element's scale for _duration seconds after each enable, then resets the scale and
 * disables only this component.
 */
using UnityEngine;

public class textFX : MonoBehaviour {

	[SerializeField] private float _duration;

	private Vector3 _sizeA, _sizeB;
	private RectTransform _myRect;

	void OnEnable()
	{
		Invoke("Deactivate", _duration);
	}

	void Start()
	{
		_myRect = GetComponent <RectTransform>();
		_sizeA = new Vector3(0.75f, 0.75f, 1);
		_sizeB = new Vector3(1.5f, 1.5f, 1);
	}

	void Update()
	{
		// A sine mapped to the range 0 to 1 swings the scale between 0.75 and 1.5 about every 0.42
		// s.
		_myRect.localScale = Vector3.Lerp(_sizeA,_sizeB, (Mathf.Sin(15 * Time.time)+1) / 2);
	}

	void Deactivate()
	{
		_myRect.localScale = Vector3.one;
		CancelInvoke();
		enabled = false;
	}

	void OnDisable()
	{
		CancelInvoke();
	}
}
