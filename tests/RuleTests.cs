// The rules and error paths JOBS.md names, each from the start state it needs (a save the game wrote,
// edited as a player's saved state would come back).
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Questions;

public class StartRules
{
    [Theory]
    [InlineData("", "UsernameMissingMessage")]
    [InlineData("Al-ice", "UsernameIllegalCharacters")]
    [InlineData("Ali", "UsernameIsShortMessage")]
    [InlineData("Alice_567890x", "UsernameIsTooLongMessage")]
    [InlineData("Taken_1", "UsernameTaken")]
    public void Registration_RefusesBadOrTakenNames(string name, string message)
    {
        using Device d = new Device();
        // The server file is written before the game starts so that the name Taken_1 already
        // belongs to a player on another device ("other") when registration is tried.
        File.WriteAllText(d.Server, "{\"players\":[{\"id\":\"p1\",\"deviceId\":\"other\",\"displayName\":\"Taken_1\",\"score\":null,\"questionsInfo\":null}]}");
        using Game g = d.Start();
        // The form is awaited first so the typed name goes into a ready field; fifteen seconds
        // covers the game's start-up before the register button becomes usable.
        g.WaitFor(x => x.Usable("RegisterButton"), 15, "register form");
        g.Type("UsernameField", name).Click("RegisterButton");
        // After one second the refusal message must be on screen, the form must still be usable
        // and Play must stay locked. No save file may exist for the refused name.
        Screen s = g.Wait(1).Show();
        Assert.True(s.Has(T(message)), s.Raw);
        Assert.True(s.Usable("RegisterButton"));
        Assert.False(s.Usable("PlayButton"));
        Assert.False(File.Exists(d.SavePath(name)));
    }

    [Fact]
    public void FirstStart_ServerUnreachable_UnableToConnectAfterAbout10s()
    {
        using Device d = new Device();
        // The variable has to be set before Start, since the environment is handed over when the
        // game launches.
        d.Env["GAMESPARKS_OFFLINE"] = "1";
        using Game g = d.Start();
        // The message may not appear within nine seconds but must appear within three more, which
        // pins the timeout to roughly ten seconds.
        Assert.False(g.Wait(9).Show().Has(T("UnableToConnectToServer")));
        Screen s = g.WaitFor(x => x.Has(T("UnableToConnectToServer")), 3, "UnableToConnectToServer");
        Assert.False(s.Usable("RegisterButton"));
    }

