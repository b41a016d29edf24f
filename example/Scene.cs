// Builds in code what the game's Unity scene holds: the world (service bays, roads, spawners, dispose
// areas, leak spots) and the canvas with every panel the UI scripts name. Missing art is blank:
// sprites, clips and materials are empty objects that only carry a name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene. Top-down layout (x, z): cars come from the main spawner at (-60, 0) along the entry
/// road z = 0, turn slowly north into their bay at z = 10 (bays at x = -35 + 10 i), back up a
/// little, then drive out north to their own exit lane (z = 37 for the first bay down to 16 for the
/// last) and east off the map, so no two paths cross. Pass-by cars use z = 0 (eastwards, main spawner) and
/// z = -8 (westwards, secondary spawner). Idle workers wait west of the bays, the shared dispose
/// area is east of them, oil leaks appear south of the roads.
/// </summary>
static class Scene
{
    /// <summary>
    /// Speed in units per second used to turn path lengths into durations in this file; at 10, a
    /// 25-unit leg takes 2.5 s.
    /// </summary>
    public const float CarSpeed = 10f;
    /// <summary>
    /// The z of the bay row; the back-up point (BayZ - 2 = 8) and the per-section dispose areas (4
    /// south, z = 6) are placed relative to it.
    /// </summary>
    const float BayZ = 10f;

    /// <summary>
    /// Array order fixes each section's bay index. Index i stands at x = -35 + 10 i and drives out
    /// on lane z = 16 + 3 (7 - i). So GasPump (0) is at x = -35 on lane 37, and CoolingFluid (7) is
    /// at x = 35 on lane 16. Roof looks sections up here by index, and MoveRestrictions gets one
    /// entry per element.
    /// </summary>
    public static readonly CarMaintenance[] Sections =
    {
        CarMaintenance.GasPump, CarMaintenance.Tire, CarMaintenance.Oil, CarMaintenance.CarWash,
        CarMaintenance.Paint, CarMaintenance.Battery, CarMaintenance.BrakeFluid, CarMaintenance.CoolingFluid,
    };

    /// <summary>World points a floating control stands over (departments, dispose area, leak spots).</summary>
    public static readonly List<KeyValuePair<string, Transform>> Anchors = new List<KeyValuePair<string, Transform>>();
    /// <summary>Anchors plus the idle spots: where a worker can be.</summary>
    public static readonly List<KeyValuePair<string, Transform>> Places = new List<KeyValuePair<string, Transform>>();
    /// <summary>
    /// Filled by Roof with the six roof objects given to UnlockedDepartmentsManager; GasPump and
    /// Battery get none in Build.
    /// </summary>
    public static readonly List<GameObject> Roofs = new List<GameObject>();
    /// <summary>Full-screen panels: while one is shown, what is drawn before it can't be seen or used.</summary>
    public static readonly List<GameObject> Blockers = new List<GameObject>();
    /// <summary>Names of the world-anchored UI roots (clones keep them, with "(Clone)").</summary>
    public static readonly HashSet<string> Floating = new HashSet<string> { "ActionUI", "CooldownUI", "UnlockUI", "CollectButton", "LeakStar" };

    /// <summary>
    /// Set at the very start of Build, before any button exists, because Btn copies its value into
    /// each button's UIButtonSound when the button is made.
    /// </summary>
    static AudioClip _click;
    /// <summary>
    /// The shared dispose area's transform, assigned in Build before the department loop;
    /// BuildDepartment reads it as the UI position of every dispose step, so building departments
    /// first would leave those positions null.
    /// </summary>
    static Transform _allArea;

    // ------------------------------------------------------------------ helpers

