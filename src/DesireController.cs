/*
 * Shows and hides a pop-up box whose text comes from Story.GetDesire; PopUpDesire fills the text
 * before activating the box, and the box starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DesireController : MonoBehaviour {
    public GameObject desireBox;
    public Text desireText;

    // Use this for initialization
    void Start () {
        Debug.Log("START DESIRE CONTROLLER");
        desireBox.SetActive(false);
        Debug.Log("END DESIRE CONTROLLER");
    }

    public void PopUpDesire(int id)
    {
        desireText.text = Story.GetDesire(id);
        desireBox.SetActive(true);
    }

    public void PopOutDesire()
    {
        desireBox.SetActive(false);
    }

}
