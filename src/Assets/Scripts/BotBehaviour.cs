/*
 * Swaps a bot's Image between sprites held by Planets and, when a dig ends, raises a static event
 * for subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotBehaviour : MonoBehaviour
{
    public delegate void BotsDig();
    public static event BotsDig OnBotsDig;

    public Sprite botWithRes;
    public Sprite defaultSprite;
    private Image botResImg;

    private void OnEnable()
    {
        botResImg = GetComponent<Image>();
    }

    public void DigAnimation()
    {
        // Throws NullReferenceException if nothing has subscribed to OnBotsDig.
        OnBotsDig();
        SwitchToDefaultPicture();
    }

    public void SwitchToDigPicture()
    {
        botResImg.sprite = Planets.instance.current_Scv;
    }

    public void SwitchToDefaultPicture()
    {
        botResImg.sprite = Planets.instance.defaultScv;
    }

}
