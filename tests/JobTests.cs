// One test per job of shared/JOBS.md, each driving the game through the example's commands as a user
// would, in its own data folder and server file.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static Questions;

/// <summary>
/// Each test builds its own Device, so every game reads and writes a fresh temp data folder and
/// server file, and no test sees another's save.
/// </summary>
public class StartJobs
{
    [Fact]
    public void Job01_FirstStart_RegistersNewPlayer()
    {
        using Device d = new Device();
        using Game g = d.Start();
        // Show is sent straight after Start, before any game time has passed, so the test expects
        // the Connecting text and no usable register button yet.
        Screen s = g.Show();
        Assert.True(s.Has(T("Connecting")), s.Raw);
        Assert.False(s.Usable("RegisterButton"));

        // WaitFor advances game time in 0.5 s steps, showing the screen after each one, and fails
        // after 15 s if the prompt and button never appear together.
        s = g.WaitFor(x => x.Has(T("PleaseRegister")) && x.Usable("RegisterButton"), 15, "register form");
        // Both calls go through Do, so a "! " refusal line from the game fails the test at once
        // and prints the last screen.
        g.Type("UsernameField", "Alice").Click("RegisterButton");
        s = g.WaitFor(x => x.Usable("PlayButton"), 15, "Play");
        Assert.True(s.Has("Alice"));
        Assert.False(s.Usable("UsernameField"));
        Assert.False(s.Usable("RegisterButton"));

        // The save is read from data/Alice.gd1 while the game still runs, so registration must
        // already have written it by the time Play is usable.
        JsonObject save = d.Save("Alice");
        Assert.Equal(1000, (int)save["Wealth"]);
        Assert.Equal(1, (int)save["Level"]);
        // Assert.Single both checks that there is exactly one worker and returns it for the tuple
        // comparison below.
        JsonNode jack = Assert.Single(save["Workers"].AsArray());
        Assert.Equal(("Jack", 100, 0), ((string)jack["Name"], (int)jack["Health"], (int)jack["Expertise"]));
        // Save.GasPump is 3, so the only unlocked department must be 3.
        Assert.Equal(Save.GasPump, (int)Assert.Single(save["UnlockedDepartments"].AsArray()));
    }

    [Fact]
    public void Job02_ReturningPlayer_LoadsSavedGame()
    {
        using Device d = new Device().Register("Alice");
        // 1234 differs from the 1000 a new player gets, so seeing it on the HUD proves the game
        // loaded the edited file rather than defaults.
        d.EditSave("Alice", s => s["Wealth"] = 1234);
        using Game g = d.Start();
        // Arguments are evaluated left to right, so g.Last already holds the screen that Show just
        // returned when the failure message is built.
        Assert.True(g.Show().Has(T("Loading")), g.Last.Raw);

        Screen s = g.WaitFor(x => x.Usable("PlayButton"), 15, "Play");
        Assert.True(s.Has("Alice"));
        Assert.False(s.Usable("RegisterButton"));
        // Play is clicked directly rather than through g.Play(), so the harness does not close any
        // help panel, and the HelpText check below tests the game itself.
        g.Click("PlayButton");
        s = g.Show();
        // After returns the text that follows the English wealth label in the screen's texts,
        // which is the HUD value.
        Assert.Equal("1234", s.After(T("WealthLabel")));
        Assert.False(s.Has(T("HelpText")));
    }

    [Fact]
    public void Job03_Play_ShowsHudHelpAndCars()
    {
        using Device d = new Device();
        using Game g = d.Start();
        // Registration and play happen in one process here, unlike Device.Register, which quits
        // after registering.
        g.Register("Alice");
        g.Click("PlayButton");
        Screen s = g.Show();
        Assert.False(s.Usable("PlayButton"));
        Assert.False(s.Usable("QuitButton"));
        Assert.Equal("1000", s.After(T("WealthLabel")));
        Assert.Equal("0", s.After(T("ReputationLabel")));
        Assert.NotNull(s.Find("StaffButton", label: "Jack"));
        Assert.True(s.Has(T("HelpText")));
        // Job05 expects one roof fewer after Tire is unlocked, so the roof count tracks unlocked
        // departments.
        Assert.Equal(6, s.Roofs.Count);

        s = g.WaitFor(x => x.CarIn("GasPump") != null, 20, "car at the gas pump");
        // The roof count must not change just because a car has arrived.
        Assert.Equal(6, s.Roofs.Count);
    }

    [Fact]
    public void Job04_GasPump_ServesAndPays()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        // The action over GasPump is waited for, and CarIn records which car stands there so the
        // test can later check that it left.
        Screen s = g.WaitFor(x => x.Usable("ActionUI", "GasPump"), 20, "gas pump action");
        string car = s.CarIn("GasPump");

        // The first click sends Jack off, and the action must stay hidden while he walks.
        g.Click("ActionUI", "GasPump");
        s = g.Show();
        Assert.Contains("Jack walking to GasPump", s.Workers);
        Assert.False(s.Usable("ActionUI", "GasPump"));
        // Bar returns null when no bar is shown, and null > 0 is false, so polling goes on until a
        // cooldown bar over GasPump appears with a positive fill.
        g.WaitFor(x => x.Bar("CooldownFill", "GasPump") > 0, 15, "cooldown");
        g.WaitFor(x => x.Usable("ActionUI", "GasPump"), 15, "action after the cooldown");

