/*
 * Kinds of question: standard, compatibility or random event.
 */
using UnityEngine;

[System.Serializable]
public enum QuestionType{
	Standard,
	Compatibility,
	RandomEvent,
}
