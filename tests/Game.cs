// Test harness: runs the example (the game) as a subprocess, one scene per process, and drives it with
// its commands. A Device is one player's temp folder (data folder and server file).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Sdk;

/// <summary>A fresh temp folder: the data folder (CARWASH_DATA) and the server file (GAMESPARKS_SERVER).</summary>
public sealed class Device : IDisposable
{
    public readonly string Dir = Directory.CreateTempSubdirectory("carwash-test-").FullName;
    public string Data => Path.Combine(Dir, "data");
    public string Server;
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

    public Device(string server = null)
    {
        Server = server ?? Path.Combine(Dir, "server.json");
    }

    public Game Start() => new Game(this);

    /// <summary>Registers a new player through the start menu and quits.</summary>
    public Device Register(string name)
    {
        using (Game g = Start())
        {
            g.Register(name);
        }
        return this;
    }

    public string SavePath(string name) => Path.Combine(Data, name + ".gd1");

    public JsonObject Save(string name) => JsonNode.Parse(File.ReadAllText(SavePath(name))).AsObject();

    /// <summary>Edits the save the game wrote (JsonUtility's CarwashPlayerInfoSpec), as the next start loads it.</summary>
    public Device EditSave(string name, Action<JsonObject> edit)
    {
        JsonObject save = Save(name);
        edit(save);
        File.WriteAllText(SavePath(name), save.ToJsonString());
        return this;
    }

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}

public sealed record Control(int N, string Name, string Label, bool Selected, string Over);

/// <summary>A `car:` line: "ID at X,Z" and " in SECTION bay" while it stands in a bay.</summary>
public sealed record SeenCar(string Id, double X, double Z, string Bay)
{
    public static SeenCar Parse(string line)
    {
        string[] w = line.Split(' ');
        string[] xz = w[2].Split(',');
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        return new SeenCar(w[0], double.Parse(xz[0], inv), double.Parse(xz[1], inv), w.Length > 4 ? w[4] : null);
    }
}

/// <summary>One `show`: texts, bars, roofs, workers, cars and the usable controls.</summary>
public sealed class Screen
{
    static readonly Regex ControlLine = new Regex("^(\\d+)\\. (\\S+) \"(.*)\"( \\[selected\\])?( over (\\S+))?$");
    public readonly List<string> Texts = new(), Bars = new(), Roofs = new(), Workers = new();
    public readonly List<SeenCar> Cars = new();
    public readonly List<Control> Controls = new();
    public readonly string Raw;

    public Screen(List<string> lines)
    {
        Raw = string.Join("\n", lines);
        foreach (string l in lines)
        {
            Match m = ControlLine.Match(l);
            if (l.StartsWith("text: ")) Texts.Add(l.Substring(6));
            else if (l.StartsWith("bar: ")) Bars.Add(l.Substring(5));
            else if (l.StartsWith("roof: ")) Roofs.Add(l.Substring(6));
            else if (l.StartsWith("worker: ")) Workers.Add(l.Substring(8));
            else if (l.StartsWith("car: ")) Cars.Add(SeenCar.Parse(l.Substring(5)));
            else if (m.Success) Controls.Add(new Control(int.Parse(m.Groups[1].Value), m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Success, m.Groups[6].Success ? m.Groups[6].Value : null));
        }
    }

    public bool Has(string text) => Texts.Contains(text.Trim());
    public bool Usable(string name, string over = null) => Find(name, over) != null;
    public Control Find(string name, string over = null, string label = null) =>
        Controls.FirstOrDefault(c => c.Name == name && (over == null || c.Over == over) && (label == null || c.Label == label));
    public List<Control> All(string name) => Controls.Where(c => c.Name == name).ToList();

    /// <summary>The text right after a label text, e.g. After("Wealth") is the HUD's wealth.</summary>
    public string After(string label)
    {
        int i = Texts.IndexOf(label);
        return i >= 0 && i + 1 < Texts.Count ? Texts[i + 1] : null;
    }