        // The second click finishes the service, and Wait(3) gives time for payment and for the
        // car to leave.
        g.Click("ActionUI", "GasPump").Wait(3);
        s = g.Show();
        // 1020 is the starting 1000 plus the 20 that the test expects for one gas service.
        Assert.Equal("1020", s.After(T("WealthLabel")));
        Assert.False(s.InBay(car));
        g.WaitFor(x => x.Workers.Any(w => w.StartsWith("Jack at IdleSpot")), 15, "Jack back idle");
        // The save on disk must already hold the new wealth while the game still runs.
        Assert.Equal(1020, (int)d.Save("Alice")["Wealth"]);
    }
}

public class ServiceJobs
{
    [Fact]
    public void Job05_UnlockDepartment_YesPaysAndOpensIt()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        // Click with an over argument and no label sends "click UnlockUI@Tire".
        g.Click("UnlockUI", "Tire");
        Screen s = g.Show();
        // The question text and the price 500 are joined with no space, as string + int, before
        // the screen is searched for it.
        Assert.True(s.Has(T("UnlockDepartmentTitle")) && s.Has(T("UnlockQuestion") + 500), s.Raw);
        Assert.NotNull(s.Find("CancelButton", label: T("No")));

        // With a label, Click takes a fresh Show, finds the AcceptButton labelled Yes and clicks
        // it by its number.
        g.Click("AcceptButton", label: T("Yes")).Wait(3);
        s = g.Show();
        // 500 is the starting 1000 minus the 500 unlock price.
        Assert.Equal("500", s.After(T("WealthLabel")));
        Assert.DoesNotContain("TiresRoof", s.Roofs);
        Assert.Equal(5, s.Roofs.Count);
        Assert.False(s.Usable("UnlockUI", "Tire"));
        // Save.Tire is 0, and it must now be in the unlocked list.
        Assert.Contains(Save.Tire, d.Save("Alice")["UnlockedDepartments"].AsArray().Select(v => (int)v));
        g.WaitFor(x => x.CarIn("Tire") != null, 40, "car in the tire bay");
    }

    [Fact]
    public void Job06_ServiceWithQuestions_RunsStepsDisposeAndPays()
    {
        using Device d = new Device().Register("Alice");
        // The list is replaced with Oil alone, which drops GasPump, so cars and actions go to Oil.
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(Save.Oil));
        using Game g = d.Start();
        g.Play();

        // NextQuestion waits for the action over Oil and clicks it, up to five times, until an
        // answer button appears.
        Screen s = g.NextQuestion("Oil");
        Assert.True(s.Has(T("Oil") + " : " + T("OilCheckLevel")), s.Raw);
        // Of finds the question record with Stage OilCheckLevel, and index 0 is its English text.
        Assert.True(s.Has((string)Of("OilCheckLevel")["Question"][0]));
        Assert.True(s.Has(T("ThereIs1CorrectAnswer")));
        Assert.Equal(0, s.Bar("ProgressBar"));
        // Both sides are sorted, so the check ignores the order in which the answers are shown.
        Assert.Equal(Of("OilCheckLevel")["Answers"].AsArray().Select(a => (string)a["Text"][0]).OrderBy(t => t),
            s.Controls.Where(c => c.Name.EndsWith("AnswerButton")).Select(c => c.Label).OrderBy(t => t));
        // OK must not be usable while no answer is selected.
        Assert.False(s.Usable("OkButton"));
        Assert.False(s.Usable("ShopButton"));
        // The two lists are taken 2 s of game time apart, and SeenCar records compare by value, so
        // equal lists mean no car moved while the question was open.
        Assert.Equal(g.Wait(2).Show().Cars, g.Wait(2).Show().Cars); // game time stops

        // Answer uses Questions.Pick to click every correct answer and then presses OK.
        s = g.Answer(true);
        Assert.True(s.Has(T("CorrectAnswerTitle")), s.Raw);
        // The save must record the answer at once: 1 answered and 1 correct.
        Assert.Equal((1, 1), ((int)d.Save("Alice").Rep(Save.Oil)["QuestionsAnswered"], (int)d.Save("Alice").Rep(Save.Oil)["QuestionsAnsweredCorrectly"]));
        List<string> cars = s.Cars.Select(c => c.Id).ToList();
        // The test waits up to 5 s for a car whose id was not on the screen before and whose Z is
        // 0, which it takes as pass-by traffic.
        g.WaitFor(x => x.Cars.Any(c => !cars.Contains(c.Id) && c.Z == 0), 5, "pass-by traffic while the next step runs");

        s = g.NextQuestion("Oil");
        // The count 2 sits between two texts, separated by single spaces.
        Assert.True(s.Has(T("TextNumberOfCorrectAnswers1") + " 2 " + T("TextNumberOfCorrectAnswers2")), s.Raw);
        // The task has three questions (two at Oil, one at the dispose area), so one done gives
        // 0.33 and two done give 0.67.
        Assert.Equal(0.33, s.Bar("ProgressBar"));
        // Every answer button is clicked, and the next assertion expects only two of them to end
        // up selected.
        foreach (Control c in s.Controls.Where(c => c.Name.EndsWith("AnswerButton"))) g.Do("click " + c.N);
        s = g.Show();
        Assert.Equal(2, s.Controls.Count(c => c.Name.EndsWith("AnswerButton") && c.Selected));
        Assert.True(s.Usable("OkButton"));
        // Clicking the selected answers again deselects them, so OK must become unusable again.
        foreach (Control c in s.Controls.Where(c => c.Name.EndsWith("AnswerButton") && c.Selected)) g.Do("click " + c.N);
        Assert.False(g.Show().Usable("OkButton"));
        // s is still the screen shown before the deselect clicks, and it is used only to get the
        // id of the car in the Oil bay.
        string car = s.CarIn("Oil");
        g.Answer(true);

        // After the department's steps, Jack is expected to head to the dispose area within 5 s.
        g.WaitFor(x => x.Workers.Contains("Jack walking to DisposeAreaALL"), 5, "Jack walking to the dispose area");
        Assert.False(g.Wait(3).Show().InBay(car));
        s = g.NextQuestion("DisposeAreaALL");
        Assert.True(s.Has(T("Oil") + " : " + T("OilUsedOilStorage")), s.Raw);
        Assert.Equal(0.67, s.Bar("ProgressBar"));
        g.Answer(true);

        // AfterLast is used below because the task panel repeats the HUD's labels, and the panel's
        // values come last in the texts.
        s = g.WaitFor(x => x.Usable("TaskOkButton"), 10, "task panel");
        Assert.True(s.Has(T("TaskCompletedLabel")));
        // The panel shows the 500 earned, and the HUD reads 1500 (1000 + 500) only after
        // TaskOkButton is pressed.
        Assert.Equal("500", s.AfterLast(T("WealthLabel")));
        Assert.Equal("50", s.AfterLast(T("ReputationLabel")));
        Assert.Equal("3/3", s.AfterLast(T("CorrectAnswersLabel")));
        // The waste is random within 1 to 4, so it is kept to check the capacity bar and the save
        // later.
        int waste = int.Parse(s.AfterLast(T("WasteLabel")));
        Assert.InRange(waste, 1, 4);
        g.Click("TaskOkButton").Wait(3);
        s = g.Show();
        Assert.False(s.Has(T("TaskCompletedLabel")));
        Assert.Equal("1500", s.After(T("WealthLabel")));
        // Capacity fill is waste over 10; for example, 3 waste gives 0.3, which matches Job08,
        // where 5 gives 0.5.
        Assert.Equal(waste / 10.0, s.Bar("CapacityFill"));

        JsonObject save = d.Save("Alice");
        Assert.Equal(1500, (int)save["Wealth"]);
        Assert.Equal((50, 3, 3), ((int)save.Rep(Save.Oil)["Reputation"], (int)save.Rep(Save.Oil)["QuestionsAnswered"], (int)save.Rep(Save.Oil)["QuestionsAnsweredCorrectly"]));
        Assert.Equal(2, (int)save.Worker("Jack")["Expertise"]);
        // Only entries whose Material is Save.Oil (1) are counted.
        Assert.Equal(waste, save["DisposedMaterials"].AsArray().Count(m => (int)m["Material"] == Save.Oil));
    }

    [Fact]
    public void Job07_UnservedCar_CostsDepartmentReputation()
    {
        using Device d = new Device().Register("Alice");
        // Only Tire is unlocked, and its reputation starts at 50, so the drop is easy to see.
        d.EditSave("Alice", s => { s["UnlockedDepartments"] = Save.Ints(Save.Tire); s.Rep(Save.Tire)["Reputation"] = 50; });
        using Game g = d.Start();
        g.Play();
        // The reputation panel lists departments, and After(T("Tire")) reads Tire's value from it.
        g.Click("ReputationButton");
        Assert.Equal("50", g.Show().After(T("Tire")));
        g.WaitFor(x => x.CarIn("Tire") != null, 20, "car in the tire bay");
        // The car is never served, and polling uses 2 s steps for up to 60 s until Tire's
        // reputation reads 40, which is 10 lower.
        g.WaitFor(x => x.After(T("Tire")) == "40", 60, "tire reputation 40", 2);
        Assert.Equal(40, (int)d.Save("Alice").Rep(Save.Tire)["Reputation"]);
    }

    [Fact]
    public void Job08_EmptyDisposeArea_ProperlyPaysAndRaisesReputation()
    {
        using Device d = new Device().Register("Alice");
        // Five Tire waste entries fill the dispose area halfway.
        d.EditSave("Alice", s => s["DisposedMaterials"] = Save.Waste(Save.Tire, 5));
        using Game g = d.Start();
        Screen s = g.Play();
        // 5 entries over a capacity of 10 gives 0.5.
        Assert.Equal(0.5, s.Bar("CapacityFill"));
        g.Click("CollectButton");
        s = g.Show();
        Assert.True(s.Has(T("EmptyMaterialsTitle")) && s.Has(T("EmptyMaterialsMessage")), s.Raw);
        // The dialog offers three choices: dispose properly (accept), throw in the sea (cancel)
        // and close.
        Assert.NotNull(s.Find("CancelButton", label: T("ThrowInSea")));
        Assert.NotNull(s.Find("CloseButton", label: T("CloseLabel")));

        g.Click("AcceptButton", label: T("DisposeProperly")).Wait(3);
        s = g.Show();
        Assert.False(s.Has(T("EmptyMaterialsTitle")));
        // Proper disposal costs 50 here: 1000 becomes 950.
        Assert.Equal("950", s.After(T("WealthLabel")));
        Assert.Equal(0, s.Bar("CapacityFill"));
        Assert.False(s.Usable("CollectButton"));
        JsonObject save = d.Save("Alice");
        Assert.Equal(25, (int)save.Rep(Save.Tire)["Reputation"]); // 5 materials x round(10 x 5 / 10)
        Assert.Empty(save["DisposedMaterials"].AsArray());
    }

    [Fact]
    public void Job09_DisposeAreaFull_FinesAndHurtsWorker()
    {
        using Device d = new Device().Register("Alice");
        // Ten waste entries fill the dispose area, so the capacity fill would read 1.0.
        d.EditSave("Alice", s => { s["UnlockedDepartments"] = Save.Ints(Save.Tire); s["DisposedMaterials"] = Save.Waste(Save.Tire, 10); });
        using Game g = d.Start();
        g.Play();
        // For any department but Oil, ServeTask asks one question there; the second answer goes to
        // DisposeAreaALL.
        Screen s = g.ServeTask("Tire", true, true);
        Assert.True(s.Has(T("DisposeAreaFullTitle")) && s.Has(T("DisposeAreaFullMessage")), s.Raw);
        // The panel still shows 500 earned, but the save holds 1300, which is 1000 + 500 − 200, so
        // the full area cost 200.
        Assert.Equal("500", s.AfterLast(T("WealthLabel")));
        JsonObject save = d.Save("Alice");
        Assert.Equal(1300, (int)save["Wealth"]);
        Assert.Equal(90, (int)save.Worker("Jack")["Health"]);
        // The full area takes no new waste: it stays at 10 entries.
        Assert.Equal(10, save["DisposedMaterials"].AsArray().Count);
    }
}

