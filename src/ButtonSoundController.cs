/*
 * Plays a hover sound when the pointer enters the attached UI element and keeps a flag telling
 * whether the pointer is still over it, which GuiInputController reads through getMouseOver.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSoundController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public AudioSource buttonSound;
    private bool mouseOver = false;
    // Use this for initialization
    void Start()
    {
        buttonSound.Pause();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        buttonSound.Play();
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
    }

    public bool getMouseOver()
    {
        return mouseOver;
    }
}
