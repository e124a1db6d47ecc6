using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Adds the boost sound to this object's Button on top of any listeners it already has.
/// </summary>
public class AddFunctionToButton : MonoBehaviour
{
    static UnityAction ev;   
    // Start is called before the first frame update
    void Start()
    {

        gameObject.GetComponent<Button>().onClick.AddListener(delegate { AudioHandler.instance.PlayUseBoostSfx(); });
    }

    
}
