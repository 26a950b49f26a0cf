/*
 * Shows the menu object when Cancel is pressed while it is hidden, and hides it when it is shown.
 */
using UnityEngine;



public class OpenMenu : MonoBehaviour {

    public GameObject menu;

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
                if (menu.activeInHierarchy)
                {
                    menu.SetActive(false);
                }
                else
                {
                    menu.SetActive(true);
                }
        }
    }

}