public class PanelJobs
{
    /// <summary>
    /// Item spec id n maps to ItemNames[n - 1], so ids 1 to 4 map to these four text keys.
    /// </summary>
    static readonly string[] ItemNames = { "ItemQuickTools", "ItemAbsorbentPads", "ItemServiceManual", "ItemEcoCertificate" };

    [Fact]
    public void Job10_Shop_ListsDepartmentItemsAndBuys()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        g.Click("ShopButton");
        Screen s = g.Show();
        // The shop opens on the Tire department, which is the dropdown's label.
        Assert.Equal(T("TireDepartment"), s.Find("DepartmentSelection").Label);
        Assert.True(s.Has(T("ItemQuickTools")) && s.Has(T("ItemQuickToolsDescription")) && s.Has(T("ItemEcoCertificate")), s.Raw);
        Assert.False(s.Has(T("ItemAbsorbentPads")));
        int i = s.Texts.IndexOf(T("ItemServiceManual"));
        // The three texts after the item name are its description, its price 200 and the 1.5 that
        // Job12's BonusItem label also shows.
        Assert.Equal(new[] { T("ItemServiceManualDescription"), "200", "1.5" }, s.Texts.Skip(i + 1).Take(3));

        // Option 6 is the last one (see the refusal below) and shows CoolingFluid.
        g.Pick("DepartmentSelection", 6);
        s = g.Show();
        Assert.Equal(T("CoolingFluidDepartment"), s.Find("DepartmentSelection").Label);
        Assert.True(s.Has(T("ItemAbsorbentPads")) && s.Has(T("ItemEcoCertificate")) && !s.Has(T("ItemServiceManual")), s.Raw);
        // Send is used instead of Do because a refusal is expected here, and Do would throw on it.
        Assert.Contains("! DepartmentSelection has options 0 to 6", g.Send("pick DepartmentSelection 7"));

