/*
 * Drives the title screen: on start it loads saved records from gameManager into the best and
 * total stat texts, fades out the overlay, plays the opening menu's entry animation and starts an
 * endless sky color cycle. A PlayerPrefs flag decides whether ConsoliAds banner and interstitial
 * ads are shown or the no-ads button is hidden. Escape and the public handlers play a click sound,
 * switch menus through Animator triggers, start a level, quit from the main menu or hand purchases
 * to IAPManager.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class titleHUD : MonoBehaviour 
{
	[SerializeField] private AudioClip btnClickSound;
	[SerializeField] private menu currentMenu;
	[SerializeField] private Image overlay;
	[SerializeField] private Text speed;
	[SerializeField] private Text point;
	[SerializeField] private Text distance;
	[SerializeField] private Text dstry;
	[SerializeField] private Text totalPoints;
	[SerializeField] private Text totalDistance;
	[SerializeField] private Text totalDstry;
	[SerializeField] private SpriteRenderer _sky;

	public GameObject NoAdsBtn;

	private menu lastMenu;
	private AudioSource audioSrc;

	public Animator stats;

	public static titleHUD instance = null;



	void Awake()
	{
		instance = this;

		// Defaults the flag to 1 on first run, so Start shows ads until another value is stored.
		if(!PlayerPrefs.HasKey("showAds"))
		{
			PlayerPrefs.SetInt("showAds", 1);
		}
	}

	void Start()
	{
		Time.timeScale = 1f;

		audioSrc = GetComponent<AudioSource>();
		overlay.CrossFadeAlpha(0f, 1f, true);
		ShowMenu(currentMenu);

		// Data must load before the texts below read the gameManager records.
		gameManager.instance.LoadData();
		speed.text = gameManager.instance.bestSpeed.ToString();
		point.text = gameManager.instance.bestPoints.ToString();
		distance.text = string.Format("{0}m", gameManager.instance.bestDistance);
		dstry.text = gameManager.instance.bestDstry.ToString();
		totalPoints.text = gameManager.instance.totalPoints.ToString();
		totalDistance.text = string.Format("{0}m", gameManager.instance.totalDistance);
		totalDstry.text = gameManager.instance.totalDstry.ToString();

		StartCoroutine("BGColorCo");

		if(PlayerPrefs.GetInt("showAds") == 1)
		{
			ConsoliAds.Instance.ShowBanner(0);
			ConsoliAds.Instance.ShowInterstitial(0);
		}
		else
		{
			NoAdsBtn.SetActive(false);
		}
	}
	void Update()
	{
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{	
			BackBtn_Click();
		}
	}


	public void BuyNoAds()
	{
		IAPManager.instance.BuyNonConsumable();
	}

	public void REstorePurchases()
	{
		IAPManager.instance.RestorePurchases();
	}


	public void BackBtn_Click()
	{
		audioSrc.PlayOneShot(btnClickSound);

		if(currentMenu.name != "MainMenu")
		{
			// Resetting first clears any pending out trigger before it is set again.
			stats.ResetTrigger("out");
			stats.SetTrigger("out");
		}
		else
		{
			Application.Quit();
		}
	}

	public void LvlPlay_Click(int levelIndex)
	{
		overlay.CrossFadeAlpha(1f, 1f, true);

		audioSrc.PlayOneShot(btnClickSound);
		
		gameManager.instance.LoadLvl(levelIndex);
	}

	public void ShowMenu(menu menu)
	{
		if(currentMenu != null)
		{
			lastMenu = currentMenu;
		}

		audioSrc.PlayOneShot(btnClickSound);
		
		currentMenu = menu;

		if(menu != null)
		{
			menu.gameObject.GetComponent<Animator>().ResetTrigger("in");
			menu.gameObject.GetComponent<Animator>().SetTrigger("in");
		}
	}

	IEnumerator BGColorCo()
	{
		while(true)
		{
			var randomHSV = new ColorHSV(Random.Range(0f, 360f), 0.6f, 0.6f, 1);
			var randColor = randomHSV.ToColor();

			Color skyColor = _sky.color;

			float elapsedTime = 0f;

			while(elapsedTime < 1f)
			{
				 // Dividing by ten makes each fade from the captured color to the new random hue
				 // take about ten seconds.
				 elapsedTime += Time.deltaTime/10;

				_sky.color = Color.Lerp(skyColor, randColor, elapsedTime);

				yield return null;
			}
		}
	}
}
