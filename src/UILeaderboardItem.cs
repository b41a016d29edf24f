/*
 * One leaderboard row that copies a LeaderboardSpec into its texts and, when clicked, passes its
 * username Text to the owning UILeaderboard. LeaderboardSpec is a plain value with rank held as an
 * int and reputation already as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardItem : MonoBehaviour
{
    public Text Username;
    public Text Rank;
    public Text Reputation;

    private UILeaderboard _controller;

    internal void SetInfo(LeaderboardSpec leaderboardSpec, UILeaderboard controller)
    {
        _controller = controller;
        Username.text = leaderboardSpec.Username;
        Rank.text = leaderboardSpec.Rank.ToString();
        Reputation.text = leaderboardSpec.Reputation;
    }

    public void OnClicked()
    {
        _controller.OnItemClicked(Username);
    }
}

public struct LeaderboardSpec
{
    public string Username;
    public int Rank;
    public string Reputation;

    public LeaderboardSpec(string username, int rank, string reputation)
    {
        Username = username;
        Rank = rank;
        Reputation = reputation;
    }
}