    /// <summary>The text right after the last such label (a panel drawn over the HUD).</summary>
    public string AfterLast(string label)
    {
        int i = Texts.LastIndexOf(label);
        return i >= 0 && i + 1 < Texts.Count ? Texts[i + 1] : null;
    }

    public double? Bar(string name, string over = null)
    {
        foreach (string b in Bars)
        {
            string[] w = b.Split(' ');
            if (w[0] == name && (over == null || b.EndsWith(" over " + over)))
                return double.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
        }
        return null;
    }

    /// <summary>The id of the car standing in that bay, or null.</summary>
    public string CarIn(string bay) => Cars.FirstOrDefault(c => c.Bay == bay)?.Id;
    public bool InBay(string car) => Cars.Any(c => c.Id == car && c.Bay != null);

    public bool IsQuestion => Controls.Any(c => c.Name == "AnswerButton" || c.Name == "ImageAnswerButton");
    public override string ToString() => Raw;
}

/// <summary>A running game: commands in, output back. Every command is followed by the sentinel
/// `wait 0`, whose echo ends that command's output.</summary>
public sealed class Game : IDisposable
{
    const string Sentinel = "wait 0";
    static readonly string Bin = AppContext.BaseDirectory;
    readonly Process _p;
    readonly BlockingCollection<string> _out = new BlockingCollection<string>();
    readonly List<string> _log = new List<string>();
    public Screen Last;