        // ClickNth takes a fresh Show each time and clicks by index among the PlusButtons of the
        // CoolingFluid list.
        g.ClickNth("PlusButton", 0).ClickNth("PlusButton", 0).ClickNth("PlusButton", 2); // 2 quick tools, 1 eco certificate
        Assert.Equal("450", g.Show().After(T("TotalLabel")));
        g.Click("BuyButton").Wait(3);
        s = g.Show();
        Assert.False(s.Usable("BuyButton"));
        // 550 is 1000 minus the 450 total.
        Assert.Equal("550", s.After(T("WealthLabel")));
        JsonObject save = d.Save("Alice");
        Assert.Equal(550, (int)save["Wealth"]);
        // The saved items are sorted, so spec ids 1 (count 2) and 4 (count 1) match whatever order
        // they are stored in.
        Assert.Equal(new[] { (1, 2), (4, 1) }, save["Items"].AsArray().Select(x => ((int)x["ItemSpecId"], (int)x["Count"])).OrderBy(x => x));

        // The shop is reopened, one item is added and the shop is cancelled; wealth must stay at
        // 550.
        g.Click("ShopButton").ClickNth("PlusButton", 0).Click("CancelButton", label: T("CancelLabel"));
        s = g.Show();
        Assert.False(s.Usable("BuyButton"));
        Assert.True(s.Usable("ShopButton"));
        Assert.Equal(550, (int)d.Save("Alice")["Wealth"]);
    }

    [Fact]
    public void Job11_Storage_ShowsOwnedItemsPerDepartment()
    {
        using Device d = new Device().Register("Alice");
        // Item 1 is set to 2, item 2 to 1 and item 4 to 3.
        d.EditSave("Alice", s => s["Items"] = Save.Items((1, 2), (2, 1), (4, 3)));
        using Game g = d.Start();
        g.Play();
        g.Click("StorageButton");
        Screen s = g.Show();
        int i = s.Texts.IndexOf(T("ItemQuickTools"));
        // After the item name come its description, then "2", then the owned count as "x 2".
        Assert.Equal(new[] { T("ItemQuickToolsDescription"), "2", "x 2" }, s.Texts.Skip(i + 1).Take(3));
        Assert.True(s.Has("x 3"), s.Raw);

        // Dropdown order Tire, Oil, CarWash, Paint, Battery, BrakeFluid, CoolingFluid; which of items 1, 2, 4 each shows.
        string[] expected = { "1,4", "1,2", "1,4", "1,2,4", "1,2,4", "1,2,4", "1,2,4" };
        for (int option = 0; option < 7; option++)
        {
            s = g.Pick("DepartmentSelection", option).Show();
            // For each option, the ids whose item name is on screen are joined, for example "1,4"
            // when quick tools and the eco certificate are shown.
            string shown = string.Join(",", new[] { 1, 2, 4 }.Where(id => s.Has(T(ItemNames[id - 1]))));
            Assert.True(expected[option] == shown, "option " + option + ": " + shown + "\n" + s.Raw);
        }
        // Closing storage must remove the item list and bring the Storage button back.
        g.Click("CloseButton", label: T("CloseLabel"));
        s = g.Show();
        Assert.False(s.Has(T("ItemQuickTools")));
        Assert.True(s.Usable("StorageButton"));
    }

    [Fact]
    public void Job12_BonusItems_PickedOnFirstQuestionApplyAndAreUsedUp()
    {
        using Device d = new Device().Register("Alice");
        // Only Paint is unlocked, and one of each item is owned, except two service manuals.
        d.EditSave("Alice", s => { s["UnlockedDepartments"] = Save.Ints(Save.Paint); s["Items"] = Save.Items((1, 1), (2, 1), (3, 2), (4, 1)); });
        using Game g = d.Start();
        g.Play();
        Screen s = g.NextQuestion("Paint");
        // Each BonusItem label is the item name followed by its multiplier.
        Assert.Equal(new[] { T("ItemQuickTools") + " 2", T("ItemAbsorbentPads") + " 0.5", T("ItemServiceManual") + " 1.5", T("ItemEcoCertificate") + " 1.5" },
            s.All("BonusItem").Select(c => c.Label));
        foreach (Control c in s.All("BonusItem")) g.Do("click " + c.N);
        Assert.Equal(4, g.Show().All("BonusItem").Count(c => c.Selected));
        g.Answer(true);

        g.WaitFor(x => x.Usable("ActionUI", "DisposeAreaALL"), 30, "action at the dispose area");
        g.Click("ActionUI", "DisposeAreaALL").Wait(1);
        // The existing note gives 2.5 s instead of 5, and 1 s into that cooldown the fill is about
        // 0.4, which lies within 0.35 to 0.5.
        Assert.InRange(g.Show().Bar("CooldownFill", "DisposeAreaALL") ?? 0, 0.35, 0.5); // Time: 2.5 s instead of 5
        s = g.NextQuestion("DisposeAreaALL");
        // Bonus items are offered only at the task's first question.
        Assert.Empty(s.All("BonusItem"));
        g.Answer(true);
        s = g.WaitFor(x => x.Usable("TaskOkButton"), 10, "task panel");
        Assert.Equal("750", s.AfterLast(T("WealthLabel")));     // Money: 500 x 1 x 1.5
        Assert.Equal("75", s.AfterLast(T("ReputationLabel")));  // Reputation: 50 x 1 x 1.5
        Assert.InRange(int.Parse(s.AfterLast(T("WasteLabel"))), 1, 2); // Waste: (1 to 4) x 0.5, at least 1
        JsonObject save = d.Save("Alice");
        // Only spec id 3 remains, with count 2 − 1 = 1; the three items held singly are used up.
        Assert.Equal((3, 1), ((int)save["Items"][0]["ItemSpecId"], (int)save["Items"][0]["Count"]));
        Assert.Single(save["Items"].AsArray());
    }

    [Fact]
    public void Job13_HireWorkers_UpToFour()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        string[] names = { "Bill", "Mark", "Sam" };
        for (int i = 0; i < 3; i++)
        {
            g.Click("BuyWorkerButton");
            Screen s = g.Show();
            // The hiring price grows by 100 with each hire: 100, 200, 300.
            Assert.True(s.Has(T("HireWorkerTitle")) && s.Has(T("AreYouSureHireWorker") + " " + (100 * (i + 1))), s.Raw);
            g.Click("AcceptButton", label: T("Yes"));
            Assert.NotNull(g.Show().Find("StaffButton", label: names[i]));
        }
        Screen end = g.Show();
        Assert.False(end.Usable("BuyWorkerButton"));
        Assert.Equal(4, end.All("StaffButton").Count);
        JsonObject save = d.Save("Alice");
        // 400 is 1000 − (100 + 200 + 300).
        Assert.Equal(400, (int)save["Wealth"]);
        Assert.Equal(new[] { "Jack", "Bill", "Mark", "Sam" }, save["Workers"].AsArray().Select(w => (string)w["Name"]));
    }

    [Fact]
    public void Job14_StaffCard_TogglesWithWorkerButton()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => { s.Worker("Jack")["Health"] = 70; s.Worker("Jack")["Expertise"] = 30; });
        using Game g = d.Start();
        g.Play();
        // The first click selects Jack's button and opens his card.
        g.Click("StaffButton", label: "Jack");
        Screen s = g.Show();
        Assert.True(s.Find("StaffButton", label: "Jack").Selected);
        // Bars are the stored value over 100: expertise 30 gives 0.30 and health 70 gives 0.70.
        Assert.Equal(0.30, s.Bar("ExpertiseBar"));
        Assert.Equal(0.70, s.Bar("HealthBar"));
        Assert.True(s.Has(T("HealthLabel")) && s.Has(T("ExpertiseLabel")));
        g.Click("StaffButton", label: "Jack");
        s = g.Show();
        // Bar returns null once the card is closed.
        Assert.Null(s.Bar("HealthBar"));
        Assert.False(s.Find("StaffButton", label: "Jack").Selected);
    }

    [Fact]
    public void Job15_Health_ComesBackEvery120sUpTo100()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s =>
        {
            s.Worker("Jack")["Health"] = 50;
            s["Workers"].AsArray().Add(Save.NewWorker("Bill", 95, 0));
        });
        using Game g = d.Start();
        g.Play();
        // At 118 s no health has come back yet.
        g.Wait(118);
        Assert.Equal(50, (int)d.Save("Alice").Worker("Jack")["Health"]);
        g.Wait(3);
        JsonObject save = d.Save("Alice");
        // At 121 s Jack has gained 10 (50 to 60), while Bill stops at 100 instead of 105.
        Assert.Equal((60, 100), ((int)save.Worker("Jack")["Health"], (int)save.Worker("Bill")["Health"]));
        g.Click("StaffButton", label: "Jack");
        Assert.Equal(0.60, g.Show().Bar("HealthBar"));
    }

    [Fact]
    public void Job16_OilLeak_ThreeClicksClearItForReward()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        // No leak may show at 19 s; the next WaitFor expects one by 30 s.
        g.Wait(19);
        Assert.False(g.Show().Usable("LeakStar"));
        Screen s = g.WaitFor(x => x.Usable("LeakStar"), 11, "leak star");
        // The star's label counts the clicks still needed, so it starts at 3.
        Assert.Equal("3", s.Find("LeakStar").Label);
        Assert.StartsWith("LeakSpot", s.Find("LeakStar").Over);
        g.Click("LeakStar");
        Assert.Equal("2", g.Show().Find("LeakStar").Label);
        g.Click("LeakStar").Click("LeakStar").Wait(2);
        s = g.Show();
        Assert.False(s.Usable("LeakStar"));
        // Clearing the leak pays 20: 1000 becomes 1020.
        Assert.Equal("1020", s.After(T("WealthLabel")));
        // 17 s after clearing no new star may show, but the next is expected within 11 s more.
        g.Wait(17);
        Assert.False(g.Show().Usable("LeakStar"));
        g.WaitFor(x => x.Usable("LeakStar"), 11, "next leak star");
    }
}

