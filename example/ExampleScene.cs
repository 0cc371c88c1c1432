// The host's part, standing where Unity's scene, asset files and player stand: it builds the scene and
// the content, wires the UnityEvents as the inspector would, runs frames and turns typed lines into clicks.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Every field is set while the constructor builds the scene, and Command and Screen then read
/// them, so both assume a constructed scene whose first frame has already run.
/// </summary>
public class ExampleScene
{
    /// <summary>
    /// Printed after any line that Command rejects. Hide and show take one of the three group
    /// words, and the other commands take an integer.
    /// </summary>
    public const string Usage = "commands: theme N | chapter N | lesson N | anim N | hide chapters|lessons|view | show chapters|lessons|view | frames N";

    public MainLogic mainLogic;
    public LoadTheme loadTheme;
    public TMP_Dropdown dropdown;
    public DayLightBackgroundManager backgrounds;
    private Transform _assets;

    /// <summary>
    /// Prints the first screen, then reads standard input line by line until it ends: an accepted
    /// command prints the new screen, and anything else prints Usage.
    /// </summary>
    public static void Main()
    {
        var scene = new ExampleScene();
        Console.Write(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(scene.Command(line) ? scene.Screen() : Usage + "\n");
        }
    }

    public ExampleScene()
    {
        // Clears the stub's scene list first, so objects from an earlier ExampleScene are not
        // started or updated by this one's frames.
        EngineLoop.NewScene();
        var assets = new GameObject("Assets");
        assets.SetActive(false); //Prefabs and samples stay outside the scene
        _assets = assets.transform;

        var main = new GameObject("Main");
        mainLogic = main.AddComponent<MainLogic>();
        loadTheme = main.AddComponent<LoadTheme>();
        backgrounds = main.AddComponent<DayLightBackgroundManager>();
        // These references are filled before the first frame, because that frame runs
        // MainLogic.Start, which passes control to LoadTheme.InitTheme.
        loadTheme.dayLightBackgroundManager = backgrounds;
        loadTheme.playAnimationCont = main.AddComponent<PlayAnimationCont>();
        backgrounds.dayBackground = Rect("DayBackground", null);
        backgrounds.nightBackground = Rect("NightBackground", null);
        // The scene starts in day mode, since Screen reports night only while this object is
        // active.
        backgrounds.nightBackground.gameObject.SetActive(false);

        mainLogic.loadTheme = loadTheme;
        // This pose, (0, 1, -10) with the default rotation and size 5, is what MainLogic.Start
        // records as the default camera pose.
        mainLogic.mainCamera = Add<Camera>("Main Camera", null);
        mainLogic.mainCamera.transform.position = new Vector3(0, 1, -10);
        mainLogic.mainLight = Add<Light>("Directional Light", null);
        mainLogic.dayBackgroundColor = new Color(0.5f, 0.8f, 1);
        mainLogic.nightBackgroundColor = new Color(0.05f, 0.05f, 0.2f);
        mainLogic.dayLightIntensity = 1;
        mainLogic.nightLightIntensity = 0.2f;
        // A plain, active root object: Screen prints its tree and lists the directors and lamps
        // found under it.
        mainLogic.animationContainer = new GameObject("Animations");
        mainLogic.mainUI = Add<Canvas>("Canvas", null);
        mainLogic.mainUI.scaleFactor = 1.5f;
        mainLogic.mainUI.sortingOrder = 2;
        var scaler = mainLogic.mainUI.gameObject.AddComponent<CanvasScaler>();
        scaler.scaleFactor = 2;
        scaler.referencePixelsPerUnit = 64;

        // BuildUI must run after LoadTheme is added, because its listeners are bound to that
        // instance's methods.
        BuildUI(mainLogic.mainUI.transform);
        // The library is built last, so every sample exists when the first frame hands this
        // MainLogic, library included, to LoadTheme.
        mainLogic.eduLibrary = BuildLibrary();
        EngineLoop.Frame(0); //The first frame: MainLogic.Start
    }