    public Game(Device d)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(Bin, "example.dll") + "\"")
        {
            WorkingDirectory = d.Dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        foreach (string v in new[] { "GAMESPARKS_OFFLINE", "GAMESPARKS_MIN_VERSION", "CARWASH_VERSION" })
            psi.Environment.Remove(v);
        psi.Environment["CARWASH_DATA"] = d.Data;
        psi.Environment["GAMESPARKS_SERVER"] = d.Server;
        foreach (KeyValuePair<string, string> e in d.Env)
            psi.Environment[e.Key] = e.Value;
        _p = new Process { StartInfo = psi };
        _p.OutputDataReceived += (s, e) => { if (e.Data == null) _out.CompleteAdding(); else _out.Add(e.Data); };
        _p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_log) _log.Add("stderr: " + e.Data); };
        _p.Start();
        _p.BeginOutputReadLine();
        _p.BeginErrorReadLine();
    }

    /// <summary>Whether the program ends within 10 s.</summary>
    public bool Ends() => _p.WaitForExit(10000);

    /// <summary>Sends one command; returns its output (the echo included) up to the sentinel's echo,
    /// or up to the end of output when the game ends.</summary>
    public List<string> Send(string command, int timeoutSeconds = 120)
    {
        List<string> lines = new List<string>();
        if (_out.IsAddingCompleted && _out.Count == 0) return lines;
        _p.StandardInput.WriteLine(command);
        _p.StandardInput.WriteLine(Sentinel);
        _p.StandardInput.Flush();
        DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        while (true)
        {
            string line;
            try
            {
                if (!_out.TryTake(out line, TimeSpan.FromSeconds(1)))
                {
                    if (_out.IsCompleted) break;
                    if (DateTime.UtcNow > end) throw new XunitException("No answer to `" + command + "` in " + timeoutSeconds + " s\n" + Tail());
                    continue;
                }
            }
            catch (InvalidOperationException) { break; }
            if (line == "> " + Sentinel) break;
            if (DateTime.UtcNow > end || lines.Count > 100000)
                throw new XunitException("`" + command + "` does not end; output:\n" + string.Join("\n", lines.Take(40)) + "\n...\n" + string.Join("\n", lines.Skip(lines.Count - 40)));
            lines.Add(line);
            lock (_log) _log.Add(line);
        }
        return lines;
    }

    string Tail()
    {
        lock (_log) return string.Join("\n", _log.Skip(Math.Max(0, _log.Count - 60)));
    }

    /// <summary>Sends a command that must be accepted (no "!" refusal).</summary>
    public List<string> Do(string command)
    {
        List<string> lines = Send(command);
        string refusal = lines.FirstOrDefault(l => l.StartsWith("! "));
        if (refusal != null) throw new XunitException("`" + command + "` refused: " + refusal + "\nlast screen:\n" + Last);
        return lines;
    }

    public Screen Show() => Last = new Screen(Send("show"));
    public Game Wait(double seconds) { Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); return this; }
    public Game Type(string field, string text) { Do(("type " + field + " " + text).TrimEnd()); return this; }
    public Game Pick(string dropdown, int option) { Do("pick " + dropdown + " " + option); return this; }

    /// <summary>Clicks the usable control of that name (over that place, with that label); with a
    /// label it clicks by number from a fresh show.</summary>
    public Game Click(string name, string over = null, string label = null)
    {
        if (label == null)
        {
            Do("click " + name + (over != null ? "@" + over : ""));
            return this;
        }
        Control c = Show().Find(name, over, label) ?? throw new XunitException("No usable " + name + " \"" + label + "\"\n" + Last);
        Do("click " + c.N);
        return this;
    }

    /// <summary>Clicks the nth (from 0) usable control of that name, e.g. a row's button.</summary>
    public Game ClickNth(string name, int nth)
    {
        Do("click " + Show().All(name)[nth].N);
        return this;
    }

    /// <summary>Lets game time pass in steps until the screen satisfies the condition.</summary>
    public Screen WaitFor(Func<Screen, bool> condition, double maxSeconds, string what = "the expected screen", double step = 0.5)
    {
        for (double t = 0; ; t += step)
        {
            Screen s = Show();
            if (condition(s)) return s;
            if (t >= maxSeconds) throw new XunitException("After " + maxSeconds + " s no " + what + "; last screen:\n" + s + "\n--- output:\n" + Tail());
            Wait(step);
        }
    }

    // ------------------------------------------------------------------ flows a user goes through

    /// <summary>First start: waits for the register form, types the name and registers.</summary>
    public Screen Register(string name)
    {
        WaitFor(s => s.Usable("RegisterButton"), 15, "register form");
        Type("UsernameField", name).Click("RegisterButton");
        return WaitFor(s => s.Usable("PlayButton"), 15, "Play button");
    }

    /// <summary>Returning player: waits for Play, plays and closes the help panel when it opens.</summary>
    public Screen Play()
    {
        WaitFor(s => s.Usable("PlayButton"), 15, "Play button");
        Click("PlayButton");
        if (Show().Usable("HelpCloseButton")) Click("HelpCloseButton");
        return Show();
    }

    /// <summary>Clicks the action over the place until its question shows.</summary>
    public Screen NextQuestion(string place, double maxSeconds = 90)
    {
        for (int clicks = 0; clicks < 5; clicks++)
        {
            Screen s = WaitFor(x => x.IsQuestion || x.Usable("ActionUI", place), maxSeconds, "action over " + place);
            if (s.IsQuestion) return s;
            Click("ActionUI", place).Wait(0.5);
        }
        throw new XunitException("No question after 5 clicks on the action over " + place + "\n" + Show());
    }

    /// <summary>Answers the question shown (rightly or wrongly) and presses OK.</summary>
    public Screen Answer(bool correct, int language = 0)
    {
        Screen s = Show();
        foreach (string answer in Questions.Pick(s, correct, language))
        {
            Control c = s.Controls.First(x => (x.Name == "AnswerButton" || x.Name == "ImageAnswerButton") && x.Label == answer);
            Do("click " + c.N);
        }
        Click("OkButton");
        return Show();
    }

    /// <summary>A whole task at a department: its steps, then the dispose steps; returns the task panel.</summary>
    public Screen ServeTask(string department, params bool[] answers)
    {
        int departmentQuestions = department == "Oil" ? 2 : 1;
        for (int i = 0; i < answers.Length; i++)
        {
            NextQuestion(i < departmentQuestions ? department : "DisposeAreaALL");
            Answer(answers[i]);
        }
        return WaitFor(s => s.Usable("TaskOkButton"), 10, "task panel");
    }

    public void Dispose()
    {
        try
        {
            if (!_p.HasExited)
            {
                _p.StandardInput.WriteLine("quit");
                _p.StandardInput.Close();
                if (!_p.WaitForExit(5000)) _p.Kill(true);
            }
        }
        catch (Exception) { }
        _p.Dispose();
    }
}

