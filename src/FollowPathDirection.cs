/*
 * Which way something moves along a path: forward or backwards.
 */
using UnityEngine;

public enum FollowPathDirection{
	Forward,
	Backwards
}