    /// <summary>
    /// Creates the dropdown and the three group containers on the canvas. It also creates, under
    /// the inactive Assets root, the sample objects that are handed to LoadTheme.
    /// </summary>
    private void BuildUI(Transform ui)
    {
        dropdown = Add<TMP_Dropdown>("Dropdown", ui);
        // Changing the dropdown's value notifies LoadTheme, and Command's theme case depends on
        // this.
        dropdown.onValueChanged.AddListener(loadTheme.SetDropdownSelected);
        loadTheme.mainDropdown = dropdown;

        // Each group nests as container, then a Hide child, then content. Deactivating the Hide
        // child therefore drops the content from Screen's output, while the container, which
        // Command searches for a label, stays active.
        loadTheme.chaptersGroupContainer = Rect("ChaptersGroup", ui);
        loadTheme.chaptersGroupHideTarget = Rect("Hide", loadTheme.chaptersGroupContainer);
        loadTheme.chaptersContainer = Rect("Chapters", loadTheme.chaptersGroupHideTarget);
        loadTheme.lessonsGroupContainer = Rect("LessonsGroup", ui);
        loadTheme.lessonsGroupHideTarget = Rect("Hide", loadTheme.lessonsGroupContainer);
        loadTheme.chapterInfoContainer = Rect("ChapterInfo", loadTheme.lessonsGroupHideTarget);
        loadTheme.lessonsContainer = Rect("Lessons", loadTheme.lessonsGroupHideTarget);
        loadTheme.lessonViewGroupContainer = Rect("LessonViewGroup", ui);
        loadTheme.lessonViewHideTarget = Rect("Hide", loadTheme.lessonViewGroupContainer);
        loadTheme.lessonViewContainer = Rect("LessonView", loadTheme.lessonViewHideTarget);
        loadTheme.lessonsNumberContainer = Rect("Numbers", loadTheme.lessonViewHideTarget);

        // Sample group label: its Minimize and Maximize buttons both call ChangeGroupState, with
        // false and true stored as fixed arguments. Maximize starts hidden, so a fresh label shows
        // only Minimize.
        var subLabel = Add<GroupMinimizeCont>("SubLabel", _assets);
        Add<TextMeshProUGUI>("Label", subLabel.transform);
        var minimize = Add<Button>("Minimize", subLabel.transform);
        // A persistent listener stores its bool with the call. When Object.Instantiate copies the
        // label, the call on the label is rebound to the copy.
        UnityEventTools.AddBoolPersistentListener(minimize.onClick, subLabel.ChangeGroupState, false);
        var maximize = Add<Button>("Maximize", subLabel.transform);
        UnityEventTools.AddBoolPersistentListener(maximize.onClick, subLabel.ChangeGroupState, true);
        maximize.gameObject.SetActive(false);
        subLabel.minimizeButton = minimize.gameObject;
        subLabel.maximizeButton = maximize.gameObject;
        loadTheme.subLabelGroupSample = (RectTransform)subLabel.transform;

        // Sample chapter button. It starts non-interactable, so Print marks it [locked].
        var chapter = Add<ChapterCont>("ChapterButton", _assets);
        var chapterButton = chapter.gameObject.AddComponent<Button>();
        chapterButton.interactable = false;
        // A click runs the chapter's SelectChapter, and its onSelectChapter event forwards to
        // LoadTheme.ChapterSelect. In a copy made by Object.Instantiate, the first call is rebound
        // to the copy, and the second is kept because its target lies outside the copied tree.
        chapterButton.onClick.AddListener(chapter.SelectChapter);
        chapter.onSelectChapter.AddListener(loadTheme.ChapterSelect);
        Add<TextMeshProUGUI>("Text", chapter.transform);
        loadTheme.chapterLabelSample = (RectTransform)chapter.transform;

        // Sample number button: a click runs LessonLoadEvent, and the private lessonAnimNumSend
        // event is wired to LoadTheme.LoadLessonAnimation.
        var number = Add<LessonAnimationNumber>("NumberButton", _assets);
        number.gameObject.AddComponent<Button>().onClick.AddListener(number.LessonLoadEvent);
        number.lessonNumberText = Add<Text>("Text", number.transform);
        // The field is private, so it is found by reflection. Renaming it makes GetField return
        // null and the next line throw.
        var numberSend = typeof(LessonAnimationNumber).GetField("lessonAnimNumSend", BindingFlags.NonPublic | BindingFlags.Instance);
        ((LessonAnimationNumber.LessonAnimNumEvent)numberSend.GetValue(number)).AddListener(loadTheme.LoadLessonAnimation);
        loadTheme.lessonNumberSample = (RectTransform)number.transform;

        // Sample lesson view with an image object and text fields for the name and body.
        var view = Add<LessonView>("LessonView", _assets);
        view.lessonImage = Rect("Image", view.transform).gameObject;
        view.lessonName = Add<TextMeshProUGUI>("Name", view.transform);
        view.lessonBody = Add<TextMeshProUGUI>("Body", view.transform);
        loadTheme.lessonViewSample = (RectTransform)view.transform;
    }

