/*
 * Kinds of bonus an item can grant; Worker compounds a factor per kind.
 */
using UnityEngine;

[System.Serializable]
public enum ItemBonus{
	Reputation,
	Time,
	Waste,
	Money,
	Knowledge,
	
}