/// <summary>The game's data (copied beside the build under Resources/): texts and questions.</summary>
public static class Questions
{
    static readonly string Res = Path.Combine(AppContext.BaseDirectory, "Resources");
    static readonly JsonArray All = JsonNode.Parse(File.ReadAllText(Path.Combine(Res, "Questions.json")))["Questions"].AsArray();
    static readonly Dictionary<string, string[]> Texts = File.ReadAllLines(Path.Combine(Res, "Texts.txt")).Skip(1)
        .Select(l => l.TrimEnd('\r').Split('\t')).Where(c => c.Length > 1).GroupBy(c => c[0].Trim())
        .ToDictionary(g => g.Key, g => g.Last().Skip(1).ToArray());

    /// <summary>The game's text for a key (English by default).</summary>
    public static string T(string key, int language = 0) => Texts[key][language];

    /// <summary>The question of that stage.</summary>
    public static JsonNode Of(string stage) => All.First(q => (string)q["Stage"] == stage);

    /// <summary>The answers to pick for the question on screen: all correct ones, or a wrong set of the same size.</summary>
    public static List<string> Pick(Screen s, bool correct, int language)
    {
        JsonNode q = All.FirstOrDefault(x => s.Has((string)x["Question"][language]))
            ?? throw new XunitException("No known question on screen:\n" + s);
        List<JsonNode> answers = q["Answers"].AsArray().ToList();
        List<string> right = answers.Where(a => (bool)a["Correct"]).Select(a => (string)a["Text"][language]).ToList();
        if (correct) return right;
        List<string> wrong = answers.Where(a => !(bool)a["Correct"]).Select(a => (string)a["Text"][language]).Take(1).ToList();
        return wrong.Concat(right.Skip(1)).ToList();
    }
}

/// <summary>CarMaintenance values as the save stores them, and save shortcuts.</summary>
public static class Save
{
    public const int Tire = 0, Oil = 1, CarWash = 2, GasPump = 3, Paint = 4, Battery = 5, BrakeFluid = 6, CoolingFluid = 7;

    /// <summary>The department's reputation entry (Reputation, QuestionsAnswered, QuestionsAnsweredCorrectly).</summary>
    public static JsonNode Rep(this JsonObject save, int department) =>
        save["Reputations"].AsArray().First(r => (int)r["Type"] == department);

    public static JsonNode Worker(this JsonObject save, string name) =>
        save["Workers"].AsArray().First(w => (string)w["Name"] == name);

    public static JsonArray Ints(params int[] values) => new JsonArray(values.Select(v => (JsonNode)v).ToArray());

    public static JsonArray Items(params (int id, int count)[] items) =>
        new JsonArray(items.Select(i => (JsonNode)new JsonObject { ["ItemSpecId"] = i.id, ["Count"] = i.count }).ToArray());

    public static JsonArray Waste(int department, int count) =>
        new JsonArray(Enumerable.Range(0, count).Select(_ => (JsonNode)new JsonObject { ["Material"] = department }).ToArray());

    public static JsonObject NewWorker(string name, int health, int expertise) =>
        new JsonObject { ["Name"] = name, ["Health"] = health, ["Expertise"] = expertise };
}
