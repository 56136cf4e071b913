/*
 * Per-scene controller for a run: it spawns the player, tracks distance, points and smashed
 * obstacles, drives the speed ramp and camera zoom, and handles death, pause and the end menus.
 * Other scripts reach it through the static instance set in Awake and call KillPlyr, AddBlocks and
 * addDstry. Start launches SpawnPlyrCo, which starts SpeedCo after 3.5 seconds. KillPlyr branches
 * on lives to an ad offer, an escape or DiePlyrCo, which ends in LvlClr handing the totals to
 * gameManager and saving them. Time.timeScale acts as the shared pause switch, and _timeScale
 * holds the value to restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class levelManager : MonoBehaviour
{

    public static levelManager instance { get; private set; }
    public adManager adManager { get; private set; }
    public playerController plyr { get; private set; }
    public camController cam { get; private set; }
    public spawner spawner { get; private set; }
    public int speed { get; private set; }
    public int points { get; private set; }
    public float distTravel { get; private set; }
    public int dstry { get; private set; }
    /// <summary>
    /// Starts at 0. KillPlyr offers the ad menu at 0, an escape above 0 and death below 0, then
    /// decrements it.
    /// </summary>
    public int lives { get; set; }


    [SerializeField]
    private Canvas _cnvs;
    [SerializeField]
    private CanvasGroup _titleCnvsGrp;
    [SerializeField]
    private Text titleTxt;
    [SerializeField]
    private Text pointsTxt;
    [SerializeField]
    private Text distTxt;
    [SerializeField]
    private Text livesTxt;
    [SerializeField]
    private Text _speedTxt;
    [SerializeField]
    private Image _overlay;
    [SerializeField]
    private GameObject _adMenu;
    [SerializeField]
    private GameObject _pauseMenu;
    [SerializeField]
    private GameObject _finishMenu;
    [SerializeField]
    private ParticleSystem _spawnFX;
    [SerializeField]
    private ParticleSystem _deathFX;
    [SerializeField]
    private AudioClip _spawnSFX;
    [SerializeField]
    private AudioClip _btnClickSFX;
    [SerializeField]
    private Text _poolTxt;
    [SerializeField]
    private Transform _poolTxtParent;
    [SerializeField]
    private int _pooledAmount;

    /// <summary>
    /// Highest distance shown so far; starting at 1 keeps the text unchanged until the player is
    /// past one unit.
    /// </summary>
    private float _distOld;
    private float _startPos;
    private float _timeScale;
    private bool _pauseAU;
    private bool _isPaused;
    private bool _zoomIn;
    private bool _zoomOut;
    private Coroutine _speedCo;
    private Text[] _pooledTxts;
    private textFX _textFX;
    private SpriteRenderer _plyrRendr;
    private Camera _cam;
    private AudioSource[] _AUSrc;
    private Transform _myTform;
    private Transform _plyrTform;
   

    void Awake () {
        // Set in Awake, before scene objects' Start methods run, so they can already use instance
        // there.
        instance = this;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        plyr = FindObjectOfType<playerController>();
        cam = FindObjectOfType<camController>();
        spawner = FindObjectOfType<spawner>();

        if (PlayerPrefs.HasKey("tut"))
        {
            PlayerPrefs.SetInt("tut", 0);
        }
    }

    void Start()
    {
        // Builds the pool of floating score texts once; AddBlocks takes the first inactive one
        // from it.
        _pooledTxts = new Text[_pooledAmount];
        for (int index = 0; index < _pooledAmount; index++)
        {
            Text _pooledTxt = Instantiate(_poolTxt);
            _pooledTxt.transform.SetParent(_poolTxtParent);
            _pooledTxt.transform.localScale = Vector3.one;
            _pooledTxt.gameObject.SetActive(false);
            _pooledTxts[index] = _pooledTxt;

        }

        _textFX = _speedTxt.GetComponent<textFX>();
        _plyrRendr = plyr.GetComponent<SpriteRenderer>();
        _cam = Camera.main;
        _AUSrc = GetComponents<AudioSource>();
        _plyrTform = plyr.transform;
        _myTform = transform;

        // Shifts the spawn point left by the visible half width divided by 1.4, the same
        // look-ahead SpeedCo gives the camera. The manager starts there so distance is measured
        // from the spawn.
        _spawnFX.transform.position -= Vector3.right * ((_cam.orthographicSize * ((float)Screen.width / Screen.height)) / 1.4f);
        _myTform.position = _spawnFX.transform.position;


        _startPos = _myTform.position.x;
        _isPaused = false;
        _zoomIn = true;
        _zoomOut = false;
        // Captured as the normal scale that the pause, escape and death paths restore.
        _timeScale = Time.timeScale;
        _distOld = 1f;
        lives = 0;

        StartCoroutine(SpawnPlyrCo());
        StartCoroutine(UpdateCo());
    }

    void Update()
    {
        // The manager follows the player so distance and floating texts use the player's position.
        _myTform.position = _plyrTform.position;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape pauses when running, leaves the level from the finish menu, and otherwise
            // resumes.
            if (!_isPaused) BtnPause_Click();
            else if(_finishMenu.activeSelf) BtnEnd_Click();
            else BtnResume_Click();
        }

    }

    IEnumerator UpdateCo()
    {
        while (true)
        {

            // Distance is the x travelled since the start point; the text updates only on a new
            // maximum, so moving back never lowers it.
            distTravel = _myTform.position.x - _startPos;
            if(distTravel > _distOld)
            {
                // The "#" format drops the fraction by rounding, e.g. 12.6 shows as 13.
                distTxt.text = distTravel.ToString("#");
                _distOld = distTravel;
            }

            yield return null;
        }
    }

    public void KillPlyr()
    {

        spawner.ShockWave(10f);

        if (lives == 0)
        {
            // With no lives left, time freezes only when AdMenuShow returns true; the ad buttons
            // then decide the outcome.
            if(adManager.instance.AdMenuShow())
            {
                _adMenu.SetActive(true);
                Time.timeScale = 0.0f;
            }
            
        }
        else if (lives > 0) 
        {
            StartCoroutine(EscapePlyrCo());
        }
        else if (lives < 0)
        {
            StartCoroutine(DiePlyrCo());
        }

        // Lives drop on every branch; from 0 the count becomes -1, the value that sends the next
        // call to DiePlyrCo.
        lives--;
    }

    IEnumerator EscapePlyrCo()
    {
        Time.timeScale = 0f;

        while (Time.timeScale < _timeScale)
        {
            Time.timeScale += Time.deltaTime;
            yield return null;
        }

        Time.timeScale = _timeScale;

        // Five on-off cycles of 0.3 seconds make the player blink for 1.5 seconds of game time.
        for (int i = 0; i < 5; i++)
        {
            _plyrRendr.enabled = true;

            yield return new WaitForSeconds(0.15f);
            _plyrRendr.enabled = false;

            yield return new WaitForSeconds(0.15f);


        }
        

        plyr.GetComponent<SpriteRenderer>().enabled = true;
        // Speed drops by 8 but not below 10, e.g. 15 becomes 10 and 25 becomes 17; the displayed
        // value is five times the speed.
        plyr.isSpeed = plyr.moveSpeed - 8 < 10 ? 10 : plyr.moveSpeed -8;
        plyr.moveSpeed = plyr.isSpeed;
        _speedTxt.text = (plyr.isSpeed * 5).ToString();
        livesTxt.text = string.Format("Lives - {0}", lives);
        StartCoroutine(FadeInOutCo(_titleCnvsGrp,1));
    }

    IEnumerator DiePlyrCo()
    {
        Time.timeScale = _timeScale;
        plyr.gameObject.SetActive(false);
        // Stops the speed ramp; _speedCo is set only after SpawnPlyrCo has waited its 3.5 seconds.
        StopCoroutine(_speedCo);
        _deathFX.Clear();
        _deathFX.Play();
        _AUSrc[0].Pause();

        yield return new WaitForSeconds(3f);

        LvlClr();
    }

    IEnumerator SpawnPlyrCo()
    {
        GC.Collect();

        _spawnFX.Clear();
        _spawnFX.Play();
        livesTxt.text = string.Format("Lives - {0}", lives);
        // Being kinematic keeps physics from moving the player during the 3.5 second intro.
        plyr.rb.isKinematic = true;
        _plyrTform.position = _spawnFX.transform.position;
        plyr.gameObject.SetActive(true);
        _overlay.CrossFadeAlpha(0, 1.0f, true);

        StartCoroutine(FadeInOutCo(_titleCnvsGrp, 1));

        yield return new WaitForSeconds(3.5f);

        plyr.isSpeed = plyr.moveSpeed;
        _speedCo = StartCoroutine(SpeedCo());
        plyr.rb.isKinematic = false;
        _speedTxt.text = (plyr.isSpeed * 5).ToString();
        _AUSrc[1].PlayOneShot(_spawnSFX);
        if (_AUSrc[0].isPlaying) _AUSrc[0].UnPause();
        else _AUSrc[0].Play();
    }

   
    IEnumerator SpeedCo()
    {

        while (true)
        {

            // The wait grows with speed: at 10 a step comes every 5 seconds, at 20 every 10.
            yield return new WaitForSeconds(plyr.isSpeed / 2);
            plyr.isSpeed++;
            plyr.moveSpeed = plyr.isSpeed;
            // speed keeps the highest value reached, even after an escape lowers the player's
            // speed.
            speed = plyr.isSpeed > speed ? plyr.isSpeed : speed;
            _speedTxt.text = (plyr.isSpeed * 5).ToString();
            _textFX.enabled =true;
            
            // While _zoomIn is set, nothing happens below 20; at 20 or more the camera eases to
            // size 6 and the flags swap. After the swap, a speed of 20 or less, as after an
            // escape, eases it back to 5.
            if ((plyr.moveSpeed < 20 && _zoomIn) || (plyr.moveSpeed > 20 && _zoomOut)) { continue; }

            float camSizeA = _cam.orthographicSize;
            float camSizeB = _zoomIn ? 6 : 5;
            float elapsedTime = 0.0f;

            while (elapsedTime < 1.0f)
            {
                // Dividing by 3 makes each zoom take about 3 seconds, and the speed ramp waits
                // until it finishes.
                elapsedTime += Time.deltaTime / 3f;
                _cam.orthographicSize = Mathf.Lerp(camSizeA, camSizeB, elapsedTime);
                // Keeps the camera's look-ahead at the visible half width divided by 1.4 as the
                // size changes.
                cam._lookAheadX = (_cam.orthographicSize * ((float)Screen.width / Screen.height)) / 1.4f;
                yield return null;
            }

            _zoomOut = !_zoomOut;
            _zoomIn = !_zoomIn;

        }
    }

    private void LvlClr()
    {


        spawner.CancelInvoke();
        _AUSrc[0].Stop();
        // Hands the run's final values to gameManager before SaveData; speed is saved as
        // displayed, five times the internal value.
        gameManager.instance.AddPoints(points);
        gameManager.instance.AddDistance(Mathf.RoundToInt(distTravel));
        gameManager.instance.AddSpeed(speed * 5);
        gameManager.instance.AddDstry(dstry);
        gameManager.instance.SaveData();
        

        _overlay.CrossFadeAlpha(0.75f, 0.5f, true);
        _pauseMenu.SetActive(false);
        _finishMenu.SetActive(true);
        _cnvs.pixelPerfect = true;
        _isPaused = true;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

    }

    public void AddBlocks(int blocksToAdd,Color colr)
    {
        points += blocksToAdd;
        pointsTxt.text = points.ToString();

        // Takes the first inactive pooled text; if all are showing, the points still count but no
        // text appears.
        for(int index = 0; index < _pooledTxts.Length; index ++)
        {
            if (!_pooledTxts[index].gameObject.activeSelf)
            {
                _pooledTxts[index].text = string.Format("+{0}", blocksToAdd);
                _pooledTxts[index].color = colr;
                _pooledTxts[index].transform.position = _myTform.position;
                _pooledTxts[index].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void addDstry()
    {
        dstry++;
    }

    public void BtnAdReward_Click()
    {
        _adMenu.SetActive(false);
        adManager.instance.AdRewardShow();
    }


    public void BtnAdReject_Click()
    {
        _adMenu.SetActive(false);
        StartCoroutine(DiePlyrCo());
        // A showAds value of 1 in PlayerPrefs turns on interstitials here, on pause and on reset.
        if(PlayerPrefs.GetInt("showAds") == 1)
        {
            ConsoliAds.Instance.ShowInterstitial(3);
        }
    }

    public void BtnPause_Click()
    {
       
        if (PlayerPrefs.GetInt("showAds") == 1)
        {
            ConsoliAds.Instance.ShowInterstitial(2);
        }

        _overlay.CrossFadeAlpha(0.75f, 0.5f, true);
        _pauseMenu.SetActive(true);
        _AUSrc[1].PlayOneShot(_btnClickSFX);
        Pause();
    }

    public void BtnResume_Click()
    {
        _overlay.CrossFadeAlpha(0.0f, 0.5f, true);
        _pauseMenu.SetActive(false);
        _AUSrc[1].PlayOneShot(_btnClickSFX);
        Resume();

    }

    public void BtnReset_Click()
    {
        if (PlayerPrefs.GetInt("showAds") == 1)
        {
            ConsoliAds.Instance.ShowInterstitial(3);
        }
        Resume();
        StartCoroutine(BtnResetCo());


    }

    /// <summary>
    /// Resume runs before this, so the one-second wait, which uses scaled time, can pass before the
    /// reload.
    /// </summary>
    IEnumerator BtnResetCo()
    {
        _overlay.CrossFadeAlpha(1, 1f, true);
        _pauseMenu.SetActive(false);
        _finishMenu.SetActive(false);
        _AUSrc[1].PlayOneShot(_btnClickSFX);
        yield return new WaitForSeconds(1);
        gameManager.instance.ResetLvl();
    }
    public void Mainmenu()
    {
        BtnEnd_Click();
    }

    public void BtnEnd_Click()
    {

        Resume();
        StartCoroutine(BtnEndCo());

    }

    IEnumerator BtnEndCo()
    {
        _overlay.CrossFadeAlpha(1, 1f, true);
        _adMenu.SetActive(false);
        _finishMenu.SetActive(false);
        _pauseMenu.SetActive(false);
        _AUSrc[1].PlayOneShot(_btnClickSFX);
        yield return new WaitForSeconds(1);
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Fades the group in over fadeTime seconds, holds for two seconds, then fades out; e.g.
    /// fadeTime 1 at 60 fps adds about 0.017 alpha per frame.
    /// </summary>
    IEnumerator FadeInOutCo(CanvasGroup canvsGrp, float fadeTime)
    {

        canvsGrp.alpha = 0;

        while (canvsGrp.alpha < 1.0f)
        {
            canvsGrp.alpha += Time.deltaTime / fadeTime;
            yield return null;
        }

        yield return new WaitForSeconds(2);


        while (canvsGrp.alpha > 0.0f)
        {
            canvsGrp.alpha -= Time.deltaTime / fadeTime;
            yield return null;
        }

    }

    void Pause()
    {
        _isPaused = true;
        _cnvs.pixelPerfect = true;
        // Saves the current scale so Resume returns to it, unless time is already frozen (the ad
        // menu): zero would then also be what death and the escape restore. _pauseAU records
        // whether the music was playing so Resume only unpauses what was paused here.
        if (Time.timeScale > 0) _timeScale = Time.timeScale;
        Time.timeScale = 0.0f;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (_AUSrc[0].isPlaying) { _AUSrc[0].Pause(); _pauseAU = true; }
        else { _pauseAU = false; }
    }

    /// <summary>
    /// Also restores the screen-sleep block that Pause and LvlClr lift.
    /// </summary>
    void Resume()
    {
        _isPaused = false;
        _cnvs.pixelPerfect = false;
        Time.timeScale = _timeScale;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if(_pauseAU) _AUSrc[0].UnPause();
    }

}
