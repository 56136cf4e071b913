/*
 * Turns a UI element toward a set Euler angle each time it is enabled. After _duration seconds it
 * deactivates its GameObject and restores the rotation captured in Start.
 */
using UnityEngine;

public class rotateText : MonoBehaviour {

	[SerializeField] private float _duration;
	[SerializeField] private Vector3 _angle;

	private float _rotTime;
	private Vector3 _startRot;
	private Quaternion _targetRot;
	private RectTransform _myRect;

	void OnEnable()
	{
		_targetRot = Quaternion.Euler(_angle);
		Invoke("Deactivate", _duration);
	}

	void Start()
	{
		_myRect = GetComponent <RectTransform>();
		_startRot = _myRect.localRotation.eulerAngles;
		// Slerp rate per second; a longer duration also makes the turn faster.
		_rotTime = _duration * 3;
	}

	void Update()
	{
		_myRect.localRotation = Quaternion.Slerp(_myRect.localRotation, _targetRot, _rotTime * Time.deltaTime);
	}

	void Deactivate()
	{
		gameObject.SetActive(false);
		_myRect.localRotation = Quaternion.Euler(_startRot);
		CancelInvoke();
	}

	void OnDisable()
	{
		CancelInvoke();
	}
}