    [Fact]
    public void ReturningPlayer_ServerUnreachable_LoadsSaveAfterAbout5s()
    {
        using Device d = new Device().Register("Alice");
        d.Env["GAMESPARKS_OFFLINE"] = "1";
        using Game g = d.Start();
        // At four seconds the game is still loading with Play locked. Within another 2.5 seconds
        // Play opens and the saved name is shown, so the fallback to the local save comes at about
        // five seconds.
        Screen s = g.Wait(4).Show();
        Assert.True(s.Has(T("Loading")) && !s.Usable("PlayButton"), s.Raw);
        s = g.WaitFor(x => x.Usable("PlayButton"), 2.5, "Play");
        Assert.True(s.Has("Alice"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ServerDemandsNewerVersion_WrongGameVersion(bool registered)
    {
        using Device d = new Device();
        if (registered) d.Register("Alice");
        d.Env["GAMESPARKS_MIN_VERSION"] = "2.0";
        using Game g = d.Start();
        Screen s = g.WaitFor(x => x.Has(T("WrongGameVersion")), 15, "WrongGameVersion");
        Assert.False(s.Usable("PlayButton") || s.Usable("RegisterButton"), s.Raw);
    }
}

public class WorkRules
{
    [Fact]
    public void NoFreeWorker_ShowsMessageAndKeepsAction()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(Save.GasPump, Save.Tire));
        using Game g = d.Start();
        g.Play();
        // Whichever bay offers an action first is served, and the other bay of the two unlocked
        // ones is chosen as the second target. The second click then finds the only worker busy,
        // so the dialog must appear while that action stays usable.
        string first = g.WaitFor(x => x.Usable("ActionUI"), 20, "an action").Find("ActionUI").Over;
        string other = first == "Tire" ? "GasPump" : "Tire";
        g.Click("ActionUI", first);
        g.WaitFor(x => x.Usable("ActionUI", other), 30, "action over " + other);
        g.Click("ActionUI", other);
        Screen s = g.Show();
        Assert.True(s.Has(T("NoFreeWorkerTitle")) && s.Has(T("NoFreeWorkerMessage")), s.Raw);
        Assert.True(s.Usable("ActionUI", other));
    }

    [Fact]
    public void WorkerSentOnWhileWalkingBack_ArrivesOnce()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(Save.GasPump, Save.Tire));
        using Game g = d.Start();
        g.Play();
        g.WaitFor(x => x.Usable("ActionUI", "GasPump") && x.Usable("ActionUI", "Tire"), 30, "cars at the gas pump and the tire bay");
        g.Click("ActionUI", "GasPump");
        // The first click sends the worker to the gas pump. After the cooldown the worker is sent
        // there again and at once redirected to the tire bay. Exactly one "[log] Arrived" line may
        // come in the following eight seconds, and the worker must end at Tire.
        g.WaitFor(x => x.Usable("ActionUI", "GasPump"), 20, "gas pump action after the cooldown");
        g.Click("ActionUI", "GasPump").Click("ActionUI", "Tire");
        Assert.Single(g.Send("wait 8"), l => l == "[log] Arrived");
        Assert.Contains("Jack at Tire", g.Show().Workers);
    }

    [Fact]
    public void WorkerAtZeroHealth_CantBePicked()
    {
        using Device d = new Device().Register("Alice");
        // With health at 0 the worker is still listed by name but has no staff button. Trying to
        // serve a car then reports no free worker, and the worker stays at IdleSpot1.
        d.EditSave("Alice", s => s.Worker("Jack")["Health"] = 0);
        using Game g = d.Start();
        Screen s = g.Play();
        Assert.True(s.Has("Jack"));
        Assert.Null(s.Find("StaffButton", label: "Jack"));
        g.WaitFor(x => x.Usable("ActionUI", "GasPump"), 20, "gas pump action");
        g.Click("ActionUI", "GasPump");
        s = g.Show();
        Assert.True(s.Has(T("NoFreeWorkerMessage")), s.Raw);
        Assert.Contains("Jack at IdleSpot1", s.Workers);
    }

    /// <summary>
    /// Worked through the rows: 180 plus 20 reaches the 200 cap, so 20 is shown, while 175 plus 25
    /// lands on it exactly. With no expertise the wealth is 500 x 0.5 x 1 = 250. One right answer
    /// in two adds 2 expertise, and none adds nothing.
    /// </summary>
    [Theory]
    [InlineData(new[] { true, false }, 180, 100, "375", "20", "(maxed)", 200, 102)] // 0.5 > 40%: 500 x 0.5 x (1 + 100/200); capped at 200
    [InlineData(new[] { true, false }, 175, 0, "250", "25", "(maxed)", 200, 2)]     // hits the cap exactly
    [InlineData(new[] { true, false }, 200, 0, "250", "0", "", 200, 2)]             // already at the cap: not maxed again
    [InlineData(new[] { false, false }, 30, 0, "-100", "-30", "", 0, 0)]            // 0 <= 40%: -100 wealth, -50 reputation floored at 0
    public void TaskResult_FortyPercentRule(bool[] answers, int reputation, int expertise,
        string wealthShown, string reputationShown, string maxed, int reputationAfter, int expertiseAfter)
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s =>
        {
            s["UnlockedDepartments"] = Save.Ints(Save.Tire);
            s.Rep(Save.Tire)["Reputation"] = reputation;
            s.Worker("Jack")["Expertise"] = expertise;
        });
        using Game g = d.Start();
        g.Play();
        Screen s = g.ServeTask("Tire", answers);
        Assert.Equal(wealthShown, s.AfterLast(T("WealthLabel")));
        Assert.Equal(reputationShown, s.AfterLast(T("ReputationLabel")));
        Assert.Equal(maxed, s.Has("(maxed)") ? "(maxed)" : "");
        JsonObject save = d.Save("Alice");
        // The save's wealth has to equal the starting 1000 plus the shown change, so screen and
        // save must agree.
        Assert.Equal(1000 + int.Parse(wealthShown), (int)save["Wealth"]);
        Assert.Equal(reputationAfter, (int)save.Rep(Save.Tire)["Reputation"]);
        Assert.Equal(expertiseAfter, (int)save.Worker("Jack")["Expertise"]);
    }

    [Fact]
    public void BonusItems_MoneyAndReputationStopTheLosses()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s =>
        {
            s["UnlockedDepartments"] = Save.Ints(Save.Tire);
            s["Items"] = Save.Items((3, 1), (4, 1));
            s.Rep(Save.Tire)["Reputation"] = 30;
        });
        using Game g = d.Start();
        g.Play();
        Screen s = g.NextQuestion("Tire");
        // Every bonus item on the question screen is clicked before either of the two wrong
        // answers is given. Without the items, the two wrong answers would cost 100 wealth and up
        // to 50 reputation.
        foreach (Control c in s.All("BonusItem")) g.Do("click " + c.N);
        g.Answer(false);
        g.NextQuestion("DisposeAreaALL");
        g.Answer(false);
        s = g.WaitFor(x => x.Usable("TaskOkButton"), 10, "task panel");
        // Both shown changes are "0", the save keeps 1000 wealth and 30 reputation, and the used
        // items are removed from the save.
        Assert.Equal(("0", "0"), (s.AfterLast(T("WealthLabel")), s.AfterLast(T("ReputationLabel"))));
        JsonObject save = d.Save("Alice");
        Assert.Equal((1000, 30), ((int)save["Wealth"], (int)save.Rep(Save.Tire)["Reputation"]));
        Assert.Empty(save["Items"].AsArray());
    }

    [Theory]
    [InlineData(Save.Tire, 5, 0)]     // -10, not below 0
    [InlineData(Save.GasPump, 50, 50)] // a gas pump car costs nothing
    public void UnservedCar_ReputationRules(int section, int tireReputation, int tireReputationAfter)
    {
        string bay = section == Save.Tire ? "Tire" : "GasPump";
        using Device d = new Device().Register("Alice");
        // Only the section under test is unlocked, while the tire reputation is set in both rows
        // so the gas pump row can show it is left alone.
        d.EditSave("Alice", s => { s["UnlockedDepartments"] = Save.Ints(section); s.Rep(Save.Tire)["Reputation"] = tireReputation; });
        using Game g = d.Start();
        g.Play();
        // The car first seen in the bay is left unserved until it drives off. One more second
        // passes before the save is read, and wealth must not change in either case.
        string car = g.WaitFor(x => x.CarIn(bay) != null, 20, "car in the bay").CarIn(bay);
        g.WaitFor(x => !x.InBay(car), 60, "the car leaving", 2);
        g.Wait(1);
        JsonObject save = d.Save("Alice");
        Assert.Equal(tireReputationAfter, (int)save.Rep(Save.Tire)["Reputation"]);
        Assert.Equal(1000, (int)save["Wealth"]);
    }
}