    public static Sprite Spr(string name)
    {
        // Each call makes a new object, so two calls with the same name give two distinct sprites
        // that share only their name.
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static Material Mat(string name)
    {
        return new Material(name);
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        // SetParent with worldPositionStays false and then localPosition means x, y, z are offsets
        // from the parent; with no parent they are world coordinates.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Created with a RectTransform so it can sit in canvas layout; the active flag only
        // decides whether it starts shown.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string key = null, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        if (key != null)
        {
            // Only keyed labels get SetMultilingualText; labels without a key keep the text passed
            // here, which is how value fields such as WealthText start at "0".
            t.gameObject.AddComponent<SetMultilingualText>().Key = key;
        }
        return t;
    }

    static Image Img(string name, Transform parent, string sprite = null, bool active = true)
    {
        Image i = Ui(name, parent, active).AddComponent<Image>();
        if (sprite != null)
        {
            i.sprite = Spr(sprite);
        }
        return i;
    }

    /// <summary>A button wired (as the scene's OnClick list) to target.method, with a label.</summary>
    static Button Btn(string name, Transform parent, Object target, string method, string key = null, string text = null, bool active = true)
    {
        // Method names are given as strings to the persistent listener, so renaming a handler on
        // the target type means updating the string in the call here.
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // With a null target no listener is added; the action, unlock, leak star, staff and answer
        // templates add their own component first and then wire it as the target themselves.
        if (target != null)
        {
            b.onClick.AddPersistentListener(target, method);
        }
        // Passing text "" with no key still creates the "Text" child; the leak star template
        // depends on that to find its RemainingClicks label.
        if (key != null || text != null)
        {
            Label("Text", go.transform, key, text ?? "");
        }
        // Every button built through Btn gets the click sound; since _click is read now, it must
        // already be set.
        go.AddComponent<UIButtonSound>().AudioClip = _click;
        return b;
    }

    static T Panel<T>(string name, Transform parent, bool active = false) where T : Component
    {
        // Panels start hidden unless active is passed as true; in Build only the start menu is
        // made shown.
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    static ScrollRect Scroll(string name, Transform parent, out RectTransform content)
    {
        ScrollRect s = Ui(name, parent).AddComponent<ScrollRect>();
        // The scroll view's content child, returned through out so callers can put rows or labels
        // inside it.
        content = Ui("Content", s.transform).GetComponent<RectTransform>();
        s.content = content;
        return s;
    }

    static CarPath Path(string name, Transform parent, FollowPathDirection dir, params Vector3[] points)
    {
        // Points are placed by world position, so parenting the path under a department or the
        // handler does not shift them.
        CarPath p = Obj(name, parent).AddComponent<CarPath>();
        p.Direction = dir;
        p.EaseType = iTween.EaseType.linear;
        // Only distances between consecutive given points are summed; the leg from wherever the
        // car stands to the first point is not counted. A single-point path therefore gets length
        // 0 and Duration 0, so every single-point path built here has its Duration set afterwards
        // by the caller.
        float length = 0;
        Vector3 last = Vector3.zero;
        for (int i = 0; i < points.Length; i++)
        {
            Transform pt = Obj("Point" + (i + 1), p.transform).transform;
            pt.position = points[i];
            p.Path.Add(pt);
            if (i > 0)
            {
                length += Vector3.Distance(last, points[i]);
            }
            last = points[i];
        }
        // Example: PassByPath1's points (0, 0, -8) and (-62, 0, -8) are 62 apart, giving 6.2 s
        // until BuildTraffic replaces it.
        p.Duration = length / CarSpeed;
        return p;
    }

    static void Anchor(string name, Transform t, bool forControls = true)
    {
        // The idle spots pass false: a worker can stand there but no floating control is ever
        // placed over them, so they go into Places only.
        if (forControls)
        {
            Anchors.Add(new KeyValuePair<string, Transform>(name, t));
        }
        Places.Add(new KeyValuePair<string, Transform>(name, t));
    }

    static SequenceStep Step(MaintenanceStage stage, Transform workerPosition, Transform uiPosition, string animation)
    {
        // Every step made here is a Standard question with a 5 s cooldown; only the stage, the two
        // positions and the animation vary.
        return new SequenceStep
        {
            Stage = stage,
            QuestionType = QuestionType.Standard,
            WorkerPosition = workerPosition,
            WorkerAnimation = animation,
            ActiveUiPosition = uiPosition,
            CooldownDuration = 5,
        };
    }

    static MaintenanceStage[] DepartmentStages(CarMaintenance s)
    {
        // Oil is the only section with two stages; BuildDepartment gives its second stage the
        // worker spot on the opposite side of the bay.
        switch (s)
        {
            case CarMaintenance.Tire: return new[] { MaintenanceStage.TiresChange1 };
            case CarMaintenance.Oil: return new[] { MaintenanceStage.OilCheckLevel, MaintenanceStage.OilExtractOil };
            case CarMaintenance.CarWash: return new[] { MaintenanceStage.CarwashWashing1 };
            case CarMaintenance.Paint: return new[] { MaintenanceStage.PaintPaintCar };
            case CarMaintenance.Battery: return new[] { MaintenanceStage.BatteryExtract };
            case CarMaintenance.BrakeFluid: return new[] { MaintenanceStage.BrakeFluidExtract };
            case CarMaintenance.CoolingFluid: return new[] { MaintenanceStage.CoolingFluidExtract };
            default: return new[] { MaintenanceStage.OilCheckLevel }; // the gas pump asks nothing
        }
    }

    static MaintenanceStage DisposeStage(CarMaintenance s)
    {
        // GasPump would also fall to the default, but BuildDepartment returns before it asks for a
        // dispose stage for that section.
        switch (s)
        {
            case CarMaintenance.Tire: return MaintenanceStage.TiresDispose1;
            case CarMaintenance.Oil: return MaintenanceStage.OilUsedOilStorage;
            case CarMaintenance.CarWash: return MaintenanceStage.CarwashWasteDispose1;
            case CarMaintenance.Paint: return MaintenanceStage.PaintDispose;
            case CarMaintenance.Battery: return MaintenanceStage.BatteryDispose1;
            case CarMaintenance.BrakeFluid: return MaintenanceStage.BrakeFluidPermStorage1;
            default: return MaintenanceStage.CoolingFluidPermStorage1;
        }
    }

    static ItemSpec Item(int id, string name, int price, ItemBonus bonus, float mult, params CarMaintenance[] types)
    {
        // The description key and icon name are derived from the item name: "ItemQuickTools" gives
        // "ItemQuickToolsDescription" and a sprite named "ItemQuickToolsIcon".
        return new ItemSpec
        {
            Id = id, Name = name, Description = name + "Description", Icon = Spr(name + "Icon"), Price = price,
            Bonus = bonus, BonusMultiplier = mult, AffectedTypes = new List<CarMaintenance>(types),
        };
    }

    // ------------------------------------------------------------------ the scene

    public static void Build()
    {
        // Must stay the first step of Build; every Btn call below copies this clip into its
        // button.
        _click = Clip("ButtonClick");

        // The camera sits 60 above (0, 10), centred over the bay row, and the 90° pitch makes it
        // look straight down onto the x/z layout.
        GameObject cam = Obj("Main Camera", null, 0, 60, 10);
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.AddComponent<Camera>();

        GameObject gmGo = Obj("GameManager", null);
        GameManager gm = gmGo.AddComponent<GameManager>();
        gm.ButtonClickAudioSource = gmGo.AddComponent<AudioSource>();
        gm.TestCoins = 1000;
        gm.RandomWorkerPositions = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            // i / 2 picks the column and i % 2 the row, so the spots land at (-50, 12), (-50, 15),
            // (-46, 12) and (-46, 15), west of the first bay at x = -35.
            Transform spot = Obj("IdleSpot" + (i + 1), gmGo.transform, -50 + 4 * (i / 2), 0, 12 + 3 * (i % 2)).transform;
            gm.RandomWorkerPositions.Add(spot);
            Anchor("IdleSpot" + (i + 1), spot, false);
        }
        gm.ItemsForShop = new List<ItemSpec>
        {
            Item(1, "ItemQuickTools", 100, ItemBonus.Time, 2f, CarMaintenance.Tire, CarMaintenance.Oil, CarMaintenance.CarWash,
                CarMaintenance.Paint, CarMaintenance.Battery, CarMaintenance.BrakeFluid, CarMaintenance.CoolingFluid),
            Item(2, "ItemAbsorbentPads", 150, ItemBonus.Waste, 0.5f, CarMaintenance.Oil, CarMaintenance.Paint,
                CarMaintenance.Battery, CarMaintenance.BrakeFluid, CarMaintenance.CoolingFluid),
            Item(3, "ItemServiceManual", 200, ItemBonus.Money, 1.5f, CarMaintenance.Tire, CarMaintenance.Oil,
                CarMaintenance.CarWash, CarMaintenance.Paint),
            Item(4, "ItemEcoCertificate", 250, ItemBonus.Reputation, 1.5f, CarMaintenance.Tire, CarMaintenance.CarWash,
                CarMaintenance.Paint, CarMaintenance.Battery, CarMaintenance.BrakeFluid, CarMaintenance.CoolingFluid),
        };
        gm.BonusToIcon = new List<BonusToIcon>();
        // One icon per bonus kind, named from the enum value; ItemBonus.Time, for example, gives a
        // sprite named "TimeBonus".
        foreach (ItemBonus bonus in new[] { ItemBonus.Reputation, ItemBonus.Time, ItemBonus.Waste, ItemBonus.Money })
        {
            gm.BonusToIcon.Add(new BonusToIcon { Bonus = bonus, Icon = Spr(bonus + "Bonus") });
        }

        GameObject staffGo = Obj("StaffManager", null);
        StaffManager staff = staffGo.AddComponent<StaffManager>();
        // The worker template is built once here, and StaffManager holds it.
        staff.WorkerPrefab = BuildWorkerPrefab();
        Obj("GameSparksManager", null).AddComponent<GameSparksManager>();
        Obj("QuestionsManager", null).AddComponent<QuestionsManager>();

        UnlockedDepartmentsManager udm = Obj("UnlockedDepartmentsManager", null).AddComponent<UnlockedDepartmentsManager>();

        // ---- canvas
        GameObject canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        UIManager ui = canvas.AddComponent<UIManager>();
        // The HUD and the world-anchored controls go under this panel. The full-screen panels are
        // added directly to the canvas after it, so they are drawn over everything in it.
        GameObject disableable = Ui("DisableableObjectsPanel", canvas.transform);
        disableable.AddComponent<CanvasGroup>();
        ui.DisableableObjectsPanel = disableable;
        Transform dis = disableable.transform;

        // Built first under dis, so these templates are drawn beneath the collect buttons, leak
        // stars and HUD added to dis later.
        BuildWorldUiTemplates(ui, dis);

        // Shared dispose area and its collect button (usable once something is stored).
        GameObject allGo = Obj("DisposeAreaALL", null, 50, 0, BayZ);
        DisposeAreaALL all = allGo.AddComponent<DisposeAreaALL>();
        all.Capacity = 10;
        all.RandomDisposePositions = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            // The alternating x and the i < 2 split give the four corners (-3, -2), (3, -2), (-3,
            // 2) and (3, 2) around the area. In world terms that is x 47 or 53 and z 8 or 12.
            all.RandomDisposePositions.Add(Obj("DisposeSpot" + (i + 1), allGo.transform, i % 2 == 0 ? -3 : 3, 0, i < 2 ? -2 : 2).transform);
        }
        all.ButtonCollectMaterialsPosition = allGo.transform;
        // Assigned here, before the department loop, which reads it.
        _allArea = allGo.transform;
        // Wired to UIManager and made non-interactable at first; the capacity fill image sits
        // inside the button.
        Button collect = Btn("CollectButton", dis, ui, "OnCollectMaterialsButtonClicked", "CollectLabel");
        collect.interactable = false;
        all.CollectMaterialsButton = collect.gameObject;
        all.CapacityImage = Img("CapacityFill", collect.transform);
        gm.DisposeAreaALL = all;

        // ---- departments, their dispose areas and the roofs
        GameObject departments = Obj("Departments", null);
        for (int i = 0; i < Sections.Length; i++)
        {
            // i is both the section's place in Sections and its bay index, so Roof, which looks
            // the index up again by section, finds the same bay.
            BuildDepartment(Sections[i], i, departments.transform, dis);
        }
        // Added after the loop, so in Anchors and Places the shared dispose area follows the eight
        // departments. Places also begins with the four idle spots added earlier.
        Anchor("DisposeAreaALL", allGo.transform);
        GameObject roofs = udm.gameObject;
        // Each roof stands 4 above its bay's centre as a child of the UnlockedDepartmentsManager
        // object.
        udm.OilRoof = Roof("OilRoof", CarMaintenance.Oil, roofs.transform);
        udm.TiresRoof = Roof("TiresRoof", CarMaintenance.Tire, roofs.transform);
        udm.BrakeFluidRoof = Roof("BrakeFluidRoof", CarMaintenance.BrakeFluid, roofs.transform);
        udm.CoolingFluidRoof = Roof("CoolingFluidRoof", CarMaintenance.CoolingFluid, roofs.transform);
        udm.CarwashRoof = Roof("CarwashRoof", CarMaintenance.CarWash, roofs.transform);
        udm.PaintRoof = Roof("PaintRoof", CarMaintenance.Paint, roofs.transform);

        // ---- leaks
        GameObject leaksGo = Obj("LeaksManager", null);
        LeaksManager leaks = leaksGo.AddComponent<LeaksManager>();
        leaks.LeakPositions = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            // Three spots at x = -25, 0 and 25 on z = -16, south of the westbound road at z = -8.
            Transform spot = Obj("LeakSpot" + (i + 1), leaksGo.transform, -25 + 25 * i, 0, -16).transform;
            leaks.LeakPositions.Add(spot);
            Anchor("LeakSpot" + (i + 1), spot);
        }
        leaks.LeakPrefab = Engine.CreatePrefab("OilLeak").AddComponent<OilLeak>();
        GameObject starParent = Ui("LeakStars", dis);
        leaks.LeakStarParent = starParent.transform;
        // A hidden template built with no target and an empty label, so a Text child exists.
        // UILeakStar is added next and then wired, since the listener needs the component as its
        // target.
        Button star = Btn("LeakStar", starParent.transform, null, null, null, "", false);
        UILeakStar leakStar = star.gameObject.AddComponent<UILeakStar>();
        star.onClick.AddPersistentListener(leakStar, "OnClick");
        // The true argument includes inactive children, which is needed because the template was
        // built inactive.
        leakStar.RemainingClicks = star.GetComponentInChildren<Text>(true);
        leaks.LeakStarPrefab = leakStar;
        gm.LeaksManager = leaks;