public class WorldJobs
{
    /// <summary>Registers a player whose dispose area holds Tire waste, plays and disposes it properly,
    /// which raises the Tire reputation by waste x waste and posts it to the server.</summary>
    static void PlayerWithReputation(Device d, string name, int waste, int answered, int correct)
    {
        // Register runs its own process and quits it before the save is edited.
        d.Register(name).EditSave(name, s =>
        {
            s["DisposedMaterials"] = Save.Waste(Save.Tire, waste);
            s.Rep(Save.Tire)["QuestionsAnswered"] = answered;
            s.Rep(Save.Tire)["QuestionsAnsweredCorrectly"] = correct;
        });
        using Game g = d.Start();
        g.Play();
        // Wait(1) gives the game a second of game time after the accept click before the process
        // is disposed at the end of the method.
        g.Click("CollectButton").Click("AcceptButton", label: T("DisposeProperly")).Wait(1);
    }

    [Fact]
    public void Job17_Leaderboard_RanksPlayersAndOpensProfiles()
    {
        using Device alice = new Device();
        using Device bob = new Device(alice.Server);
        PlayerWithReputation(alice, "Alice", 10, 4, 3); // 100
        PlayerWithReputation(bob, "Bobby", 5, 2, 1);      // 25
        using Game g = bob.Start();
        g.Play();
        g.Click("LeaderboardButton");
        Screen s = g.WaitFor(x => x.All("LeaderboardItem").Count == 2, 5, "two leaderboard rows");
        Assert.Equal(new[] { "1 Alice 100", "2 Bobby 25" }, s.All("LeaderboardItem").Select(c => c.Label));

        // Click with a label finds the row by its exact text, so the rank and reputation are part
        // of the match.
        g.Click("LeaderboardItem", label: "1 Alice 100");
        s = g.WaitFor(x => x.Has(T("ProfileLabel")), 5, "Alice's profile");
        Assert.Equal("Alice", s.After(T("ProfileLabel")));
        Assert.Equal("100", s.AfterLast(T("ReputationLabel")));
        // The two texts after the last Tire label are Tire's reputation and "correct / answered".
        Assert.Equal(new[] { "100", "3 / 4" }, s.Texts.Skip(s.Texts.LastIndexOf(T("Tire")) + 1).Take(2));
        g.Click("ProfileCloseButton");
        Assert.False(g.Show().Has(T("ProfileLabel")));

        // The search flow opens the search field, types the name and asks for that user's profile.
        g.Click("SearchButton").Type("SearchField", "Bobby").Click("SearchUserButton");
        s = g.WaitFor(x => x.Has(T("ProfileLabel")), 5, "Bobby's profile");
        Assert.Equal("Bobby", s.After(T("ProfileLabel")));
        Assert.Equal(new[] { "25", "1 / 2" }, s.Texts.Skip(s.Texts.LastIndexOf(T("Tire")) + 1).Take(2));
        g.Click("ProfileCloseButton").Click("LeaderboardCloseButton");
        s = g.Show();
        Assert.Empty(s.All("LeaderboardItem"));
        Assert.True(s.Usable("LeaderboardButton"));
    }

