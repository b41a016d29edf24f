/*
 * Closes the help panel through UIManager's help toggle, which flips its active state.
 */
using UnityEngine;

public class UIHelpPanel : MonoBehaviour 
{
	public void OnCloseClicked()
	{
		UIManager.Instance.OnHelpButtonClicked ();
	}
}
