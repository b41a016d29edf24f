/*
 * Supported languages, from English through to Greek, as enum members.
 */
using UnityEngine;

public enum Language{
	English,
	Italiano,
	Spanish,
	Dutch,
	Hungarian,
	Bulgarian,
	Greek
}
