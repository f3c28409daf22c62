/*
 * Plays the shared button sound effect when a UI button calls ButtonSE.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeSet : MonoBehaviour
{

	public void ButtonSE()
	{
		SoundManager.Instance.PlaySE(SOUNDNUMBER.BUTTON);
	}
}