public class EconomyRules
{
    [Fact]
    public void Unlock_No_ChangesNothing()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(Save.GasPump, Save.Tire));
        using Game g = d.Start();
        g.Play();
        g.Click("UnlockUI", "Oil");
        Assert.True(g.Show().Has(T("UnlockQuestion") + 1000), g.Last.Raw); // 500 x 2 unlocked
        g.Click("CancelButton", label: T("No"));
        Screen s = g.Wait(1).Show();
        Assert.Contains("OilRoof", s.Roofs);
        Assert.True(s.Usable("UnlockUI", "Oil"));
        Assert.Equal("1000", s.After(T("WealthLabel")));
        Assert.Equal(2, d.Save("Alice")["UnlockedDepartments"].AsArray().Count);
    }

    [Fact]
    public void Unlock_TooPoor_ShowsCost()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["Wealth"] = 499);
        using Game g = d.Start();
        g.Play();
        g.Click("UnlockUI", "Oil");
        Screen s = g.Show();
        Assert.True(s.Has(T("UnlockDepartmentTitle")) && s.Has(T("UnlockFailed") + 500), s.Raw);
        Assert.False(s.Usable("AcceptButton"));
        Assert.True(s.Usable("UnlockUI", "Oil"));
        Assert.Contains("OilRoof", s.Roofs);
        Assert.Equal(499, (int)d.Save("Alice")["Wealth"]);
    }

    /// <summary>
    /// Worked for the first row: five materials at 5 reputation each take 25 from 50, and the
    /// worker loses 10 of 100 health. The bar empties only in that row.
    /// </summary>
    [Theory]
    [InlineData(1000, "CancelButton", 1000, 25, 90, 0.0)] // throw in the sea: health -10, reputation -5 per material
    [InlineData(1000, "CloseButton", 1000, 50, 100, 0.5)] // close: nothing
    [InlineData(40, "AcceptButton", 40, 50, 100, 0.5)]    // too poor to dispose properly: a warning, the message stays
    public void EmptyDisposeArea_OtherChoices(int wealth, string button, int wealthAfter, int reputationAfter, int healthAfter, double fillAfter)
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s =>
        {
            s["Wealth"] = wealth;
            s["DisposedMaterials"] = Save.Waste(Save.Tire, 5);
            s.Rep(Save.Tire)["Reputation"] = 50;
        });
        using Game g = d.Start();
        g.Play();
        g.Click("CollectButton").Click(button);
        Screen s = g.Show();
        Assert.Equal(fillAfter, s.Bar("CapacityFill"));
        // Fifty coins is the disposal cost the warning names. Below it the warning appears and the
        // dialog stays open with Accept usable, and above it neither does.
        bool tooPoor = wealth < 50;
        Assert.Equal(tooPoor, s.Has(T("Warning")) && s.Has(T("NotEnoughCoinsToDisposeProperly1") + " 50 " + T("NotEnoughCoinsToDisposeProperly2")));
        Assert.Equal(tooPoor, s.Has(T("EmptyMaterialsTitle")) && s.Usable("AcceptButton"));
        JsonObject save = d.Save("Alice");
        Assert.Equal((wealthAfter, reputationAfter, healthAfter), ((int)save["Wealth"], (int)save.Rep(Save.Tire)["Reputation"], (int)save.Worker("Jack")["Health"]));
    }

    [Fact]
    public void Shop_CountsStopAtZeroAndBuyNeedsWealth()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["Wealth"] = 300);
        using Game g = d.Start();
        g.Play();
        // One minus click on the first item starts from a zero count, so its count, the fifth text
        // after its label, and the total must both still read 0.
        g.Click("ShopButton").ClickNth("MinusButton", 0);
        Screen s = g.Show();
        Assert.Equal("0", s.Texts[s.Texts.IndexOf(T("ItemQuickTools")) + 5]);
        Assert.Equal("0", s.After(T("TotalLabel")));
        g.ClickNth("PlusButton", 2); // eco certificate, 250
        Assert.True(g.Show().Usable("BuyButton"));
        // A second certificate makes the total 500, above the 300 owned, which locks Buy. Removing
        // one brings the total back to 250 and unlocks it.
        g.ClickNth("PlusButton", 2);
        s = g.Show();
        Assert.Equal("500", s.After(T("TotalLabel")));
        Assert.False(s.Usable("BuyButton"));
        g.ClickNth("MinusButton", 2);
        Assert.True(g.Show().Usable("BuyButton"));
    }

    [Fact]
    public void Hire_TooPoor_ShowsCost()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["Wealth"] = 99);
        using Game g = d.Start();
        g.Play();
        // With 99 coins against a cost of 100 the hire dialog shows the cost with Accept locked,
        // and the save keeps its single worker.
        g.Click("BuyWorkerButton");
        Screen s = g.Show();
        Assert.True(s.Has(T("HireWorkerTitle")) && s.Has(T("NotEnoughMoneyToHireWorker") + " 100"), s.Raw);
        Assert.False(s.Usable("AcceptButton"));
        Assert.True(s.Usable("BuyWorkerButton"));
        Assert.Single(d.Save("Alice")["Workers"].AsArray());
    }

    [Fact]
    public void Leak_LeftAlone_DisappearsWithoutReward()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        g.WaitFor(x => x.Usable("LeakStar"), 30, "leak star");
        // The star is still usable 14 seconds after it appears but gone by 15.5, and wealth stays
        // 1000. No new star comes in the next 18 seconds, but one must come within 11 more.
        g.Wait(14);
        Assert.True(g.Show().Usable("LeakStar"));
        Screen s = g.Wait(1.5).Show();
        Assert.False(s.Usable("LeakStar"));
        Assert.Equal("1000", s.After(T("WealthLabel")));
        g.Wait(18);
        Assert.False(g.Show().Usable("LeakStar"));
        g.WaitFor(x => x.Usable("LeakStar"), 11, "next leak star");
    }

    [Fact]
    public void Leaderboard_UnknownName_UserNotFound()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        // The search dialog opens from the leaderboard, and an unknown name must give an error
        // with no profile shown.
        g.Click("LeaderboardButton").Click("SearchButton").Type("SearchField", "Nobody").Click("SearchUserButton");
        Screen s = g.WaitFor(x => x.Has(T("UserNotFound")), 5, "UserNotFound");
        Assert.True(s.Has(T("Error")));
        Assert.False(s.Has(T("ProfileLabel")));
    }
}
