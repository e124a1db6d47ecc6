/*
 * Runs the boosters panel and its countdowns. Booster and skip-planet buttons only request
 * rewarded ads from AdManager by key string. A coroutine started in Start ticks down each of the
 * three GameHandler booster timers every frame while that booster's flag is 2, refreshing labels
 * only when GameUI is on the Boosters screen and setting the flag back to 1 when time runs out.
 * OnEnable and regaining focus schedule CheckStuff to reset the UI of idle boosters.
 * GetPrestigeClick rebuilds progress from BalanceReader lines and loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Globalization;
using UnityEngine.SceneManagement;

public class Boosters : MonoBehaviour
{
	/// <summary>
	/// Each booster has four references: its button, the remaining-time label, the object holding
	/// that label, and an n/5 stack label; factories and cargo repeat this layout.
	/// </summary>
	public Button doubleMineralsBtn;
	public Text doubleMineralsBtnTimeTxt;
	public GameObject doubleMineralsTimeHolder;
	public Text howMuchTakenDoubleMineralsTxt;

	public Button doubleFabricsBotsBtn;		//botu gamyba
	public Text doubleFabricsBotsTimeTxt;
	public GameObject doubleFabricsTimeHolder;
	public Text howMuchTakenDoubleFabricsTxt;

	public Button doubleCargoSpeedBtn;
	public Text doubleCargoSpeedTimeTxt;
	public GameObject cargoSpeedTimeHolder;
	public Text howMuchTakenDoubleCargoSpeedTxt;

	/// <summary>
	/// Counts TEMP calls and is never reset, so once it reaches 10 every later call pays out again.
	/// </summary>
	int click;
	public Image freeGoldBtn;

	void Start()
	{
		StartCoroutine(CheckIfBoosterAvailable());
		Debug.Log("Minerls timer " + GameHandler.instance.DoubleMineralsPriceTimer);
	}

	/// <summary>
	/// Regaining focus reruns the same delayed check as OnEnable.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			OnEnable();
		}
	}

	/// <summary>
	/// Only boosters whose flag is 1 are touched: the button is re-enabled, the time holder hidden
	/// and 0/5 shown; boosters at flag 2 are left to the coroutine.
	/// </summary>
	void CheckStuff()
	{
		if(GameHandler.instance.DoubleMineralsPrice == 1)
		{
			doubleMineralsBtn.interactable = true;
			doubleMineralsTimeHolder.SetActive(false);
			doubleMineralsBtnTimeTxt.text = string.Empty;
			howMuchTakenDoubleMineralsTxt.text = "0/5";
		}
		

		if (GameHandler.instance.DoubleFabrics == 1)
		{
			doubleFabricsBotsBtn.interactable = true;
			doubleFabricsTimeHolder.SetActive(false);
			doubleFabricsBotsTimeTxt.text = string.Empty;
			howMuchTakenDoubleFabricsTxt.text = "0/5";
		}

		if (GameHandler.instance.DoubleCargoSpeed == 1)
		{
			doubleCargoSpeedBtn.interactable = true;
			cargoSpeedTimeHolder.SetActive(false);
			doubleCargoSpeedTimeTxt.text = string.Empty;
			howMuchTakenDoubleCargoSpeedTxt.text = "0/5";
		}
	}

	private void OnEnable()
	{
		// Invoke finds CheckStuff by name, so renaming that method stops this call without a
		// compile error.
		Invoke("CheckStuff", .25f);
	}

	/// <summary>
	/// Each booster button only starts a rewarded ad; nothing in this class changes the booster
	/// flags or timers at this point.
	/// </summary>
	public void DoubleMineralsPrice()
	{
		AdManager.instance.PlayRewardedAd("DoubleMinerals");
	}

	public void DoubleFabricsRobots()
	{
		AdManager.instance.PlayRewardedAd("DoubleFactories");
	}

	public void DoubleCargoSpeed()
	{
		AdManager.instance.PlayRewardedAd("DoubleCargo");
	}

	public void AutoSkipOnePlanet()
	{
		AdManager.instance.PlayRewardedAd("SkipPlanet");
	}

	/// <summary>
	/// From the tenth call on, every call makes freeGoldBtn fully opaque, keeping its RGB, and adds
	/// 1e50 to the money balance.
	/// </summary>
	public void TEMP()
	{
		click++;
		if(click >= 10)
		{
			freeGoldBtn.color = new Color(freeGoldBtn.color.r, freeGoldBtn.color.g, freeGoldBtn.color.b, 1);
			GameHandler.instance.AddToMoneyBalance(1e50);
		}
	}

	/// <summary>
	/// Waits 0.5 s once, then yields null each loop, so the body runs once per frame and
	/// Time.deltaTime is that frame's length; the three regions are independent.
	/// </summary>
	IEnumerator CheckIfBoosterAvailable()
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			yield return null;

			#region double minerals
			if (GameHandler.instance.DoubleMineralsPrice == 2)
			{
				// Of the three boosters, only minerals writes the shared label textsOfTimes[4],
				// and it does so every frame whatever screen is open.
				GameHandler.instance.AddDoubleMineralsTimter(-Time.deltaTime);

				var tempTime = System.TimeSpan.FromSeconds(GameHandler.instance.DoubleMineralsPriceTimer);

				// Gives hh:mm:ss, e.g. 3725 s becomes 01:02:05; whole days are not part of
				// TimeSpan.Hours.
				string tempString = string.Format("{0:D2}:{1:D2}:{2:D2}", tempTime.Hours, tempTime.Minutes, tempTime.Seconds);

				GameUI.instance.textsOfTimes[4].text = tempString;

				if(GameUI.instance.CurrentState == GameUI.State.Boosters)
				{
					if(GameHandler.instance.DoubleMineralsPriceTimer == 0)
					{
						howMuchTakenDoubleMineralsTxt.text = "0/5";
					}

					// Stacks step every 14400 s (4 h), and later checks overwrite earlier ones: at
					// 30000 s, >14400 sets 2/5, >28800 sets 3/5, 43200 is not exceeded, so 3/5
					// stays.
					if(GameHandler.instance.DoubleMineralsPriceTimer < 14400 && GameHandler.instance.DoubleMineralsPriceTimer != 0)
					{
						howMuchTakenDoubleMineralsTxt.text = "1/5";
					}

					if(GameHandler.instance.DoubleMineralsPriceTimer > 14400)
					{
						howMuchTakenDoubleMineralsTxt.text = "2/5";
					}

					if(GameHandler.instance.DoubleMineralsPriceTimer > 28800)
					{
						howMuchTakenDoubleMineralsTxt.text = "3/5";
					}

					if(GameHandler.instance.DoubleMineralsPriceTimer > 43200)
					{
						howMuchTakenDoubleMineralsTxt.text = "4/5";
					}

					// Above 57600 s the label turns green and the button is disabled; it becomes
					// interactable again only on expiry or through CheckStuff.
					if(GameHandler.instance.DoubleMineralsPriceTimer > 57600)
					{
						howMuchTakenDoubleMineralsTxt.text = "<color=#00FB41FF>5/5</color>";
						doubleMineralsBtn.interactable = false;
					}


					// The activeSelf test avoids calling SetActive(true) every frame once the
					// holder is visible.
					if (GameHandler.instance.DoubleMineralsPriceTimer != 0 && !doubleMineralsTimeHolder.activeSelf)
					{
						doubleMineralsTimeHolder.SetActive(true);
					}

					var tempTime2 = System.TimeSpan.FromSeconds(GameHandler.instance.DoubleMineralsPriceTimer);

					string tempString2 = string.Format("{0:D2}:{1:D2}:{2:D2}", tempTime2.Hours, tempTime2.Minutes, tempTime2.Seconds);

					doubleMineralsBtnTimeTxt.text = tempString2;
				}

				// Uses <= 0.1 rather than == 0 because subtracting deltaTime rarely lands exactly
				// on zero and can overshoot below it; only the minerals booster also refreshes the
				// booster overview UI here.
				if (GameHandler.instance.DoubleMineralsPriceTimer <= 0.1f)
				{
					doubleMineralsBtn.interactable = true;
					GameHandler.instance.SetDoubleMineralsPrice(1);
					GameHandler.instance.SetDoubleMineralsTimer(0);
					doubleMineralsTimeHolder.SetActive(false);
					doubleMineralsBtnTimeTxt.text = string.Empty;
					howMuchTakenDoubleMineralsTxt.text = "0/5";
					GameUI.instance.UpdateBoosterOverviewUI();
				}
			}
			#endregion

			#region double factories
			// Same countdown and n/5 logic on DoubleFabrics and its timer, without the overview
			// label.
			if (GameHandler.instance.DoubleFabrics == 2)
			{
				GameHandler.instance.AddDoubleFabricsTimter(-Time.deltaTime);

				if (GameUI.instance.CurrentState == GameUI.State.Boosters)
				{
					if (GameHandler.instance.DoubleFabricsTimer == 0)
					{
						howMuchTakenDoubleFabricsTxt.text = "0/5";
					}

					if (GameHandler.instance.DoubleFabricsTimer < 14400 && GameHandler.instance.DoubleFabricsTimer != 0)
					{
						howMuchTakenDoubleFabricsTxt.text = "1/5";
					}

					if (GameHandler.instance.DoubleFabricsTimer > 14400)
					{
						howMuchTakenDoubleFabricsTxt.text = "2/5";
					}

					if (GameHandler.instance.DoubleFabricsTimer > 28800)
					{
						howMuchTakenDoubleFabricsTxt.text = "3/5";
					}

					if (GameHandler.instance.DoubleFabricsTimer > 43200)
					{
						howMuchTakenDoubleFabricsTxt.text = "4/5";
					}

					if (GameHandler.instance.DoubleFabricsTimer > 57600)
					{
						howMuchTakenDoubleFabricsTxt.text = "<color=#00FB41FF>5/5</color>";
						doubleFabricsBotsBtn.interactable = false;
					}

					if (GameHandler.instance.DoubleFabricsTimer != 0 && !doubleFabricsTimeHolder.activeSelf)
					{
						doubleFabricsTimeHolder.SetActive(true);
					}

					var tempTime2 = System.TimeSpan.FromSeconds(GameHandler.instance.DoubleFabricsTimer);

					string tempString2 = string.Format("{0:D2}:{1:D2}:{2:D2}", tempTime2.Hours, tempTime2.Minutes, tempTime2.Seconds);

					doubleFabricsBotsTimeTxt.text = tempString2;
				}

				if (GameHandler.instance.DoubleFabricsTimer <= 0.1f)
				{
					doubleFabricsBotsBtn.interactable = true;
					GameHandler.instance.SetDoubleFabrics(1);
					GameHandler.instance.SetDoubleFabricsTimer(0);
					doubleFabricsTimeHolder.SetActive(false);
					doubleFabricsBotsTimeTxt.text = string.Empty;
					howMuchTakenDoubleFabricsTxt.text = "0/5";
				}
			}
			#endregion

			#region cargo speed
			// Same pattern again for cargo speed.
			if (GameHandler.instance.DoubleCargoSpeed == 2)
			{
				GameHandler.instance.AddDoubleCargoTimer(-Time.deltaTime);

				if (GameUI.instance.CurrentState == GameUI.State.Boosters)
				{
					if (GameHandler.instance.DoubleCargoSpeedTimer == 0)
					{
						howMuchTakenDoubleCargoSpeedTxt.text = "0/5";
					}

					if (GameHandler.instance.DoubleCargoSpeedTimer < 14400 && GameHandler.instance.DoubleCargoSpeedTimer != 0)
					{
						howMuchTakenDoubleCargoSpeedTxt.text = "1/5";
					}

					if (GameHandler.instance.DoubleCargoSpeedTimer > 14400)
					{
						howMuchTakenDoubleCargoSpeedTxt.text = "2/5";
					}

					if (GameHandler.instance.DoubleCargoSpeedTimer > 28800)
					{
						howMuchTakenDoubleCargoSpeedTxt.text = "3/5";
					}

					if (GameHandler.instance.DoubleCargoSpeedTimer > 43200)
					{
						howMuchTakenDoubleCargoSpeedTxt.text = "4/5";
					}

					if (GameHandler.instance.DoubleCargoSpeedTimer > 57600)
					{
						howMuchTakenDoubleCargoSpeedTxt.text = "<color=#00FB41FF>5/5</color>";
						doubleCargoSpeedBtn.interactable = false;
					}

					if (GameHandler.instance.DoubleCargoSpeedTimer != 0 && !cargoSpeedTimeHolder.activeSelf)
					{
						cargoSpeedTimeHolder.SetActive(true);
					}

					var tempTime2 = System.TimeSpan.FromSeconds(GameHandler.instance.DoubleCargoSpeedTimer);

					string tempString2 = string.Format("{0:D2}:{1:D2}:{2:D2}", tempTime2.Hours, tempTime2.Minutes, tempTime2.Seconds);

					doubleCargoSpeedTimeTxt.text = tempString2;
				}

				if (GameHandler.instance.DoubleCargoSpeedTimer <= 0.1f)
				{
					doubleCargoSpeedBtn.interactable = true;
					GameHandler.instance.SetDoubleCargoSpeed(1);
					GameHandler.instance.SetDoubleCargoTimer(0);
					howMuchTakenDoubleCargoSpeedTxt.text = "0/5";
					cargoSpeedTimeHolder.SetActive(false);
					doubleCargoSpeedTimeTxt.text = string.Empty;
				}
			}
			#endregion

			
		}
	}

	/// <summary>
	/// Each key press adds a fixed amount once: M 1e50, K 10000, L 1e21.
	/// </summary>
	void Update()
    {
		if (!Debug.isDebugBuild) { return; } // money keys are for development builds only
		if (Input.GetKeyDown(KeyCode.M))
		{
			GameHandler.instance.AddToMoneyBalance(1e50);
		}
		if (Input.GetKeyDown(KeyCode.K))
		{
			GameHandler.instance.AddToMoneyBalance(10000);
		}
		if (Input.GetKeyDown(KeyCode.L))
		{
			GameHandler.instance.AddToMoneyBalance(1e21);
		}
	}

	/// <summary>
	/// Grants prestige points, clears money, lowers worth, raises the level, disables the prestige
	/// button, rebuilds the economy from BalanceReader text, then loads scene 0.
	/// </summary>
	public void GetPrestigeClick()
    {
		// Runs before AddPrestigeLevel, so it uses the old level: multiplier 2 at level 3 gives 8
		// points.
		GameHandler.instance.SetPrestigePoints((System.Math.Pow(GameHandler.instance.PrestigePointMultiplier, GameHandler.instance.PrestigeLevel)));
		GameHandler.instance.SetMoneyBalance(0);
		// Worth drops by PrestigeCost * PrestigeCostMultiplier^(level-1); cost 1000, multiplier 2,
		// level 3 gives 4000.
		GameHandler.instance.AddPlayerWorth(-(GameHandler.instance.PrestigeCost * System.Math.Pow(GameHandler.instance.PrestigeCostMultiplier, (GameHandler.instance.PrestigeLevel - 1))));
		GameHandler.instance.AddPrestigeLevel(1);
		GameUI.instance.prestigeBtn.GetComponent<Button>().interactable = false;

		// With ',' as decimal separator, a balance value written 1,5 parses as 1.5 whatever the
		// device culture.
		System.Globalization.NumberFormatInfo currentCulturesNumberInfo = new System.Globalization.NumberFormatInfo();
		currentCulturesNumberInfo.NumberDecimalSeparator = ",";

		// StringSplitOptions.None keeps empty fields, so every index stays positional within its
		// row.
		string[] businessParse = BalanceReader.balanceLines[1].Split(new string[] { ";" }, System.StringSplitOptions.None);
		string[] newBusinessParse = BalanceReader.balanceLines[3].Split(new string[] { ";" }, System.StringSplitOptions.None);

		// Exactly 25 handlers are reset, so businessHandlers needs at least 25 entries; order
		// matters because each business scales the already-reset values of the one before it.
		for (int i = 0; i < 25; i++)
		{
			if (i > 0)
			{
				GameHandler.instance.businessHandlers[i].BusinessInfo.BusinessCount = 0;
				GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced = 0;
				GameHandler.instance.businessHandlers[i].BusinessInfo.BonusGivingLevelBots = 0; 
				GameHandler.instance.businessHandlers[i].BusinessInfo.ManagerUnlocked = false;
				GameHandler.instance.businessHandlers[i].BusinessInfo.TotalBundles = 1;
				// Cost grows geometrically: business i costs the first cost times
				// newBusinessParse[0] to the power i, e.g. base 4, factor 10 gives 400 for
				// business 2; profit follows the same rule with newBusinessParse[1].
				GameHandler.instance.businessHandlers[i].BusinessInfo.BaseCost = GameHandler.instance.businessHandlers[i - 1].BusinessInfo.BaseCost * double.Parse(newBusinessParse[0], currentCulturesNumberInfo);
				GameHandler.instance.businessHandlers[i].BusinessInfo.TimerInSeconds = int.Parse(businessParse[3]);
				GameHandler.instance.businessHandlers[i].BusinessInfo.BaseProfit = GameHandler.instance.businessHandlers[i - 1].BusinessInfo.BaseProfit * double.Parse(newBusinessParse[1], currentCulturesNumberInfo);
			}
			else
			{
				GameHandler.instance.businessHandlers[i].BusinessInfo.BusinessCount = 0;
				GameHandler.instance.businessHandlers[i].BusinessInfo.BotsProduced = 0;
				GameHandler.instance.businessHandlers[i].BusinessInfo.BonusGivingLevelBots = 0;
				GameHandler.instance.businessHandlers[i].BusinessInfo.ManagerUnlocked = false;
				GameHandler.instance.businessHandlers[i].BusinessInfo.TotalBundles = 1;
				GameHandler.instance.businessHandlers[i].BusinessInfo.BaseCost = double.Parse(businessParse[1], currentCulturesNumberInfo);
				GameHandler.instance.businessHandlers[i].BusinessInfo.TimerInSeconds = int.Parse(businessParse[3]);
				GameHandler.instance.businessHandlers[i].BusinessInfo.BaseProfit = double.Parse(businessParse[5], currentCulturesNumberInfo);
			}
		}

		// The cargo row is read at fields 0, 2, 4, 6 and 8.
		string[] cargoParse = BalanceReader.balanceLines[6].Split(new string[] { ";" }, System.StringSplitOptions.None);
		GameHandler.instance.CargoManagerChange(false);
		GameHandler.instance.SetCargoInitialPrice(double.Parse(cargoParse[0], currentCulturesNumberInfo));
		GameHandler.instance.SetMaxCargoTransfer(double.Parse(cargoParse[2]));
		GameHandler.instance.SetCargoSpeed(float.Parse(cargoParse[4], currentCulturesNumberInfo));
		GameHandler.instance.SetCargoLoadSpeed(float.Parse(cargoParse[6], currentCulturesNumberInfo));
		GameHandler.instance.SetCargoManagerPrice(double.Parse(cargoParse[8], currentCulturesNumberInfo));


		GameHandler.instance.SetCargoLevel(1);
		GameHandler.instance.SetCargoBonusGivingLevelIndex(0);

		string[] planetParse = BalanceReader.balanceLines[12].Split(new string[] { ";" }, System.StringSplitOptions.None);
		GameHandler.instance.SetPlanetLevel(double.Parse(planetParse[0], currentCulturesNumberInfo));
		// PlanetMineralsMax is read after SetPlanetLevel has run.
		GameHandler.instance.SetCurrentPlanetMinerals(GameHandler.instance.PlanetMineralsMax);
		GameHandler.instance.SetPlanetNr(1);
		GameHandler.instance.SetBotsInPlanets(1);
		GameHandler.instance.SetActiveBots(1);

		string[] botsParse = BalanceReader.balanceLines[9].Split(new string[] { ";" }, System.StringSplitOptions.None);
		GameHandler.instance.SetBotsInitialPrice(double.Parse(botsParse[0], currentCulturesNumberInfo));
		GameHandler.instance.SetBotsDiggingSpeed(float.Parse(botsParse[2], currentCulturesNumberInfo));
		// A BotMiningTime of 3.7 gives animation speed 7.4 / 3.7 = 2.
		GameHandler.instance.SetBotsAnimationSpeedMultiplier(7.4f / GameHandler.instance.BotMiningTime);
		GameHandler.instance.SetBotsLoadCap(1);
		GameHandler.instance.SetBotsMoveSpeed(2);
		GameHandler.instance.PlanetManagerChange(false);
		GameHandler.instance.SetBotsLevel(1);
		// Loads build-index scene 0 only after every value above has been set.
		SceneManager.LoadScene(0);
	}
}
