/*
 * Platform that recolours itself and resets its child blocks each time it is disabled, which
 * happens once it leaves the screen. Awake records every child's start position. OnDisable picks a
 * random colour index, puts the children back and gives each colorBlock the point value for that
 * index. When the Player touches it, the colour and index are passed on to the player.
 */
using UnityEngine;

public class platformClr : MonoBehaviour
{
    [SerializeField]private Color[] _color;
    private Vector3[] _pos;
    private int[] _blocks = { 1,2,3,4,5,10 };
    private int _index;
    private SpriteRenderer _sprt;
    private Transform[] _childTform;

    void Awake()
    {
        _sprt = GetComponent<SpriteRenderer>();
        // Includes inactive children and this object's own Transform, so _pos also holds the
        // platform's own position.
        _childTform = GetComponentsInChildren<Transform>(true);

        _pos = new Vector3[_childTform.Length];
        if(_childTform == null || _childTform.Length == 0) { return; }
        for(int index = 0; index < _childTform.Length; index++)
        {
            _pos[index] = _childTform[index].position;
        }


    }

    void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        _index = Random.Range(0, _color.Length);
        _sprt.color = _color[_index];
        
        if (_childTform == null || _childTform.Length == 0) { return; }

        for (int index = 0; index < _childTform.Length; index++)
        {
            _childTform[index].position = _pos[index];
            SpriteRenderer _spc = _childTform[index].GetComponent<SpriteRenderer>();
            if (_spc == null) { continue; }
            _spc.color = _color[_index];
            colorBlock _clB = _childTform[index].GetComponent<colorBlock>();
            if (_clB == null) { continue; }
            // Index 0 gives 1 point and index 5 gives 10.
            _clB.addBlocks = _blocks[_index];
            _childTform[index].gameObject.SetActive(true);
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (!other.collider.CompareTag("Player")) { return; }
        levelManager.instance.plyr.ChngColor(_color[_index], _index);
    }
}
