/*
 * Sets the attached Text to the localized string for STRING on every enable, logging any exception
 * instead of throwing.
 */
using UnityEngine;
using UnityEngine.UI;

public class tx_LOC : MonoBehaviour
{
    public string STRING;

    void OnEnable()
    {
        try
        {
            this.GetComponent<Text>().text = TextManager.GetText(this.STRING);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
}
