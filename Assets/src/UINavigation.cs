/*
 * Moves keyboard focus through a screen's controls: Tab follows each Selectable's downward
 * navigation from firstSelectable, activating InputFields and selecting Buttons, and Enter clicks
 * EnterSelectable. activeSelectable holds the focused control, with null meaning focus was
 * cleared. NewSelectables swaps firstSelectable and EnterSelectable for a named screen and focuses
 * that screen's first control.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UINavigation : MonoBehaviour
{
	public Selectable firstSelectable, activeSelectable, EnterSelectable;

	public GameObject Login;
	public Selectable LoginFirst, LoginEnter;
	public Selectable CreateFirst, CreateEnter;
	public Selectable MenuFirst;
	public Selectable BuilderFirst, BuilderEnter;

	void Start()
	{
		// firstSelectable must carry an InputField here, since its component is used without a
		// check.
		if (activeSelectable == null)
		{
			activeSelectable = firstSelectable;
			activeSelectable.GetComponent<InputField>().ActivateInputField();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			if (activeSelectable != null)
			{
				Selectable nextNav = activeSelectable.FindSelectableOnDown();

				if (nextNav != null)
				{
					InputField inputfield = nextNav.GetComponent<InputField>();
					if (inputfield != null)
					{
						activeSelectable = nextNav;
						inputfield.ActivateInputField();
					}
					else {
						// A next control without an InputField must carry a Button.
						activeSelectable = nextNav;
						activeSelectable.GetComponent<Button>().Select();
					}
				}
				else {
					// Past the last control Tab clears the focus; the next Tab restarts at
					// firstSelectable.
					if (activeSelectable.GetComponent<InputField>())
						activeSelectable.GetComponent<InputField>().DeactivateInputField();
					activeSelectable = null;
				}
			}
			else {
				activeSelectable = firstSelectable;
				if (activeSelectable.GetComponent<InputField>())
					activeSelectable.GetComponent<InputField>().ActivateInputField();
				else
					activeSelectable.GetComponent<Button>().Select();
			}
		}
		else if ((Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) && EnterSelectable != null)
		{
			// Focus returns to the first field before the click runs, so firstSelectable must
			// carry an InputField whenever Enter is pressed.
			activeSelectable = firstSelectable;
			activeSelectable.GetComponent<InputField>().ActivateInputField();
			EnterSelectable.GetComponent<Button>().Select();
			EnterSelectable.GetComponent<Button>().onClick.Invoke();
		}
	}

	public void NewSelectables(string location)
	{
		switch (location)
		{
			case "menu":
				// While Login is active, "menu" keeps the previous first and enter controls, yet
				// focus still resets to firstSelectable below.
				if (!Login.activeSelf)
				{
					firstSelectable = MenuFirst;
					EnterSelectable = null;
				}
				break;
			case "login":
				firstSelectable = LoginFirst;
				EnterSelectable = LoginEnter;
				break;
			case "builder":
				firstSelectable = BuilderFirst;
				EnterSelectable = BuilderEnter;
				break;
			case "create":
				firstSelectable = CreateFirst;
				EnterSelectable = CreateEnter;
				break;
			default:
				// Unknown names change only EnterSelectable and keep the current firstSelectable.
				EnterSelectable = BuilderEnter;
				break;
		}

		activeSelectable = firstSelectable;
		if (activeSelectable.GetComponent<InputField>())
			activeSelectable.GetComponent<InputField>().ActivateInputField();
		else
			activeSelectable.GetComponent<Button>().Select();
	} ///End NewSelectables
}
