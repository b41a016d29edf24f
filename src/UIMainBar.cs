/*
 * Writes wealth, total reputation and staff to the main bar; wealth either jumps to the new value
 * or counts from the shown number to it over time, with a tick sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class UIMainBar : MonoBehaviour 
{
	public UIStaffPanel StaffPanel;
	public Text WealthText;
	public Text ReputationText;
    public AudioSource SoundSource;
    public AudioClip WealthIncreasing;

	internal void SetUiInfo(CarwashPlayerInfoSpec playerInfo, bool setInfoWithTween)
	{
		if (setInfoWithTween) 
		{
            // Stopping the running count first keeps two coroutines from writing WealthText at
            // once.
            StopCoroutine("SetWealth");
            StartCoroutine("SetWealth", playerInfo.Wealth);
		} 
		else 
		{
            StopCoroutine("SetWealth");
            WealthText.text = playerInfo.Wealth.ToString(CultureInfo.InvariantCulture);
		}
		ReputationText.text = GameManager.Instance.GetTotalReputation().ToString(CultureInfo.InvariantCulture);
		StaffPanel.SetInfo (playerInfo.Workers);
	}

	internal void UpdateUiInfo(CarwashPlayerInfoSpec playerInfo)
	{
        StopCoroutine("SetWealth");
        StartCoroutine("SetWealth", playerInfo.Wealth);

        ReputationText.text = GameManager.Instance.GetTotalReputation().ToString(CultureInfo.InvariantCulture);
		StaffPanel.UpdateInfo(playerInfo.Workers);
	}

	IEnumerator SetWealth(int wealth)
	{
		// The start value is read back from the label, so WealthText must hold a plain integer or
		// int.Parse throws.
		int startingWealth = int.Parse (WealthText.text);
        int wealthDifference = wealth - startingWealth;

        float lastSoundTimestamp = 0;
		float timePassed = 0;
        // The count takes 0.03 s per unit of change, capped at 3 s: a change of 50 takes 1.5 s,
        // while 200 is cut from 6 s to 3.
        float timeToUpdateWealthValue = 0.03f * Mathf.Abs(wealthDifference);
        if (timeToUpdateWealthValue > 3)
        {
            timeToUpdateWealthValue = 3;
        }

        if (wealthDifference > 0)
        {
            SoundSource.volume = 0.6f;
            SoundSource.pitch = 0.7f;
        }
        else
        {
            SoundSource.volume = 0.07f;
            SoundSource.pitch = 0.3f;
        }
        SoundSource.PlayOneShot(WealthIncreasing);
        lastSoundTimestamp = timePassed;

        // With no change the duration is 0 and the loop is skipped; the label is still set and one
        // sound has already played.
        while (timePassed < timeToUpdateWealthValue) 
		{            
            float ratio = timePassed / timeToUpdateWealthValue;
            WealthText.text = ((int)(startingWealth + (wealthDifference * ratio))).ToString(CultureInfo.InvariantCulture);
            if (lastSoundTimestamp + 0.1 < timePassed)
            {
                SoundSource.PlayOneShot(WealthIncreasing);
                lastSoundTimestamp = timePassed;
            }

            yield return 0;
			timePassed+=Time.deltaTime;
		}
		// The ratio never reaches 1 inside the loop, so the exact target is written at the end.
		WealthText.text = wealth.ToString(CultureInfo.InvariantCulture);
	}
}
