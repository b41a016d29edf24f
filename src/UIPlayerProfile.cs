/*
 * Fills the player profile card from a list of per-department records: each record sets its
 * department's reputation and correct/answered count, and all records add to the total shown at
 * the top. A null list shows zeros everywhere.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerProfile : MonoBehaviour {

	public Text PlayerName;
    public Text Reputation;
    public Text TireReputation;
	public Text TireQuestions;
    public Text ChangeOilReputation;
    public Text ChangeOilQuestions;
    public Text CarwashReputation;
	public Text CarwashQuestions;
    public Text PaintReputation;
    public Text PaintQuestions;
    public Text BatteryReputation;
    public Text BatteryQuestions;
    public Text CoolingFluidReputation;
    public Text CoolingFluidQuestions;
    public Text BrakeFluidReputation;
    public Text BrakeFluidQuestions;

    /// <summary>
    /// UIManager calls this while the leaderboard is visible and then activates the card.
    /// </summary>
    internal void DisplayInfo(string playerName, List<ReputationForDepartment> list)
    {
	    PlayerName.text = playerName;
		// Null means no records, so every row and the total are reset to zero instead.
		if (list == null) 
		{
			Reputation.text = "0";
			TireReputation.text = "0"; TireQuestions.text = "0 / 0";
			ChangeOilReputation.text = "0"; ChangeOilQuestions.text = "0 / 0";
			CarwashReputation.text = "0"; CarwashQuestions.text = "0 / 0";
			PaintReputation.text = "0"; PaintQuestions.text = "0 / 0";
			BatteryReputation.text = "0"; BatteryQuestions.text = "0 / 0";
			CoolingFluidReputation.text = "0"; CoolingFluidQuestions.text = "0 / 0";
			BrakeFluidReputation.text = "0"; BrakeFluidQuestions.text = "0 / 0";
			return;
		}

        // Summed over every record, including any whose type has no row below.
        var totalReputation = 0;

		// Rows are not cleared first: a department missing from the list keeps whatever text it
		// showed before, and a repeated department shows its last record while both add to the
		// total.
		foreach (ReputationForDepartment item in list)
        {
	        totalReputation += item.Reputation;
            switch (item.Type)
            {
                case CarMaintenance.Tire: 
                    TireReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture); 
                    // Shown as correct over answered, e.g. 3 correct of 5 gives "3 / 5".
                    TireQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                     break;
                case CarMaintenance.Oil: 
                    ChangeOilReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture);
                    ChangeOilQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                     break;
                case CarMaintenance.CarWash: 
                    CarwashReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture);
                    CarwashQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                     break;
                case CarMaintenance.Paint: 
                    PaintReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture);
                    PaintQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                     break;
                case CarMaintenance.Battery: 
                    BatteryReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture);
                    BatteryQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                     break;
                case CarMaintenance.CoolingFluid: 
                    CoolingFluidReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture);
                    CoolingFluidQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                    break;
                case CarMaintenance.BrakeFluid: 
                    BrakeFluidReputation.text = item.Reputation.ToString(CultureInfo.InvariantCulture);
                    BrakeFluidQuestions.text = item.QuestionsAnsweredCorrectly + " / " +  item.QuestionsAnswered;
                     break;
            }
        }
        // Example: Tire 10 and Oil 20 give a total of 30, written with the invariant culture like
        // the rows.
        Reputation.text = totalReputation.ToString(CultureInfo.InvariantCulture);
    }

    public void OnCloseButtonClicked()
    {
        // Closing only deactivates the card; the next DisplayInfo call fills it again.
        gameObject.SetActive(false);
    }
}