    /// <summary>
    /// Builds three animation samples and gives them to lessons in three chapters under two themes.
    /// </summary>
    private EduLibrary BuildLibrary()
    {
        var sunrise = Animation("Sunrise");
        var pose = sunrise.AddComponent<LessonCameraPos>();
        pose.lessonCamera = Add<Camera>("AuthorCamera", _assets);
        pose.lessonCamera.transform.SetPositionAndRotation(new Vector3(2, 3, -8), new Quaternion(0, 0.38f, 0, 0.92f));
        pose.lessonCamera.orthographicSize = 3;
        // Called only after position, rotation and size are set, so it reads the final author
        // pose.
        pose.GetLessonCameraData();
        Add<FlickerController>("Flicker", sunrise.transform).flickerInterval = 0.25f;
        // The two flags are isFlickering and flickerNegativePhase: Lamp flickers, InvertedLamp
        // flickers with the negative phase, and SteadyLamp does not flicker.
        Lamp("Lamp", sunrise.transform, true, false);
        Lamp("InvertedLamp", sunrise.transform, true, true);
        Lamp("SteadyLamp", sunrise.transform, false, false);

        var night = Animation("Night");
        night.AddComponent<NightSceneTrigger>();
        // Night's lesson canvas also gets a CanvasScaler, and Lab's does not.
        LinkUI(night).gameObject.AddComponent<CanvasScaler>();
        var lab = Animation("Lab");
        LinkUI(lab);

        var info = Rect("MotionInfo", _assets);
        Add<TextMeshProUGUI>("Text", info).text = "Speed, time and distance";
        // Falling lists a null among its animations, so code that walks AnimationPrefabs meets a
        // null entry.
        var motion = Chapter("Motion", "Motion of bodies", info.gameObject,
            Lesson("Falling", "A ball falls to the ground.", sunrise, null, night),
            Lesson("Rolling", "A ball rolls down a slope.", lab, sunrise));
        // Optics has no lessons: params with no arguments gives an empty array, not null.
        var optics = Chapter("Optics", "Light and lenses", null);
        var atoms = Chapter("Atoms", "Atoms and molecules", null, Lesson("Bonds", "Atoms share electrons.", lab, night));

        var library = ScriptableObject.CreateInstance<EduLibrary>();
        // Physics holds a null between Motion and Optics, so its chapter array has three slots,
        // one of them empty.
        library.themes = new[] { Theme("Physics", "Physics chapters", motion, null, optics), Theme("Chemistry", "Chemistry chapters", atoms) };
        return library;
    }

    private static EduTheme Theme(string themeName, string subName, params EduChapter[] chapters)
    {
        var theme = ScriptableObject.CreateInstance<EduTheme>();
        theme.themeName = themeName;
        theme.subName = subName;
        theme.chapters = chapters;
        return theme;
    }

    private static EduChapter Chapter(string chapterName, string chapterFullName, GameObject chapterInfo, params EduLesson[] lessons)
    {
        var chapter = ScriptableObject.CreateInstance<EduChapter>();
        chapter.chapterName = chapterName;
        chapter.chapterFullName = chapterFullName;
        chapter.chapterInfo = chapterInfo;
        chapter.lessons = lessons;
        return chapter;
    }