    [Fact]
    public void Job18_ReputationPanel_ShowsPerDepartmentWithMax()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => { s.Rep(Save.Tire)["Reputation"] = 200; s.Rep(Save.Oil)["Reputation"] = 30; });
        using Game g = d.Start();
        Screen s = g.Play();
        // The total shows only while the reputation panel is open.
        Assert.False(s.Has(T("TotalLabel")));
        g.Click("ReputationButton");
        s = g.Show();
        Assert.Equal("230", s.After(T("TotalLabel")));
        // At 200 the value is marked "(max)".
        Assert.Equal("200 (max)", s.After(T("Tire")));
        Assert.Equal("30", s.After(T("Oil")));
        // A department with no edits reads 0.
        Assert.Equal("0", s.After(T("CoolingFluid")));
        g.Click("ReputationButton");
        Assert.False(g.Show().Has(T("TotalLabel")));
    }

    [Fact]
    public void Job19_Language_ChangesEveryTextAndIsKept()
    {
        const int it = 1; // Italiano
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(Save.Tire));
        using (Game g = d.Start())
        {
            Screen s = g.WaitFor(x => x.Usable("PlayButton"), 15, "Play");
            // The English start screen has a text starting with "EU waste law", and the Italian
            // one must not.
            Assert.True(s.Has(T("PlayLabel")) && s.Texts.Any(t => t.StartsWith("EU waste law")), s.Raw);
            // Option 1 is Italian, the same index that T and the question texts use.
            g.Pick("LanguageDropdown", it);
            s = g.Show();
            Assert.True(s.Has(T("PlayLabel", it)) && s.Has(T("QuitLabel", it)) && s.Has(T("LanguageLabel", it)), s.Raw);
            Assert.False(s.Has(T("PlayLabel")));
            Assert.DoesNotContain(s.Texts, t => t.StartsWith("EU waste law"));
        }
        // A second process checks that the chosen language was kept.
        using (Game g = d.Start())
        {
            Screen s = g.WaitFor(x => x.Usable("PlayButton"), 15, "Play");
            Assert.Equal("Italiano", s.Find("LanguageDropdown").Label);
            Assert.True(s.Has(T("PlayLabel", it)), s.Raw);
            Assert.DoesNotContain(s.Texts, t => t.StartsWith("EU waste law"));
            s = g.Play();
            Assert.True(s.Has(T("WealthLabel", it)) && s.Has(T("ShopLabel", it)) && s.Has(T("OilDepartment", it)), s.Raw);
            g.Click("ShopButton");
            s = g.Show();
            Assert.True(s.Has(T("ItemQuickTools", it)) && s.Has(T("ItemQuickToolsDescription", it)), s.Raw);
            // CancelButton is clicked without a label, so it goes by name.
            g.Click("CancelButton");
            s = g.NextQuestion("Tire");
            Assert.True(s.Has(T("Tire", it) + " : " + T("TiresChange1", it)), s.Raw);
            Assert.True(s.Has((string)Of("TiresChange1")["Question"][it]) && s.Has(T("ThereIs1CorrectAnswer", it)), s.Raw);
            // The language index makes Pick match the Italian question and answer texts.
            s = g.Answer(true, it);
            Assert.True(s.Has(T("CorrectAnswerTitle", it)), s.Raw);
        }
    }

    [Fact]
    public void Job20_Sound_TogglesAndIsKept()
    {
        using Device d = new Device().Register("Alice");
        using (Game g = d.Start())
        {
            // The sound button's label shows the current state, SoundOn or SoundOff.
            Assert.Equal("SoundOn", g.WaitFor(x => x.Usable("PlayButton"), 15, "Play").Find("SoundButton").Label);
            g.Click("SoundButton");
            Assert.Equal("SoundOff", g.Show().Find("SoundButton").Label);
        }
        using (Game g = d.Start())
        {
            Screen s = g.WaitFor(x => x.Usable("PlayButton"), 15, "Play");
            Assert.Equal("SoundOff", s.Find("SoundButton").Label);
            g.Click("SoundButton");
            Assert.Equal("SoundOn", g.Show().Find("SoundButton").Label);
        }
    }

    [Fact]
    public void Job21_PauseAndResume_StopsAndRestartsTime()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        g.Play();
        // Five seconds of play come first so that cars are on screen before pausing.
        g.Wait(5).Click("MenuButton");
        Screen s = g.Show();
        Assert.True(s.Usable("ResumeButton") && !s.Usable("PlayButton") && !s.Usable("ShopButton"), s.Raw);
        Assert.NotEmpty(s.Cars);
        // While the game is paused, 2 s of game time must leave every car where it was.
        Assert.Equal(s.Cars, g.Wait(2).Show().Cars);
        g.Click("ResumeButton");
        s = g.Show();
        Assert.False(s.Usable("ResumeButton"));
        Assert.True(s.Usable("ShopButton"));
        // After Resume, 1 s is enough for some car to move.
        Assert.NotEqual(s.Cars, g.Wait(1).Show().Cars);
    }

    [Fact]
    public void Job22_Help_TogglesAndCloses()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        // g.Play() closes help if it opens, so it must be gone here.
        Assert.False(g.Play().Has(T("HelpText")));
        g.Click("HelpButton");
        Assert.True(g.Show().Has(T("HelpText")));
        g.Click("HelpButton");
        Assert.False(g.Show().Has(T("HelpText")));
        g.Click("HelpButton").Click("HelpCloseButton");
        Assert.False(g.Show().Has(T("HelpText")));
    }

    [Fact]
    public void Job23_ImageViewer_OpensFromQuestionImage()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(Save.Oil));
        using Game g = d.Start();
        g.Play();
        Screen s = g.NextQuestion("Oil");
        // The icon's label is the question's image name.
        Assert.Equal("oil_dipstick", s.Find("QuestionIcon").Label);
        g.Click("QuestionIcon");
        s = g.Show();
        Assert.True(s.Usable("ImageViewerCloseButton"));
        // While the viewer is open the answer buttons are not usable, so IsQuestion is false.
        Assert.False(s.IsQuestion);
        g.Click("ImageViewerCloseButton");
        s = g.Show();
        Assert.False(s.Usable("ImageViewerCloseButton"));
        Assert.True(s.IsQuestion);
    }

    [Fact]
    public void Job24_Saves_StateComesBackAfterRestart()
    {
        using Device d = new Device().Register("Alice");
        d.EditSave("Alice", s =>
        {
            s["Wealth"] = 777;
            s["Items"] = Save.Items((1, 3));
            s.Worker("Jack")["Health"] = 60;
            s.Worker("Jack")["Expertise"] = 40;
            // GasPump and Tire are unlocked, which leaves 5 roofs, as in Job05.
            s["UnlockedDepartments"] = Save.Ints(Save.GasPump, Save.Tire);
            s["DisposedMaterials"] = Save.Waste(Save.Tire, 4);
            s.Rep(Save.Tire)["Reputation"] = 120;
            s.Rep(Save.Tire)["QuestionsAnswered"] = 9;
            s.Rep(Save.Tire)["QuestionsAnsweredCorrectly"] = 7;
        });
        using Game g = d.Start();
        Screen s = g.Play();
        Assert.Equal("777", s.After(T("WealthLabel")));
        Assert.Equal("120", s.After(T("ReputationLabel")));
        Assert.Equal(5, s.Roofs.Count);
        Assert.DoesNotContain("TiresRoof", s.Roofs);
        // 4 waste over 10 gives 0.4.
        Assert.Equal(0.4, s.Bar("CapacityFill"));
        g.Click("StaffButton", label: "Jack");
        s = g.Show();
        Assert.Equal((0.4, 0.6), (s.Bar("ExpertiseBar"), s.Bar("HealthBar")));
        g.Click("StorageButton");
        Assert.True(g.Show().Has("x 3"));
        g.Click("CloseButton", label: T("CloseLabel")).Click("ReputationButton");
        Assert.Equal("120", g.Show().After(T("Tire")));

        // The first hire costs 100, as in Job13, so 777 becomes 677, and the edited values must
        // survive the new save.
        g.Click("BuyWorkerButton").Click("AcceptButton", label: T("Yes")); // saves the game again
        JsonObject save = d.Save("Alice");
        Assert.Equal(677, (int)save["Wealth"]);
        Assert.Equal((120, 9, 7), ((int)save.Rep(Save.Tire)["Reputation"], (int)save.Rep(Save.Tire)["QuestionsAnswered"], (int)save.Rep(Save.Tire)["QuestionsAnsweredCorrectly"]));
        Assert.Equal(4, save["DisposedMaterials"].AsArray().Count);
        Assert.Equal((60, 40), ((int)save.Worker("Jack")["Health"], (int)save.Worker("Jack")["Expertise"]));
        Assert.Equal(3, (int)save["Items"][0]["Count"]);
    }

    [Fact]
    public void Job25_Traffic_KeepsFlowingForTenMinutes()
    {
        using Device d = new Device().Register("Alice");
        // All eight departments, 0 to 7, are unlocked so every bay can get cars.
        d.EditSave("Alice", s => s["UnlockedDepartments"] = Save.Ints(0, 1, 2, 3, 4, 5, 6, 7));
        using Game g = d.Start();
        g.Play();
        // For each car id this keeps the time it was first seen and the time it was last seen, in
        // the test's 5 s samples.
        var seen = new Dictionary<string, (double first, double last)>();
        var bays = new HashSet<string>();
        // Samples are taken every 5 s of game time for t from 0 to 600, 121 samples in all.
        for (double t = 0; t <= 600; t += 5)
        {
            Screen s = g.Wait(5).Show();
            foreach (SeenCar c in s.Cars)
            {
                seen[c.Id] = seen.TryGetValue(c.Id, out var span) ? (span.first, t) : (t, t);
                if (c.Bay != null) bays.Add(c.Bay);
                Assert.InRange(c.X, -62.5, 62.5); // pass-by and leaving cars vanish at the edges
                // Ordinal id order checks each pair once, and cars count as overlapping when the
                // sum of their X and Z gaps is 0.5 or less.
                foreach (SeenCar o in s.Cars.Where(o => string.CompareOrdinal(o.Id, c.Id) > 0))
                    Assert.True(System.Math.Abs(o.X - c.X) + System.Math.Abs(o.Z - c.Z) > 0.5, "cars " + c.Id + " and " + o.Id + " overlap\n" + s.Raw);
            }
        }
        // Every one of the 8 bays must have held a car at some sample.
        Assert.Equal(8, bays.Count);
        Assert.Contains(seen.Values, v => v.first >= 540); // still coming in the last minute
        Assert.DoesNotContain(seen, v => v.Value.last - v.Value.first > 150); // none stays stuck
    }

    [Fact]
    public void Job26_Quit_EndsTheProgram()
    {
        using Device d = new Device().Register("Alice");
        using Game g = d.Start();
        // Quit is on the start menu, so the game is never started.
        g.WaitFor(x => x.Usable("QuitButton"), 15, "Quit");
        // Send is used instead of Do, because the program may end mid-command, and Send then
        // returns whatever output it has.
        g.Send("click QuitButton");
        // Ends waits up to 10 s for the process to exit.
        Assert.True(g.Ends());
    }
}