        // ---- traffic
        BuildTraffic();

        // ---- HUD and panels (drawn in this order; later ones lie over earlier ones)
        BuildHud(ui, dis);
        // The start menu is built after the HUD and before the other panels, so the panels from
        // BuildPanels lie over it.
        BuildStartMenu(ui, canvas.transform, gm);
        BuildPanels(ui, canvas.transform);
    }

    static GameObject Roof(string name, CarMaintenance section, Transform parent)
    {
        // IndexOf gives the section's bay index; all six callers pass sections that are in
        // Sections.
        Vector3 bay = BayPosition(System.Array.IndexOf(Sections, section));
        GameObject roof = Obj(name, parent, bay.x, 4, bay.z);
        Roofs.Add(roof);
        return roof;
    }

    static Vector3 BayPosition(int i)
    {
        // i = 0 gives (-35, 0, 10) and i = 7 gives (35, 0, 10), 10 apart.
        return new Vector3(-35 + 10 * i, 0, BayZ);
    }

    static Worker BuildWorkerPrefab()
    {
        GameObject root = Engine.CreatePrefab("Worker");
        Worker w = root.AddComponent<Worker>();
        w.Animation = root.AddComponent<Animation>();
        // Workers move through a NavMeshAgent at speed 8.
        root.AddComponent<NavMeshAgent>().speed = 8;
        w.UniformRenderer = Obj("Body", root.transform).AddComponent<SkinnedMeshRenderer>();
        // Four uniform materials are handed to the Worker along with the body renderer they belong
        // to.
        w.AllUniformMaterials = new List<Material> { Mat("UniformJack"), Mat("UniformBill"), Mat("UniformMark"), Mat("UniformSam") };
        return w;
    }

    static void BuildWorldUiTemplates(UIManager ui, Transform dis)
    {
        // Action marker over a bay or a worker: one click sends the worker, the next asks the question.
        Button action = Btn("ActionUI", dis, null, null, "ServiceLabel", null, false);
        UIActionScreenSpace actionUi = action.gameObject.AddComponent<UIActionScreenSpace>();
        action.onClick.AddPersistentListener(actionUi, "OnClicked");
        ui.ActionUI = actionUi;

        // The cooldown marker is not a button; it only carries a fill image for UICooldown to
        // drive.
        GameObject cooldownGo = Ui("CooldownUI", dis, false);
        UICooldown cooldown = cooldownGo.AddComponent<UICooldown>();
        cooldown.ProgressImage = Img("CooldownFill", cooldownGo.transform);
        ui.CooldownUI = cooldown;

        Button unlock = Btn("UnlockUI", dis, null, null, "UnlockLabel", null, false);
        UIUnlockDepartmentSceenSpaceUI unlockUi = unlock.gameObject.AddComponent<UIUnlockDepartmentSceenSpaceUI>();
        unlock.onClick.AddPersistentListener(unlockUi, "OnClicked");
        unlockUi.DepartmentName = Label("DepartmentName", unlock.transform);
        unlockUi.DepartmentIcon = Img("DepartmentIcon", unlock.transform);
        ui.UnlockUI = unlockUi;
    }

    static void BuildDepartment(CarMaintenance section, int i, Transform parent, Transform dis)
    {
        // The enum name prefixes every object of the department and its icon: Oil gives "OilIcon",
        // "OilTurnIn", "OilDisposeArea" and so on.
        string name = section.ToString();
        Vector3 bay = BayPosition(i);
        GameObject go = Obj(name, parent, bay.x, bay.y, bay.z);
        Department dep = go.AddComponent<Department>();
        dep.Type = section;
        dep.DepartmentIcon = Spr(name + "Icon");
        Anchor(name, go.transform);

        // Lanes step 3 units north for each bay further west. A car from bay j east of bay i only
        // drives north to lane_j, which is below lane_i, so it never reaches the lane bay i's cars
        // use eastwards. Bay 0 uses z = 37 and bay 7 uses z = 16.
        float lane = 16 + 3 * (Sections.Length - 1 - i);
        // In: along the road from the spawn point, then a slow turn into the bay (another ease, so
        // another move: a car close behind waits at the corner until it is clear).
        CarPath park = Path(name + "TurnIn", go.transform, FollowPathDirection.Forward, bay);
        park.EaseType = iTween.EaseType.easeInOutQuad;
        // A fixed 3 s for the 10-unit turn from (x, 0, 0) to (x, 0, 10), where CarSpeed alone
        // would give 1 s.
        park.Duration = 3;
        dep.PathIn = new List<CarPath>
        {
            Path(name + "Road", go.transform, FollowPathDirection.Forward, new Vector3(bay.x, 0, 0)),
            park,
        };
        // Reverses 2 units from the bay to (x, 0, 8); the single point gives Duration 0, so the
        // next line sets it.
        CarPath back = Path(name + "BackUp", go.transform, FollowPathDirection.Backwards, new Vector3(bay.x, 0, BayZ - 2));
        back.Duration = 1; // reversing is slow
        dep.PathOut = new List<CarPath>
        {
            back,
            Path(name + "DriveOff", go.transform, FollowPathDirection.Forward, new Vector3(bay.x, 0, lane), new Vector3(62, 0, lane)),
        };
        // The road leg starts at the spawn point.
        dep.PathIn[0].Duration = (bay.x + 60) / CarSpeed;
        // Counts the leg from the back-up point at z = BayZ - 2 up to the lane, plus the run east
        // to x = 62. For bay 0 that is (37 - 8) + (62 + 35) = 126 units, or 12.6 s, where Path had
        // counted only the 97 units between its own two points. The road leg above similarly
        // covers from x = -60 to bay.x: 25 units, 2.5 s for bay 0.
        dep.PathOut[1].Duration = (lane - BayZ + 2 + 62 - bay.x) / CarSpeed;

        dep.Steps = new List<SequenceStep>();
        MaintenanceStage[] stages = DepartmentStages(section);
        for (int s = 0; s < stages.Length; s++)
        {
            // The first stage's worker stands 2.5 east of the bay centre, and any later stage's
            // worker 2.5 west; each step's UI spot is 2 north of the centre.
            Transform workerSpot = Obj("WorkerSpot" + (s + 1), go.transform, s == 0 ? 2.5f : -2.5f, 0, 0).transform;
            Transform uiSpot = Obj("UiSpot" + (s + 1), go.transform, 0, 0, 2).transform;
            // GasPump steps play "fueling"; every other section's steps play "working".
            dep.Steps.Add(Step(stages[s], workerSpot, uiSpot, section == CarMaintenance.GasPump ? "fueling" : "working"));
        }

        if (section == CarMaintenance.GasPump)
        {
            // GasPump gets no dispose area, collect button or dispose step.
            return;
        }
        // The section's own dispose area: it holds the dispose steps DisposeAreaALL runs.
        GameObject areaGo = Obj(name + "DisposeArea", go.transform, 0, 0, -4);
        // The area sits 4 south of its bay, at world z = 6, and its one dispose position is the
        // area itself.
        DisposeArea area = areaGo.AddComponent<DisposeArea>();
        area.Type = section;
        area.Capacity = 10;
        area.RandomDisposePositions = new List<Transform> { areaGo.transform };
        area.ButtonCollectMaterialsPosition = areaGo.transform;
        // No target is given, so no OnClick listener is added here; the button goes under dis with
        // the other world-anchored controls.
        Button areaButton = Btn(name + "DisposeCollectButton", dis, null, null, "CollectLabel");
        area.CollectMaterialsButton = areaButton.gameObject;
        area.CapacityImage = Img(name + "DisposeFill", areaButton.transform);
        area.CollectMaterialsImage = Img("CollectImage", areaButton.transform).gameObject;
        area.TypeToSteps = new List<MaintenanceTypeToSteps>
        {
            new MaintenanceTypeToSteps
            {
                // One mapping, for the area's own section. Its single step has no worker position,
                // and its UI stands over the shared dispose area through _allArea.
                Type = section,
                Steps = new List<SequenceStep> { Step(DisposeStage(section), null, _allArea, "disposing") },
            },
        };
    }

    static void BuildTraffic()
    {
        // Car prefab: layer 8 (a new or exiting car); the main spawner turns service cars to 10.
        GameObject root = Engine.CreatePrefab("Car");
        root.layer = 8;
        Car car = root.AddComponent<Car>();
        CarPath own = root.AddComponent<CarPath>();
        own.CheckForErrors = false; // the car's own path is filled at run time
        SphereCollider body = root.AddComponent<SphereCollider>();
        // The body and every bumper are trigger spheres, so cars detect overlaps rather than
        // pushing each other.
        body.radius = 1.2f;
        body.isTrigger = true;
        // The obstacle starts disabled on the template.
        root.AddComponent<NavMeshObstacle>().enabled = false;
        car.BodyRenderer = Obj("Body", root.transform).AddComponent<MeshRenderer>();
        car.BodyRenderer.material = Mat("CarPaint");
        car.AvailableBodyColors = new List<Color> { Color.red, Color.blue, Color.white, Color.black, Color.yellow, Color.green };
        car.TimeToWaitBeforeLeave = 40;
        // The big bumpers sit 2.5 ahead of or behind the centre with radius 1, so they reach 3.5
        // out. The small ones sit at 1.8 with radius 0.5, reaching 2.3. Each is linked to its car
        // in the lines below.
        car.FrontBigBumper = Bumper<FrontBigBumpCollider>("FrontBig", root, 2.5f, 1f);
        car.FrontSmallBumper = Bumper<FrontSmallBumpCollider>("FrontSmall", root, 1.8f, 0.5f);
        car.BackBigBumper = Bumper<BackBigBumpCollider>("BackBig", root, -2.5f, 1f);
        car.BackSmallBumper = Bumper<BackSmallBumpCollider>("BackSmall", root, -1.8f, 0.5f);
        car.FrontBigBumper.Car = car;
        car.FrontSmallBumper.Car = car;
        car.BackBigBumper.Car = car;
        car.BackSmallBumper.Car = car;

        GameObject mainGo = Obj("MainCarSpawner", null, -60, 0, 0);
        // LookRotation(Vector3.right) turns the spawner to face east along the entry road; the
        // secondary spawner below faces west.
        mainGo.transform.rotation = Quaternion.LookRotation(Vector3.right);
        MainCarSpawner main = mainGo.AddComponent<MainCarSpawner>();
        main.CarPrefab = car;
        // The main spawner spawns every 1.5 s and the secondary every 6 s.
        main.SpawnInterval = 1.5f;
        // A car may not set off for a bay while the bay's last car is still driving out.
        main.MoveRestrictions = new List<MoveRestriction>();
        foreach (CarMaintenance s in Sections)
        {
            // One rule per section, eight in all. Entering section s is restricted by a car
            // exiting the same section s, and no rule ties two different sections together.
            main.MoveRestrictions.Add(new MoveRestriction
            {
                Section = s, MoveDirection = MoveDirection.Entering,
                Restrictions = new List<Restriction> { new Restriction { Section = s, MoveDirection = MoveDirection.Exiting } },
            });
        }

        GameObject secondGo = Obj("SecondaryCarSpawner", null, 60, 0, -8);
        secondGo.transform.rotation = Quaternion.LookRotation(Vector3.left);
        SecondaryCarSpawner second = secondGo.AddComponent<SecondaryCarSpawner>();
        second.CarPrefab = car;
        second.SpawnInterval = 6;

        GameObject handlerGo = Obj("PathHandler", null);
        PathHandler handler = handlerGo.AddComponent<PathHandler>();
        handler.PassByPath1 = Path("PassByPath1", handlerGo.transform, FollowPathDirection.Forward, new Vector3(0, 0, -8), new Vector3(-62, 0, -8));
        // The duration covers the secondary spawner's whole run from x = 60 to x = -62, which is
        // 122 units or 12.2 s, replacing the 6.2 s Path computed from its two points.
        handler.PassByPath1.Duration = 122 / CarSpeed;
        handler.PassByPath2 = Path("PassByPath2", handlerGo.transform, FollowPathDirection.Forward, new Vector3(0, 0, 0), new Vector3(62, 0, 0));
        // The same 122 units for the main spawner's eastbound run from x = -60 to x = 62.
        handler.PassByPath2.Duration = 122 / CarSpeed;

        // Crossed by every car leaving the main spawn point; a car waiting there doesn't touch it.
        GameObject trigger = Obj("SpawnPointTrigger", null, -52, 0, 0);
        // Layer 13 keeps the trigger apart from cars (layer 8) and bumpers (layer 12).
        trigger.layer = 13;
        SphereCollider tc = trigger.AddComponent<SphereCollider>();
        // The sphere spans x = -53 to -51 on the entry road, 7 to 9 units east of the main spawn
        // point at x = -60.
        tc.radius = 1;
        tc.isTrigger = true;
    }

    static T Bumper<T>(string name, GameObject car, float ahead, float radius) where T : Component
    {
        GameObject go = Obj(name, car.transform, 0, 0, ahead);
        // Every bumper is on layer 12. The offset runs along the car's local z, so a negative
        // value places the bumper behind the car.
        go.layer = 12;
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = true;
        return go.AddComponent<T>();
    }

    static void BuildHud(UIManager ui, Transform dis)
    {
        UIMainBar bar = Ui("MainBar", dis).AddComponent<UIMainBar>();
        bar.SoundSource = bar.gameObject.AddComponent<AudioSource>();
        bar.WealthIncreasing = Clip("WealthIncreasing");
        Label("WealthLabel", bar.transform, "WealthLabel");
        // Value labels carry no key, so they show "0" until the bar updates them.
        bar.WealthText = Label("WealthText", bar.transform, null, "0");
        Label("ReputationLabel", bar.transform, "ReputationLabel");
        bar.ReputationText = Label("ReputationText", bar.transform, null, "0");
        UIStaffPanel staff = Ui("StaffPanel", bar.transform).AddComponent<UIStaffPanel>();
        staff.StaffParent = Ui("StaffList", staff.transform).GetComponent<RectTransform>();
        // A hidden, unwired template for one staff entry; UIStaffButton is added and wired next,
        // and the template goes to StaffPrefab.
        Button staffButton = Btn("StaffButton", staff.transform, null, null, null, null, false);
        UIStaffButton staffUi = staffButton.gameObject.AddComponent<UIStaffButton>();
        staffButton.onClick.AddPersistentListener(staffUi, "OnClicked");
        staffUi.StaffName = Label("StaffName", staffButton.transform);
        // The arrow image starts hidden.
        staffUi.Arrow = Img("Arrow", staffButton.transform, "Arrow", false).gameObject;
        staff.StaffPrefab = staffUi;
        Button buy = Btn("BuyWorkerButton", staff.transform, null, null, "HireWorkerLabel");
        // The UIBuyNewWorkerButton component is added inline so it can be the listener target.
        buy.onClick.AddPersistentListener(buy.gameObject.AddComponent<UIBuyNewWorkerButton>(), "OnClicked");
        staff.BuyNewWorkerButton = buy.gameObject;
        bar.StaffPanel = staff;
        ui.MainBar = bar;

        GameObject top = Ui("TopBar", dis);
        Btn("ShopButton", top.transform, ui, "OnMoneyButtonClicked", "ShopLabel");
        Btn("StorageButton", top.transform, ui, "OnStorageButtonClicked", "StorageLabel");
        // The top-bar buttons call methods on UIManager given by name.
        Btn("LeaderboardButton", top.transform, ui, "ShowLeaderboardUI", "LeaderboardLabel");
        Btn("HelpButton", top.transform, ui, "OnHelpButtonClicked", "HelpLabel");
        Btn("MenuButton", top.transform, ui, "ShowGameMenu", "MenuLabel");
        UIReputationPerDepartment rep = Ui("ReputationPanel", top.transform).AddComponent<UIReputationPerDepartment>();
        Button open = Btn("ReputationButton", rep.transform, rep, "OnOpenCloseButtonClicked", "ReputationPerDepartmentLabel");
        rep.ImageOpen = Img("ImageOpen", open.transform, "Open").gameObject;
        rep.ImageClose = Img("ImageClose", open.transform, "Close").gameObject;
        // The per-department list starts hidden, while the open and close images sit on the toggle
        // button.
        rep.ReputationsPanel = Ui("ReputationsPanel", rep.transform, false);
        Transform list = rep.ReputationsPanel.transform;
        Label("TotalLabel", list, "TotalLabel");
        rep.TotalReputationAmount = Label("TotalReputationAmount", list);
        // Seven rows, one per section except GasPump. Each row pairs a keyed name label with the
        // value label returned; "Tire", for example, gives TireLabel and TireReputation.
        rep.TireReputation = DepartmentRow(list, "Tire");
        rep.OilReputation = DepartmentRow(list, "Oil");
        rep.WashReputation = DepartmentRow(list, "CarWash");
        rep.PaintReputation = DepartmentRow(list, "Paint");
        rep.BatteryReputation = DepartmentRow(list, "Battery");
        rep.BrakeFluidReputation = DepartmentRow(list, "BrakeFluid");
        rep.CoolingFluidReputation = DepartmentRow(list, "CoolingFluid");
        ui.ReputationPanel = rep;
        ui.TopBar = top;
    }

    static Text DepartmentRow(Transform parent, string section, string suffix = "Reputation")
    {
        // The section name doubles as the translation key of the name label.
        Label(section + "Label", parent, section);
        return Label(section + suffix, parent);
    }

    static void BuildStartMenu(UIManager ui, Transform canvas, GameManager gm)
    {
        // The only panel built shown, and a blocker, so the start menu covers what was drawn
        // before it.
        UIStartMenu menu = Panel<UIStartMenu>("StartMenu", canvas, true);
        Transform m = menu.transform;
        Blockers.Add(menu.gameObject);
        menu.InformationPanel = Ui("InformationPanel", m, false);
        menu.InformationText = Label("InformationText", menu.InformationPanel.transform);
        menu.LoginRegisterPanel = Ui("LoginRegisterPanel", m).AddComponent<CanvasGroup>();
        Transform login = menu.LoginRegisterPanel.transform;
        Label("UsernameLabel", login, "UsernameLabel");
        GameObject field = Ui("UsernameField", login);
        field.AddComponent<Image>();
        menu.UsernameField = field.AddComponent<InputField>();
        menu.UsernameText = Label("UsernameText", field.transform);
        // Points the field at its label so typed text is shown there.
        menu.UsernameField.textComponent = menu.UsernameText;
        // On Unity's InputField, a characterLimit of 0 means no limit.
        menu.UsernameField.characterLimit = 0;
        menu.RegisterButton = Btn("RegisterButton", login, menu, "OnRegisterButtonClicked", "RegisterLabel");
        // Play and Resume start hidden, while Register is shown.
        menu.PlayButton = Btn("PlayButton", login, menu, "OnPlayButtonClicked", "PlayLabel", null, false);
        menu.ResumeGameButton = Btn("ResumeButton", login, menu, "OnResumeGameButtonClicked", "ResumeLabel", null, false);
        Label("LanguageLabel", m, "LanguageLabel");
        GameObject dropGo = Ui("LanguageDropdown", m);
        dropGo.AddComponent<Image>();
        menu.LanguageDropdown = dropGo.AddComponent<Dropdown>();
        // Options follow the Language enum's declaration order, so option n is the nth name.
        foreach (string lang in System.Enum.GetNames(typeof(Language)))
        {
            menu.LanguageDropdown.options.Add(new Dropdown.OptionData(lang));
        }
        menu.LanguageDropdown.onValueChanged.AddPersistentListener(menu, "OnLanguageSelected");
        Label("SoundLabel", m, "SoundLabel");
        Button sound = Btn("SoundButton", m, menu, "OnSoundButtonClicked");
        menu.SoundImage = sound.GetComponent<Image>();
        menu.SoundOn = Spr("SoundOn");
        menu.SoundOff = Spr("SoundOff");
        // The sound button starts with the SoundOn sprite.
        menu.SoundImage.sprite = menu.SoundOn;
        Btn("QuitButton", m, menu, "OnQuitGameClicked", "QuitLabel");
        // The text object is placed in the start menu but handed to the GameManager, not to the
        // menu.
        gm.LegislationText = Label("LegislationText", m, null,
            "EU waste law (the Waste Framework Directive 2008/98/EC): used oil, old batteries, brake fluid and coolant are "
            + "hazardous waste. Keep them sealed and apart, never pour them away, and hand them only to an authorised "
            + "collector. Old tyres must not go to landfill.").gameObject;
        ui.StartMenuPanel = menu;
    }

    static void BuildPanels(UIManager ui, Transform canvas)
    {
        // Help
        GameObject help = Ui("HelpPanel", canvas, false);
        // Built with Ui plus an Image rather than Panel, so UIHelpPanel is added on the
        // close-button line, where it also serves as the listener target.
        help.AddComponent<Image>();
        Label("HelpLabel", help.transform, "HelpLabel");
        Label("HelpText", help.transform, "HelpText");
        Btn("HelpCloseButton", help.transform, help.AddComponent<UIHelpPanel>(), "OnCloseClicked", "CloseLabel");
        ui.HelpPanel = help;

        // Built before the other full-screen panels, so those are drawn over it.
        ui.SequencePanel = BuildSequence(canvas);

        // Staff card: name, expertise and health drawn as bars (their horizontal scale).
        UIStaffCharacteristics card = Panel<UIStaffCharacteristics>("StaffCard", canvas);
        // Header holds the staff member's name.
        card.Header = Label("Header", card.transform);
        Label("ExpertiseLabel", card.transform, "ExpertiseLabel");
        card.Expertise = Img("ExpertiseBar", card.transform);
        Label("HealthLabel", card.transform, "HealthLabel");
        card.Health = Img("HealthBar", card.transform);
        ui.StaffCharacteristicsPanel = card;

        // Shop
        UIShop shop = Panel<UIShop>("ShopPanel", canvas);
        Transform s = shop.transform;
        Label("ShopLabel", s, "ShopLabel");
        // Changing the department calls OnSelectedDepartmentChange on the shop.
        shop.DepartmentSelection = Ui("DepartmentSelection", s).AddComponent<Dropdown>();
        shop.DepartmentSelection.onValueChanged.AddPersistentListener(shop, "OnSelectedDepartmentChange");
        shop.SelectedItemText = Label("SelectedItemText", s);
        RectTransform shopRows;
        shop.Scroll = Scroll("Scroll", s, out shopRows);
        shop.ItemParent = shopRows;
        // A hidden row template handed to ItemPrefab; rows belong under ItemParent, the scroll
        // content.
        GameObject row = Ui("ShopItem", s, false);
        UIShopItem shopItem = row.AddComponent<UIShopItem>();
        shopItem.ItemImage = Img("ItemImage", row.transform);
        shopItem.NameText = Label("NameText", row.transform);
        shopItem.Description = Label("Description", row.transform);
        shopItem.PriceText = Label("PriceText", row.transform);
        shopItem.BonusImage = Img("BonusImage", row.transform);
        shopItem.MultiplierAmount = Label("MultiplierAmount", row.transform);
        // The minus and plus buttons carry literal text, not translation keys.
        Btn("MinusButton", row.transform, shopItem, "OnMinusButtonClicked", null, "-");
        shopItem.ItemCount = Label("ItemCount", row.transform);
        Btn("PlusButton", row.transform, shopItem, "OnPlusButtonClicked", null, "+");
        shop.ItemPrefab = shopItem;
        Label("TotalLabel", s, "TotalLabel");
        shop.TotalCost = Label("TotalCost", s, null, "0");
        shop.BuyButton = Btn("BuyButton", s, shop, "OnBuyButtonClicked", "BuyLabel");
        Btn("CancelButton", s, shop, "OnCancelButtonClicked", "CancelLabel");
        ui.ShopPanel = shop;

        // Storage
        UIStorage storage = Panel<UIStorage>("StoragePanel", canvas);
        Transform st = storage.transform;
        Label("StorageLabel", st, "StorageLabel");
        storage.DepartmentSelection = Ui("DepartmentSelection", st).AddComponent<Dropdown>();
        storage.DepartmentSelection.onValueChanged.AddPersistentListener(storage, "OnSelectedDepartmentChange");
        storage.SelectedItemText = Label("SelectedItemText", st);
        RectTransform storageRows;
        storage.Scroll = Scroll("Scroll", st, out storageRows);
        storage.ItemParent = storageRows;
        // Same row-template layout as the shop, minus price and count buttons.
        GameObject srow = Ui("StorageItem", st, false);
        UIStorageItem storageItem = srow.AddComponent<UIStorageItem>();
        storageItem.ItemImage = Img("ItemImage", srow.transform);
        storageItem.NameText = Label("NameText", srow.transform);
        storageItem.DescriptionText = Label("DescriptionText", srow.transform);
        storageItem.BonusImage = Img("BonusImage", srow.transform);
        storageItem.MultiplierAmount = Label("MultiplierAmount", srow.transform);
        storageItem.ItemCount = Label("ItemCount", srow.transform);
        storage.ItemPrefab = storageItem;
        Btn("CloseButton", st, storage, "OnCloseButtonClicked", "CloseLabel");
        ui.StoragePanel = storage;

        // Leaderboard, with its search pop-up
        UILeaderboard board = Panel<UILeaderboard>("LeaderboardPanel", canvas);
        Transform b = board.transform;
        Label("LeaderboardLabel", b, "LeaderboardLabel");
        RectTransform boardRows;
        board.Scroll = Scroll("Scroll", b, out boardRows);
        board.ItemParent = boardRows;
        // A hidden leaderboard row built as a button, wired to its own UILeaderboardItem.
        Button lrow = Btn("LeaderboardItem", b, null, null, null, null, false);
        UILeaderboardItem boardItem = lrow.gameObject.AddComponent<UILeaderboardItem>();
        lrow.onClick.AddPersistentListener(boardItem, "OnClicked");
        boardItem.Rank = Label("Rank", lrow.transform);
        boardItem.Username = Label("Username", lrow.transform);
        boardItem.Reputation = Label("Reputation", lrow.transform);
        board.ItemPrefab = boardItem;
        Btn("SearchButton", b, board, "OnSearchQuestionmarkClicked", "SearchLabel");
        Btn("LeaderboardCloseButton", b, board, "OnCloseButtonClicked", "CloseLabel");
        // The search pop-up starts hidden; its input field and search button sit inside it.
        board.SearchUser = Ui("SearchUser", b, false);
        GameObject search = Ui("SearchField", board.SearchUser.transform);
        search.AddComponent<Image>();
        board.UsernameInputField = search.AddComponent<InputField>();
        board.UsernameToSearch = Label("SearchText", search.transform);
        board.UsernameInputField.textComponent = board.UsernameToSearch;
        Btn("SearchUserButton", board.SearchUser.transform, board, "OnSearchUserClicked", "SearchLabel");
        ui.LeaderboardPanel = board;

        // A player's profile (opened from the leaderboard)
        UIPlayerProfile profile = Panel<UIPlayerProfile>("PlayerProfilePanel", canvas);
        Transform p = profile.transform;
        Label("ProfileLabel", p, "ProfileLabel");
        profile.PlayerName = Label("PlayerName", p);
        Label("ReputationLabel", p, "ReputationLabel");
        profile.Reputation = Label("Reputation", p);
        Label("CorrectAnswersLabel", p, "CorrectAnswersLabel");
        // Each section gets a reputation row and a questions label named with the "Questions"
        // suffix, e.g. TireQuestions.
        profile.TireReputation = DepartmentRow(p, "Tire");
        profile.TireQuestions = Label("TireQuestions", p);
        profile.ChangeOilReputation = DepartmentRow(p, "Oil");
        profile.ChangeOilQuestions = Label("OilQuestions", p);
        profile.CarwashReputation = DepartmentRow(p, "CarWash");
        profile.CarwashQuestions = Label("CarWashQuestions", p);
        profile.PaintReputation = DepartmentRow(p, "Paint");
        profile.PaintQuestions = Label("PaintQuestions", p);
        profile.BatteryReputation = DepartmentRow(p, "Battery");
        profile.BatteryQuestions = Label("BatteryQuestions", p);
        profile.BrakeFluidReputation = DepartmentRow(p, "BrakeFluid");
        profile.BrakeFluidQuestions = Label("BrakeFluidQuestions", p);
        profile.CoolingFluidReputation = DepartmentRow(p, "CoolingFluid");
        profile.CoolingFluidQuestions = Label("CoolingFluidQuestions", p);
        Btn("ProfileCloseButton", p, profile, "OnCloseButtonClicked", "CloseLabel");
        ui.PlayerProfilePanel = profile;

        // Task results
        UITaskCompleted task = Panel<UITaskCompleted>("TaskCompletedPanel", canvas);
        Transform t = task.transform;
        Label("TaskCompletedLabel", t, "TaskCompletedLabel");
        Label("WealthLabel", t, "WealthLabel");
        task.WealthText = Label("WealthText", t);
        Label("ReputationLabel", t, "ReputationLabel");
        task.ReputationText = Label("ReputationText", t);
        // A separate label is kept for the case where reputation is at its maximum.
        task.ReputationMaxedText = Label("ReputationMaxedText", t);
        Label("WasteLabel", t, "WasteLabel");
        task.WasteGeneratedText = Label("WasteGeneratedText", t);
        Label("CorrectAnswersLabel", t, "CorrectAnswersLabel");
        task.CorrectAnswersText = Label("CorrectAnswersText", t);
        Btn("TaskOkButton", t, task, "OnAcceptButtonClicked", "OkLabel");
        ui.TaskCompletedPanel = task;

        // Image viewer (full screen)
        UIImageViewer viewer = Panel<UIImageViewer>("ImageViewerPanel", canvas);
        // The full-screen image is drawn under the close button added after it.
        viewer.Image = Img("Image", viewer.transform);
        Btn("ImageViewerCloseButton", viewer.transform, viewer, "OnCloseButtonClicked", "CloseLabel");
        ui.ImageViewerPanel = viewer;
        // The second blocker after the start menu.
        Blockers.Add(viewer.gameObject);

        // Yes/No message
        UIMessage message = Panel<UIMessage>("MessagePanel", canvas);
        message.Header = Label("Header", message.transform);
        message.Body = Label("Body", message.transform);
        // Accept and Cancel are given empty text, so each has a label to fill.
        message.AcceptButton = Btn("AcceptButton", message.transform, message, "OnAcceptButtonClicked", null, "").gameObject;
        message.CancelButton = Btn("CancelButton", message.transform, message, "OnCancelButtonClicked", null, "").gameObject;
        message.CloseButton = Btn("CloseButton", message.transform, message, "OnCloseButtonClicked", "CloseLabel").gameObject;
        ui.MessagePanel = message;

        ui.SmallMessagePanel = SmallMessage("SmallMessage", canvas);
        // Both message panels come from the same builder and differ only in name.
        ui.BigMessagePanel = SmallMessage("BigMessage", canvas);
    }

    static UISmallMessage SmallMessage(string name, Transform canvas)
    {
        UISmallMessage msg = Panel<UISmallMessage>(name, canvas);
        msg.Header = Label("Header", msg.transform);
        msg.Body = Label("Body", msg.transform);
        return msg;
    }

    static UISequence BuildSequence(Transform canvas)
    {
        UISequence seq = Panel<UISequence>("SequencePanel", canvas);
        Transform q = seq.transform;
        seq.MaintenanceIcon = Img("MaintenanceIcon", q);
        seq.Header = Label("Header", q);
        seq.DescriptionPanelWithoutIcon = Ui("DescriptionPanelWithoutIcon", q);
        // One out variable receives each scroll's content in turn, and the question label just
        // after each call is placed into the content it got.
        RectTransform unused;
        seq.QuestionScroll1 = Scroll("QuestionScroll1", seq.DescriptionPanelWithoutIcon.transform, out unused);
        seq.QuestionWithoutIcon = Label("QuestionWithoutIcon", unused);
        seq.ReportNumberOfCorrectAnswersWithoutIcon = Label("ReportNumberOfCorrectAnswersWithoutIcon", seq.DescriptionPanelWithoutIcon.transform);
        seq.DescriptionPanelWithIcon = Ui("DescriptionPanelWithIcon", q);
        seq.QuestionScroll2 = Scroll("QuestionScroll2", seq.DescriptionPanelWithIcon.transform, out unused);
        seq.QuestionWithIcon = Label("QuestionWithIcon", unused);
        seq.ReportNumberOfCorrectAnswersWithIcon = Label("ReportNumberOfCorrectAnswersWithIcon", seq.DescriptionPanelWithIcon.transform);
        seq.QuestionIconHolder = Ui("QuestionIconHolder", q);
        Button icon = Btn("QuestionIcon", seq.QuestionIconHolder.transform, seq, "OnIconClicked");
        seq.QuestionIcon = icon.GetComponent<Image>();
        seq.StringsToImages = new List<ImageNames>
        {
            new ImageNames { Name = "oil_dipstick", Image = Spr("oil_dipstick") },
            new ImageNames { Name = "oil_filter", Image = Spr("oil_filter") },
        };
        // Non-interactable, so the progress slider can't be dragged.
        seq.ProgressImage = Ui("ProgressBar", q).AddComponent<Slider>();
        seq.ProgressImage.interactable = false;
        RectTransform answers;
        seq.Scroll = Scroll("Scroll", q, out answers);
        seq.ButtonsParent = answers;
        // Two answer templates, one plain and one with an image button inside.
        seq.ButtonPrefab = AnswerTemplate("AnswerButton", q, false);
        seq.ImageButtonPrefab = AnswerTemplate("ImageAnswerButton", q, true);

        // The bonus choice panel starts hidden inside the sequence panel.
        UISequenceBonusSelection bonus = Ui("BonusSelectionPanel", q, false).AddComponent<UISequenceBonusSelection>();
        RectTransform items;
        bonus.Scroll = Scroll("Scroll", bonus.transform, out items);
        bonus.ItemParent = items;
        Button item = Btn("BonusItem", bonus.transform, null, null, null, null, false);
        UIBonusItem bonusItem = item.gameObject.AddComponent<UIBonusItem>();
        item.onClick.AddPersistentListener(bonusItem, "OnItemClicked");
        bonusItem.Icon = Img("Icon", item.transform);
        bonusItem.ItemName = Label("ItemName", item.transform);
        bonusItem.BonusIcon = Img("BonusIcon", item.transform);
        bonusItem.MultiplierAmount = Label("MultiplierAmount", item.transform);
        // The selection glow starts hidden.
        bonusItem.ItemSelectedGlow = Img("ItemSelectedGlow", item.transform, "Glow", false).gameObject;
        bonus.ItemPrefab = bonusItem;
        seq.BonusSelectionPanel = bonus;
        seq.OkButton = Btn("OkButton", q, seq, "OnOkButtonClicked", "OkLabel");
        return seq;
    }

    static UISequenceButton AnswerTemplate(string name, Transform parent, bool withImage)
    {
        // Hidden and unwired at creation; UISequenceButton is added and wired next.
        Button b = Btn(name, parent, null, null, null, null, false);
        UISequenceButton answer = b.gameObject.AddComponent<UISequenceButton>();
        b.onClick.AddPersistentListener(answer, "OnClicked");
        // Gives the answer button a LayoutElement for use in the answers scroll content.
        b.gameObject.AddComponent<LayoutElement>();
        answer.ButtonText = Label("ButtonText", b.transform);
        if (withImage)
        {
            // A nested button over the answer's picture, wired to OnAnswerIconClicked on the same
            // answer.
            Button image = Btn("AnswerImage", b.transform, answer, "OnAnswerIconClicked");
            answer.AnswerImage = image.GetComponent<Image>();
        }
        // The tick starts hidden.
        answer.TickImage = Img("TickImage", b.transform, "Tick", false).gameObject;
        return answer;
    }
}