    /// <summary>
    /// Builds the lesson asset and a card for it under Assets. The card object doubles as the
    /// lesson's image, and its Select child shows while Selected stays hidden.
    /// </summary>
    private EduLesson Lesson(string lessonName, string lessonText, params GameObject[] animations)
    {
        var lesson = ScriptableObject.CreateInstance<EduLesson>();
        lesson.lessonName = lessonName;
        lesson.lessonText = lessonText;
        // Animations are added in the order given, nulls included.
        lesson.AnimationPrefabs.AddRange(animations);

        var card = Add<LessonCont>(lessonName + "Card", _assets);
        card.gameObject.AddComponent<Button>().onClick.AddListener(card.SelectChapter);
        card.selectButton = Rect("Select", card.transform);
        card.selectedButton = Rect("Selected", card.transform);
        card.selectedButton.gameObject.SetActive(false);
        Add<TextMeshProUGUI>("Text", card.transform).text = lessonName;
        lesson.lessonImage = card.gameObject;
        return lesson;
    }

    /// <summary>
    /// A lesson animation sample with two PlayableDirectors, which PlayAnimationCont plays and
    /// stops together and Screen lists by name and state.
    /// </summary>
    private GameObject Animation(string name)
    {
        var animation = Add<LessonAnimationCont>(name, _assets);
        animation.timeline = Add<PlayableDirector>("Timeline", animation.transform);
        animation.sceneTimeline = Add<PlayableDirector>("SceneTimeline", animation.transform);
        return animation.gameObject;
    }

    private static Canvas LinkUI(GameObject animation)
    {
        var canvas = Add<Canvas>("LessonUI", animation.transform);
        animation.AddComponent<LessonUILinker>().lessonUI = canvas;
        return canvas;
    }

    private static void Lamp(string name, Transform parent, bool isFlickering, bool flickerNegativePhase)
    {
        var lamp = Add<LightCont>(name, parent);
        lamp.lightObject = Rect("On", lamp.transform).gameObject;
        lamp.lightOffObject = Rect("Off", lamp.transform).gameObject;
        lamp.lightActive = true;
        lamp.isFlickering = isFlickering;
        lamp.flickerNegativePhase = flickerNegativePhase;
    }

    /// <summary>
    /// The new object gets a Transform when it is constructed, and adding a RectTransform takes its
    /// place as the first component, so the cast below holds. A null parent leaves the object at
    /// the scene root.
    /// </summary>
    private static RectTransform Rect(string name, Transform parent)
    {
        var gameObject = new GameObject(name);
        gameObject.AddComponent<RectTransform>();
        gameObject.transform.SetParent(parent, false);
        return (RectTransform)gameObject.transform;
    }

    /// <summary>
    /// Every component gets its own new RectTransform object, named as given, under parent.
    /// </summary>
    private static T Add<T>(string name, Transform parent) where T : Component
    {
        return Rect(name, parent).gameObject.AddComponent<T>();
    }

