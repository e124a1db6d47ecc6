using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Leads a new player: collect minerals, send the cargo ship, then the free x2 chip (shop, buy, inventory, use).
// On the object tagged "tutorial"; Planets.CollectMinerals sets clicked, Cargo.CargoCollectBots sets cargoClicked.
public class Tutorial : MonoBehaviour
{
    public bool clicked;
    public bool cargoClicked;
    public GameObject cargoHand; // the hand on the cargo ship

    void Awake()
    {
        cargoHand.SetActive(false);
    }

    void Start()
    {
        if (GameHandler.instance.TutorialWatched)
        {
            HideHands();
        }
        else
        {
            StartCoroutine(LeadThePlayer());
        }
    }

    private IEnumerator LeadThePlayer()
    {
        GameObject[] hands = GameUI.instance.tutorialHand;

        // 1. collect minerals (Planets only counts the tap of a player with under 20 money)
        hands[0].SetActive(true);
        while (!clicked && GameHandler.instance.CurrentMoneyBalance < 20)
        {
            yield return null;
        }
        hands[0].SetActive(false);

        // 2. send the cargo ship (it takes a click once a factory has produced bots)
        cargoHand.SetActive(true);
        while (!cargoClicked)
        {
            yield return null;
        }
        cargoHand.SetActive(false);

        // 3. the shop button: GameUI.ShopButtonClick("Chips") hides it and makes the x2 chip free
        hands[7].SetActive(true);
        while (hands[7].activeSelf)
        {
            yield return null;
        }

        // 4. the x2 chip: GameUI.BuyChips2x gives it and shows the inventory hand (6) and the use hand (9)
        hands[8].SetActive(true);
        while (hands[8].activeSelf)
        {
            yield return null;
        }

        // 5. GameUI.InventoryButtonClick hides 6, UseTheChip hides 9
        while (hands[9].activeSelf)
        {
            yield return null;
        }

        HideHands();
        GameHandler.instance.SetTutorialWatched(true);
    }

    private void HideHands()
    {
        GameObject[] hands = GameUI.instance.tutorialHand;

        hands[0].SetActive(false);
        hands[6].SetActive(false);
        hands[7].SetActive(false);
        hands[8].SetActive(false);
        hands[9].SetActive(false);
        cargoHand.SetActive(false);
    }
}
