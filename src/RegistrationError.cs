/*
 * Reasons registration can fail: timeout, taken username, version mismatch, other.
 */
using UnityEngine;

public enum RegistrationError{
	Timeout,
	UsernameTaken,
	WrongVersion,
	Other,
	
}