    //One typed line: false when it is not a command
    public bool Command(string line)
    {
        // Exactly two words are accepted. Hide and show skip number parsing and leave n at 0,
        // while all other verbs need an integer: 'theme 1' gives n = 1, and 'theme one' is
        // rejected. An integer with an unknown verb reaches default and is rejected there.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int n = 0;
        if (words.Length != 2 || (words[0] != "hide" && words[0] != "show" && !int.TryParse(words[1], out n)))
        {
            return false;
        }
        switch (words[0])
        {
            case "theme":
                // In TextMeshPro, setting value calls onValueChanged only when the value changes,
                // so repeating the current theme number does nothing.
                dropdown.value = n;
                break;
            case "chapter":
                Click(loadTheme.chaptersContainer, n);
                break;
            case "lesson":
                Click(loadTheme.lessonsContainer, n);
                break;
            case "anim":
                Click(loadTheme.lessonsNumberContainer, n);
                break;
            // Each frame advances Time.deltaTime by 0.1 seconds, so 'frames 5' runs five Updates
            // covering half a second. A count of zero or less runs none here.
            case "frames":
                for (int i = 0; i < n; i++)
                {
                    EngineLoop.Frame(0.1f);
                }
                break;
            case "hide":
            case "show":
                // Only chapters, lessons and view name a group, and any other word makes the
                // command fail.
                var group = words[1] == "chapters" ? loadTheme.chaptersGroupContainer : words[1] == "lessons" ? loadTheme.lessonsGroupContainer : words[1] == "view" ? loadTheme.lessonViewGroupContainer : null;
                if (group == null)
                {
                    return false;
                }
                // Searches the group and its active descendants. If no label is found, the command
                // still succeeds and only the frame below runs.
                var label = group.GetComponentInChildren<GroupMinimizeCont>();
                if (label != null)
                {
                    (words[0] == "hide" ? label.minimizeButton : label.maximizeButton).GetComponent<Button>().Click();
                }
                break;
            default:
                return false;
        }
        // This frame also runs Update on every active behaviour, so each accepted command, 'frames
        // 0' included, advances one frame of zero length.
        EngineLoop.Frame(0); //Starts what the click created
        return true;
    }

    /// <summary>
    /// Clicks the n-th child, counting inactive children too. An index outside the range does
    /// nothing, and the command still counts as accepted.
    /// </summary>
    private static void Click(Transform container, int n)
    {
        if (n >= 0 && n < container.childCount)
        {
            container.GetChild(n).GetComponent<Button>().Click();
        }
    }

    /// <summary>
    /// Builds the text shown after each command. It holds the active parts of the canvas and
    /// animation trees, the camera pose and colour, the light intensity and background mode, and
    /// the state of every director and lamp under the animation container.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        Print(screen, mainLogic.mainUI.transform, 0);
        Print(screen, mainLogic.animationContainer.transform, 0);
        var camera = mainLogic.mainCamera;
        screen.AppendLine($"camera {camera.transform.position} {camera.transform.rotation} size {camera.orthographicSize:F2} background {camera.backgroundColor}");
        screen.AppendLine($"light {mainLogic.mainLight.intensity:F2}, {(backgrounds.nightBackground.gameObject.activeSelf ? "night" : "day")} background");
        foreach (var director in mainLogic.animationContainer.GetComponentsInChildren<PlayableDirector>())
        {
            screen.AppendLine($"{director.gameObject.name} {director.state}");
        }
        foreach (var lamp in mainLogic.animationContainer.GetComponentsInChildren<LightCont>())
        {
            screen.AppendLine($"{lamp.gameObject.name} {(lamp.lightObject.activeSelf ? "on" : "off")}");
        }
        return screen.ToString();
    }

    /// <summary>
    /// Inactive objects are skipped along with their whole subtree, and each line is indented two
    /// spaces per level. A dropdown lists its options with the selected one in brackets: options A
    /// and B with value 1 give 'Dropdown A [B]'. TextMeshPro text takes precedence over legacy
    /// Text, and a button line ends in [click] or [locked].
    /// </summary>
    private static void Print(StringBuilder screen, Transform item, int depth)
    {
        if (item.gameObject.activeSelf)
        {
            var tmpText = item.GetComponent<TextMeshProUGUI>();
            var text = item.GetComponent<Text>();
            var button = item.GetComponent<Button>();
            var dropdown = item.GetComponent<TMP_Dropdown>();
            screen.Append(' ', depth * 2).Append(item.gameObject.name);
            if (dropdown != null)
            {
                screen.Append(" " + string.Join(" ", dropdown.options.Select((o, i) => i == dropdown.value ? $"[{o.text}]" : o.text)));
            }
            screen.Append(tmpText != null ? $" \"{tmpText.text}\"" : text != null ? $" \"{text.text}\"" : "");
            screen.AppendLine(button == null ? "" : button.interactable ? " [click]" : " [locked]");
            foreach (Transform child in item)
            {
                Print(screen, child, depth + 1);
            }
        }
    }
}
