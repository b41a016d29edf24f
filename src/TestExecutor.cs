/*
 * Draws two immediate-mode buttons and logs game events. Each button calls its handler on the
 * frame it is clicked, and the public handlers write their arguments to the log.
 */
using UnityEngine;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;

public class TestExecutor : MonoBehaviour
{

	private string username1 = "tester_one";
	private string username2 = "tester_two";
	private string password = "PASSWORD_PLACEHOLDER";

	


	void OnGUI ()
	{
		
		// GUI.Button both draws the button and returns true on the click, so it must be called on
		// every OnGUI pass.
		if (GUI.Button(new Rect(100,100,100,100), "Initialize"))
		{
			Init();
		}
		
		
		if (GUI.Button(new Rect(100,200,100,100), "Connect"))
		{
			Connect();
		}
		

		
	}
	
	private void Init()
	{
		Debug.LogError("Change Game to pool");
	}
	
	private void Connect()
	{
	}

	public void OnGameJoined()
	{
		Debug.Log("GameJoined ");
	}

	public void OnTurnReceived(int playerId, bool foul)
	{
		Debug.Log("turn received " + playerId + " " +  foul);
	}

	public void HandleGameOver(string disconnectedPlayerName, int localPlayerScore, int gameWinnerId)
	{
		Debug.Log("game over "+ disconnectedPlayerName + " " + localPlayerScore + " " + gameWinnerId);
	}
}
