/*
 * Builds and tears down a three-level browsing UI over an EduLibrary: themes in a dropdown,
 * chapter buttons for the chosen theme, lesson thumbnails for the chosen chapter, and then a
 * lesson view with numbered animation variants. InitTheme copies camera, light, canvas and library
 * references from MainLogic, fills the dropdown and shows theme 0. After that,
 * SetDropdownSelected, ChapterSelect, LessonSelect and LoadLessonAnimation are the public entry
 * points, and each first clears the level it replaces. Loading an animation instantiates its
 * prefab into animationContainer and reads optional components on it to place the camera, copy
 * canvas settings, switch day or night lighting and start playback. Instantiated sublabels and the
 * current animation index are kept in fields so the clear methods can remove or reset them.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class LoadTheme : MonoBehaviour
{
    [SerializeField] public TMP_Dropdown mainDropdown;

    private EduLibrary _eduLibrary;
    /// <summary>
    /// Set by InitEduThemeDropDown and SetDropdownSelected. While it is null, InitThemeContent
    /// builds nothing.
    /// </summary>
    private EduTheme _selectedTheme;
    private List<EduChapter> _chapterList;
    /// <summary>
    /// Non-null lessons of the selected chapter, rebuilt on each ChapterSelect.
    /// </summary>
    private List<EduLesson> _lessonList = new List<EduLesson>();
    /// <summary>
    /// Non-null animation prefabs of the selected lesson. LoadLessonAnimation indexes into this
    /// list, and InitLessonNumberButtons makes one button per entry.
    /// </summary>
    private List<GameObject> _lessonAnimationList = new List<GameObject>();

    //Containers
    [SerializeField] public RectTransform subLabelGroupSample;

    [SerializeField] public RectTransform chaptersGroupContainer;
    [SerializeField] public RectTransform chaptersGroupHideTarget;
    [SerializeField] public RectTransform chaptersContainer;
    [SerializeField] public RectTransform chapterLabelSample;
    [SerializeField] public RectTransform chapterInfoContainer;

    [SerializeField] public RectTransform lessonsGroupContainer;
    [SerializeField] public RectTransform lessonsGroupHideTarget;
    [SerializeField] public RectTransform lessonsContainer;

    [SerializeField] public RectTransform lessonViewGroupContainer;
    [SerializeField] public RectTransform lessonViewHideTarget;
    [SerializeField] public RectTransform lessonViewContainer;
    [SerializeField] public RectTransform lessonsNumberContainer;
    [SerializeField] public RectTransform lessonSmallViewSample;
    [SerializeField] public RectTransform lessonViewSample;
    [SerializeField] public RectTransform lessonNumberSample;

    [SerializeField] public GameObject animationContainer;


    /// <summary>
    /// These three hold the sublabel instances created by AddSublabel, so the clear methods can
    /// destroy them before new ones are added.
    /// </summary>
    private RectTransform _themeLabelGroup;
    private RectTransform _chapterLabelGroup;
    private RectTransform _lessonLabelGroup;

    [SerializeField] public DayLightBackgroundManager dayLightBackgroundManager;
    /// <summary>
    /// Index of the animation currently shown, or null when none is shown. LoadLessonAnimation
    /// skips an index equal to this value.
    /// </summary>
    private int? _lessonAnimationNumber = null;
    [SerializeField] public PlayAnimationCont playAnimationCont;

    //Default Camera Settings
    [HideInInspector] public Camera mainCamera;
    private Color _dayBackgroundColor;
    private Color _nightBackgroundColor;
    private Light _mainLight;
    private float _dayLightIntensity;
    private float _nightLightIntensity;

    //Canvas default settings
    private Canvas _mainCanvas;
    [HideInInspector] public Vector3 defaultCameraPosition;
    [HideInInspector] public Quaternion defaultCameraRotation;
    [HideInInspector] public float defaultCameraOrthographicSize;
    private Canvas _mainUICanvas;
    private CanvasScaler _mainUIScaler;

    /// <summary>
    /// Must be called before any other entry point. The fields are copied first because
    /// InitMainUICanvas reads _mainCanvas, and the dropdown step sets _selectedTheme, which
    /// InitThemeContent needs.
    /// </summary>
    public void InitTheme(MainLogic mainLogic)
    {
        //Init default camera settings
        animationContainer = mainLogic.animationContainer;
        _eduLibrary = mainLogic.eduLibrary;
        mainCamera = mainLogic.mainCamera;
        _dayBackgroundColor = mainLogic.dayBackgroundColor;
        _nightBackgroundColor = mainLogic.nightBackgroundColor;
        _mainLight = mainLogic.mainLight;
        _dayLightIntensity = mainLogic.dayLightIntensity;
        _nightLightIntensity = mainLogic.nightLightIntensity;

        _mainCanvas = mainLogic.mainUI;
        defaultCameraPosition = mainLogic.defaultCameraPosition;
        defaultCameraRotation = mainLogic.defaultCameraRotation;
        defaultCameraOrthographicSize = mainLogic.defaultCameraOrthographicSize;

        //Init default canvas setting
        InitMainUICanvas();

        InitEduThemeDropDown();

        //Content Init
        InitThemeContent();
    }

    /// <summary>
    /// Caches the Canvas and CanvasScaler of the main UI object. If either stays null,
    /// SetLinkedUISettings copies nothing.
    /// </summary>
    private void InitMainUICanvas()
    {
        if (_mainCanvas != null)
        {
            _mainUICanvas = _mainCanvas.GetComponent<Canvas>();
            _mainUIScaler = _mainCanvas.GetComponent<CanvasScaler>();
        }
    }

    /// <summary>
    /// Does nothing when the library has no themes. In that case _selectedTheme stays null and no
    /// chapters are built.
    /// </summary>
    private void InitEduThemeDropDown()
    {
        if (_eduLibrary != null && _eduLibrary.themes.Length > 0 && mainDropdown != null)
        {
            List<string> dropdownData = new List<string>();
            foreach (var theme in _eduLibrary.themes)
            {
                dropdownData.Add(theme.themeName);
            }

            mainDropdown.ClearOptions();
            mainDropdown.AddOptions(dropdownData);
            // SetValueWithoutNotify updates the shown choice without raising the dropdown's
            // value-changed event, so SetDropdownSelected is not re-entered here.
            mainDropdown.SetValueWithoutNotify(0); //Default 0 index
            _selectedTheme = _eduLibrary.themes[0];
        }
    }

    /// <summary>
    /// Null chapters are dropped before cloning, so every chapter button refers to a real
    /// EduChapter.
    /// </summary>
    private void InitThemeContent()
    {
        if (_selectedTheme != null)
        {
            _chapterList = new List<EduChapter>();
            foreach (var chapter in _selectedTheme.chapters)
            {
                if (chapter != null)
                {
                    _chapterList.Add(chapter);
                }
            }

            //Content init
            if (chaptersContainer != null)
            {
                chaptersContainer.gameObject.SetActive(true);
                // The theme's subName becomes a header placed first inside chaptersGroupContainer.
                // Its minimize target is chaptersGroupHideTarget.
                _themeLabelGroup = AddSublabel(chaptersGroupContainer, chaptersGroupHideTarget, _selectedTheme.subName);
                foreach (var chapter in _chapterList)
                {
                    CloneChapter(chapter);
                }

                // Forces the layout groups under chaptersContainer to recalculate now rather than
                // at the next layout pass, so the new buttons are sized in this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(chaptersContainer);
            }
        }

    }

    private void ClearThemeContent()
    {
        DestroyChildren(chaptersContainer);
        if (_themeLabelGroup != null)
        {
            Destroy(_themeLabelGroup.gameObject);
        }
    }

    /// <summary>
    /// Tears down from the innermost level outward: the lesson view, then the chapter's lesson
    /// list, then the theme's chapter list.
    /// </summary>
    private void ClearInit()
    {
        ClearLessonContent();
        ClearChapterContent();
        ClearThemeContent();
    }

    /// <summary>
    /// Receives the dropdown's index. The theme is swapped only when the library exists and that
    /// slot is non-null. The UI is rebuilt either way, so an unusable index redraws the previous
    /// theme.
    /// </summary>
    public void SetDropdownSelected(int themeIndex)
    {
        if (_eduLibrary != null && _eduLibrary.themes[themeIndex] != null)
        {
            _selectedTheme = _eduLibrary.themes[themeIndex];
        }
        SelectTheme();
    }

    private void SelectTheme()
    {
        ClearInit();
        InitThemeContent();
    }

    /// <summary>
    /// Instantiates the sublabel sample under parent and returns it, or returns null when parent or
    /// the sample is missing. SetParent with false keeps the sample's local layout values instead
    /// of preserving its world position.
    /// </summary>
    private RectTransform AddSublabel(RectTransform parent, RectTransform hideTarget, string text)
    {
        RectTransform newSublabel = null;
        if (parent != null && subLabelGroupSample != null)
        {
            newSublabel = Instantiate(subLabelGroupSample);
            newSublabel.transform.SetParent(parent, false);
            // Index 0 places the label above the items already in parent.
            newSublabel.transform.SetSiblingIndex(0); //Move first

            var textObject = newSublabel.GetComponentInChildren<TextMeshProUGUI>();
            if (textObject != null)
            {
                textObject.text = text;
            }

            var groupMinimizeCont = newSublabel.GetComponent<GroupMinimizeCont>();
            if(groupMinimizeCont != null)
            {
                // Gives the label's GroupMinimizeCont the object it should hide. The clear methods
                // later re-activate these targets so a minimized group shows again.
                groupMinimizeCont.minimizeParent = hideTarget;
            }
        }

        return newSublabel;
    }

    /// <summary>
    /// Each chapter gets a copy of chapterLabelSample, carrying its name and a ChapterCont
    /// reference to the EduChapter.
    /// </summary>
    private void CloneChapter(EduChapter chapter)
    {
        var chapterCopy = Instantiate(chapterLabelSample.gameObject);
        chapterCopy.transform.SetParent(chaptersContainer, false);

        var textObject = chapterCopy.GetComponentInChildren<TextMeshProUGUI>();
        if (textObject != null)
        {
            textObject.text = chapter.chapterName;
        }
        var chapterCont = chapterCopy.GetComponent<ChapterCont>();
        if (chapterCont != null)
        {
            chapterCont.chapterCont = chapter;
        }

        // The button is only switched on here. A chapter with no lessons keeps whatever
        // interactable state the sample has.
        if (chapter != null && chapter.lessons.Length > 0)
        {
            chapterCopy.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Rebuilds the lesson thumbnails for the chapter under a header that shows chapterFullName. It
    /// also instantiates the chapter's optional chapterInfo prefab into chapterInfoContainer. A
    /// null chapter leaves the current UI untouched.
    /// </summary>
    public void ChapterSelect(EduChapter chapter)
    {
        if (chapter != null)
        {
            ClearChapterContent();
            _lessonList = new List<EduLesson>();
            foreach (var lesson in chapter.lessons)
            {
                if (lesson != null)
                {
                    _lessonList.Add(lesson);
                }
            }

            if (lessonsContainer != null)
            {
                _chapterLabelGroup = AddSublabel(lessonsGroupContainer, lessonsGroupHideTarget, chapter.chapterFullName);
                foreach (var lesson in _lessonList)
                {
                    CloneLessonSmallView(lesson);
                }
                // The rebuild targets the parent of lessonsContainer, so the sibling header added
                // by AddSublabel is laid out together with the thumbnails.
                LayoutRebuilder.ForceRebuildLayoutImmediate(lessonsContainer.parent.GetComponent<RectTransform>());
            }

            if (chapterInfoContainer != null && chapter.chapterInfo != null)
            {
                var chapterInfo = Instantiate(chapter.chapterInfo);
                chapterInfo.transform.SetParent(chapterInfoContainer, false);
            }
        }
    }

    /// <summary>
    /// Also stops playback through playAnimationCont and removes the lesson view, animation and
    /// number buttons, so no content from the previous chapter stays on screen.
    /// </summary>
    private void ClearChapterContent()
    {
        if (playAnimationCont != null)
        {
            playAnimationCont.ClearInit();
        }

        DestroyChildren(lessonsContainer);
        DestroyChildren(lessonViewContainer);
        DestroyChildren(lessonsNumberContainer);
        if (animationContainer != null)
        {
            DestroyChildren(animationContainer.transform);
        }

        if (lessonsGroupHideTarget != null)
        {
            // Re-shows the lesson groups that may have been minimized through GroupMinimizeCont.
            lessonsGroupHideTarget.gameObject.SetActive(true);
        }
        if (lessonViewHideTarget != null)
        {
            lessonViewHideTarget.gameObject.SetActive(true);
        }

        if (_chapterLabelGroup != null)
        {
            Destroy(_chapterLabelGroup.gameObject);
        }

        DestroyChildren(chapterInfoContainer.transform);

        if (_lessonLabelGroup != null)
        {
            Destroy(_lessonLabelGroup.gameObject);
        }
    }

    /// <summary>
    /// Builds the detail view: a sublabel with a fixed caption, a copy of lessonViewSample, and a
    /// second instance of the lesson's lessonImage prefab placed inside the view's lessonImage
    /// slot. The name and text are filled in, then the first animation is loaded.
    /// </summary>
    public void LessonSelect(EduLesson lesson)
    {
        if (lesson != null)
        {
            ClearLessonContent();
            if (lessonViewContainer != null)
            {
                string labelName = "Описание";

                _lessonLabelGroup = AddSublabel(lessonViewGroupContainer, lessonViewHideTarget, labelName);

                var lessonCopy = Instantiate(lessonViewSample.gameObject);
                lessonCopy.transform.SetParent(lessonViewContainer, false);

                LessonView lessonView = lessonCopy.GetComponent<LessonView>();
                var lessonImage = Instantiate(lesson.lessonImage);

                var lessonCont = lessonImage.GetComponent<LessonCont>();
                // LessonInfoInit is called on this detail copy only. The thumbnail copies made in
                // CloneLessonSmallView get Init(this) instead.
                lessonCont.LessonInfoInit();

                var lessonContainer = lessonView.lessonImage;
                lessonImage.transform.SetParent(lessonContainer.transform, false);

                lessonView.lessonName.text = lesson.lessonName;
                lessonView.lessonBody.text = lesson.lessonText;

                InitLessonAnimations(lesson);
            }
        }
    }

    /// <summary>
    /// Also empties chapterInfoContainer, so opening a lesson removes the chapter info shown by
    /// ChapterSelect.
    /// </summary>
    private void ClearLessonContent()
    {
        DestroyChildren(lessonViewContainer);
        DestroyChildren(animationContainer.transform);

        DestroyChildren(lessonsNumberContainer);
        DestroyChildren(chapterInfoContainer.transform);

        if (lessonViewHideTarget != null)
        {
            lessonViewHideTarget.gameObject.SetActive(true);
        }

        if (_lessonLabelGroup != null)
        {
            Destroy(_lessonLabelGroup.gameObject);
        }

        
        // Resetting the index matters for the next lesson. Without it, opening another lesson
        // while index 0 was shown would make LoadLessonAnimation(0) treat index 0 as already
        // loaded and skip it.
        _lessonAnimationNumber = null;
    }

    /// <summary>
    /// Only non-null prefabs are kept, so button numbers match positions in _lessonAnimationList.
    /// If the lesson has no animations, nothing is loaded and no number buttons are made.
    /// </summary>
    private void InitLessonAnimations(EduLesson lesson)
    {
        _lessonAnimationList = new List<GameObject>();
        foreach (var lessonAnimation in lesson.AnimationPrefabs)
        {
            if (lessonAnimation != null)
            {
                _lessonAnimationList.Add(lessonAnimation);
            }
        }

        if (_lessonAnimationList.Count > 0 && _lessonAnimationList[0] != null)
        {
            LoadLessonAnimation(0);
        }
        
    }

    private void InitLessonNumberButtons(int number)
    {
        for (int i = 0; i < _lessonAnimationList.Count; i++)
        {
            InitLessonNumber(i, number);
        }
    }

    /// <summary>
    /// Button num refers to list index num but shows num + 1. For example, with three animations
    /// and activeNum 1, the buttons read 1, 2 and 3, and the button reading 2 is disabled.
    /// </summary>
    private void InitLessonNumber(int num, int activeNum)
    {
        if (lessonNumberSample != null && lessonsNumberContainer != null)
        {
            int displayNum = num + 1;
            var newLessonNumber = Instantiate(lessonNumberSample);
            newLessonNumber.transform.SetParent(lessonsNumberContainer.transform, false);

            var lessonNumberCont = newLessonNumber.gameObject.GetComponent<LessonAnimationNumber>();
            var lessonNumberButton = newLessonNumber.gameObject.GetComponent<Button>();

            if (lessonNumberCont != null)
            {
                lessonNumberCont.number = num;
                var lessonNumberText = lessonNumberCont.lessonNumberText;
                if (lessonNumberText != null)
                {
                    lessonNumberText.text = displayNum.ToString();
                }

                if (lessonNumberButton != null && num == activeNum)
                {
                    lessonNumberButton.interactable = false; //Lock reselect
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if lessonNum is already shown. Because _lessonAnimationNumber is a nullable
    /// int, its null state differs from every index, so the first load after a clear always
    /// proceeds.
    /// </summary>
    public void LoadLessonAnimation(int lessonNum)
    {
        // Unity's Destroy takes effect at the end of the current frame, so the old animation and
        // old number buttons still exist until then.
        if (_lessonAnimationList[lessonNum] != null && _lessonAnimationNumber != lessonNum)
        {
            //Clear
            DestroyChildren(animationContainer.transform);

            //Init
            _lessonAnimationNumber = lessonNum;
            var newLessonAnimation = Instantiate(_lessonAnimationList[lessonNum]);
            newLessonAnimation.transform.SetParent(animationContainer.transform, false);

            //Camera Position Getter
            var lessonCameraPos = newLessonAnimation.GetComponent<LessonCameraPos>();
            //Set Main Camera
            SetMainCameraPosition(lessonCameraPos);

            //Linked UI Copy
            var lessonUILinker = newLessonAnimation.GetComponent<LessonUILinker>();
            //Main UI Settings Copier
            SetLinkedUISettings(lessonUILinker);

            //Night Mode
            var nightScene = newLessonAnimation.GetComponent<NightSceneTrigger>();
            // Only the presence of a NightSceneTrigger on the animation root is checked. A missing
            // one selects day mode, so each load resets the lighting.
            InitLessonNightTime(nightScene);

            var lessonAnimationCont = newLessonAnimation.GetComponent<LessonAnimationCont>();
            //Play Animation
            if(playAnimationCont != null)
            {
                // _lessonAnimationNumber was set just above, so playback receives the same index
                // as lessonNum.
                playAnimationCont.InitPlayback(lessonAnimationCont, _lessonAnimationNumber);
            }

            DestroyChildren(lessonsNumberContainer);
            // The number row is rebuilt on every load so that only the button for the new index is
            // disabled.
            InitLessonNumberButtons(lessonNum);
        }
    }

    /// <summary>
    /// Leaves lighting unchanged if the background manager, either of its backgrounds, the camera
    /// or the light is missing. Otherwise it sets the background color, light intensity and the
    /// matching background object together.
    /// </summary>
    private void InitLessonNightTime(NightSceneTrigger nightSceneTrigger)
    {
        if (dayLightBackgroundManager == null || dayLightBackgroundManager.dayBackground == null || dayLightBackgroundManager.nightBackground == null)
        {
            return;
        }

        if (mainCamera == null || _mainLight == null)
        {
            return;
        }

        if (nightSceneTrigger != null) //Night mode
        {
            mainCamera.backgroundColor = _nightBackgroundColor;
            _mainLight.intensity = _nightLightIntensity;
            dayLightBackgroundManager.dayBackground.gameObject.SetActive(false);
            dayLightBackgroundManager.nightBackground.gameObject.SetActive(true);
        }
        else //Day mode
        {
            mainCamera.backgroundColor = _dayBackgroundColor;
            _mainLight.intensity = _dayLightIntensity;
            dayLightBackgroundManager.nightBackground.gameObject.SetActive(false);
            dayLightBackgroundManager.dayBackground.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs only when the animation carries a LessonUILinker with a canvas and the main canvas and
    /// scaler were cached. If the lesson canvas has no CanvasScaler, CopyComponent is given the
    /// target GameObject instead of CopyComponentValues being called.
    /// </summary>
    private void SetLinkedUISettings(LessonUILinker lessonUILinker)
    {
        if (lessonUILinker != null && lessonUILinker.lessonUI != null)
        {
            var targetCanvas = lessonUILinker.lessonUI.gameObject;
            if (_mainUICanvas != null && _mainUIScaler != null)
            {
                _mainUICanvas.CopyComponentValues(lessonUILinker.lessonUI);
                var uiScaler = targetCanvas.GetComponent<CanvasScaler>();
                if (uiScaler != null)
                {
                    _mainUIScaler.CopyComponentValues(uiScaler);
                }
                else
                {
                    CopyComponentExtentions.CopyComponent(_mainUIScaler, targetCanvas);
                }
            }
        }
    }

    /// <summary>
    /// Starts from the default pose recorded at InitTheme. The lesson's own position, rotation and
    /// orthographic size replace it only when a LessonCameraPos is present with useCamera set, so a
    /// previous lesson's camera never carries over.
    /// </summary>
    private void SetMainCameraPosition(LessonCameraPos lessonCameraPos)
    {
        if(mainCamera != null)
        {
            Vector3 newCameraPosition = defaultCameraPosition;
            Quaternion newCameraRotation = defaultCameraRotation;
            float newCameraOrthographicSize = defaultCameraOrthographicSize;
            if (lessonCameraPos != null && lessonCameraPos.useCamera)
            {
                newCameraPosition = lessonCameraPos.lessonCameraPosition;
                newCameraRotation = lessonCameraPos.lessonCameraRotation;
                newCameraOrthographicSize = lessonCameraPos.lessonCameraOrthoSize;
            }
            
            mainCamera.orthographicSize = newCameraOrthographicSize;
            mainCamera.transform.SetPositionAndRotation(newCameraPosition, newCameraRotation);
        }
    }

    /// <summary>
    /// Null-tolerant helper used by every clear path. Iterating while calling Destroy is possible
    /// because Destroy is deferred, so the child list does not change during the loop.
    /// </summary>
    private void DestroyChildren(Transform parent)
    {
        if (parent != null)
        {
            foreach (Transform child in parent)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// The thumbnail is an instance of the lesson's lessonImage prefab. Its LessonCont gets the
    /// EduLesson and a reference to this loader through Init.
    /// </summary>
    private void CloneLessonSmallView(EduLesson lesson)
    {
        var lessonCopy = Instantiate(lesson.lessonImage);
        lessonCopy.transform.SetParent(lessonsContainer, false);

        var lessonCont = lessonCopy.GetComponent<LessonCont>();
        lessonCont.lessonCont = lesson;
        lessonCont.Init(this);
    }

}
