/*
 * Spawns pickups from a fixed pool at a point just past the right screen edge, at random
 * intervals, while a coroutine moves that point between three heights. An item is placed only when
 * something on the _rayCol layers lies under the point and the randomly picked item is not already
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class itmSpawner : MonoBehaviour
{
    [SerializeField]private GameObject[] _Objs;
    [SerializeField]private float _minTime;
    [SerializeField]private float _maxTime;
    [SerializeField]private float _offset;
    [SerializeField]private LayerMask _rayCol;

    private float[] _height = { 0.28f, -2.22f, -4.72f };
    private Transform _myTransform;

    void Start()
    {
        for(int index = 0; index < _Objs.Length; index++)_Objs[index].SetActive(false);

        _myTransform = transform;
        // Half the visible width is orthographicSize times the aspect ratio, so this moves the
        // spawner _offset beyond the right edge.
        _myTransform.position += Vector3.right * ((Camera.main.orthographicSize * ((float)Screen.width/Screen.height)) + _offset);
        InvokeRepeating("Spawn", Random.Range(_minTime,_maxTime), Random.Range(_minTime,_maxTime));
        StartCoroutine(RandHeight());
    }

    void Spawn()
    {
        if (Physics2D.OverlapCircle(_myTransform.position, 0.2f, _rayCol.value))
        {
            GameObject _mySelect = _Objs[Random.Range(0,_Objs.Length)];
            if (_mySelect.activeSelf) { return; }
            _mySelect.transform.position = _myTransform.position;
            _mySelect.SetActive(true);
        }
    }

    IEnumerator RandHeight()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1.0f, 3.0f));
            _myTransform.position = new Vector3(_myTransform.position.x, _height[Random.Range(0,_height.Length)], 0f);
        }
    }


}
