/*
 * Reasons a login can fail: a version mismatch or any other cause.
 */
using UnityEngine;

public enum AuthenticationError{
	WrongVersion,
	Other
}
