/*
 * Tests that drive the lesson viewer's example scene with text commands, as a user's clicks would,
 * and then check the resulting UI, camera, lighting and animation state. Each test gets its own
 * ExampleScene from the field initializer. The helpers read texts, clickable flags and group
 * labels from the children of a container. The assembly attribute makes xUnit run these tests one
 * at a time.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene through the frame loop and drives it as a user does.
public class LessonViewerTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test starts from a freshly
    /// started scene and nothing carries over from another test.
    /// </summary>
    private readonly ExampleScene _scene = new ExampleScene();
    private LoadTheme Theme => _scene.loadTheme;
    private Camera MainCamera => _scene.mainLogic.mainCamera;
    private Transform Animations => _scene.mainLogic.animationContainer.transform;

    /// <summary>
    /// Commands run in the given order, and each must return true, so a command the scene rejects
    /// fails the test at that step.
    /// </summary>
    private void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Assert.True(_scene.Command(line));
        }
    }

    /// <summary>
    /// Cast&lt;Transform&gt; yields only direct children; for each one this takes the first
    /// TextMeshProUGUI text in its subtree, falls back to a legacy Text, and gives null if neither
    /// is found.
    /// </summary>
    private static string[] Texts(Transform container) => container.Cast<Transform>().Select(c => c.GetComponentInChildren<TextMeshProUGUI>()?.text ?? c.GetComponentInChildren<Text>()?.text).ToArray();
    /// <summary>
    /// Every direct child must carry a Button itself, or GetComponent returns null and reading
    /// interactable throws.
    /// </summary>
    private static bool[] Clickable(Transform container) => container.Cast<Transform>().Select(c => c.GetComponent<Button>().interactable).ToArray();
    /// <summary>
    /// Gives null when the group holds no GroupMinimizeCont, which tests use to show that a group
    /// has no label.
    /// </summary>
    private static string Label(Transform group) => group.GetComponentInChildren<GroupMinimizeCont>()?.GetComponentInChildren<TextMeshProUGUI>().text;
    /// <summary>
    /// This is read from the library before any lesson loads, so changes made to it show up in
    /// animations loaded later in the same test.
    /// </summary>
    private LessonCameraPos FirstAnimationPose => _scene.mainLogic.eduLibrary.themes[0].chapters[0].lessons[0].AnimationPrefabs[0].GetComponent<LessonCameraPos>();

    [Fact]
    public void StartListsThemesAndTheFirstThemesChapters()
    {
        Assert.Equal(new[] { "Physics", "Chemistry" }, _scene.dropdown.options.Select(o => o.text));
        Assert.Equal(0, _scene.dropdown.value);
        Assert.Equal("Physics chapters", Label(Theme.chaptersGroupContainer));
        Assert.Equal(new[] { "Motion", "Optics" }, Texts(Theme.chaptersContainer)); //Null chapter skipped
        Assert.Equal(new[] { true, false }, Clickable(Theme.chaptersContainer));
        Run("chapter 1"); //No lessons: the click is ignored
        Assert.Null(Label(Theme.lessonsGroupContainer));
    }

    [Fact]
    public void ThemeChangeShowsItsChaptersAndLeavesNothingOfTheOld()
    {
        // A chapter and lesson are opened first so the theme switch has state to clear: it must
        // leave one chapters label, no lesson labels, and five empty containers.
        Run("chapter 0", "lesson 0", "theme 1");
        Assert.Equal(new[] { "Atoms" }, Texts(Theme.chaptersContainer));
        Assert.Single(Theme.chaptersGroupContainer.GetComponentsInChildren<GroupMinimizeCont>());
        Assert.Equal("Chemistry chapters", Label(Theme.chaptersGroupContainer));
        Assert.Null(Label(Theme.lessonsGroupContainer));
        Assert.Null(Label(Theme.lessonViewGroupContainer));
        Assert.All(new[] { Theme.lessonsContainer, Theme.chapterInfoContainer, Theme.lessonViewContainer, Theme.lessonsNumberContainer, Animations }, c => Assert.Equal(0, c.childCount));
    }

    [Fact]
    public void ChapterShowsItsLessonCardsLabelAndInfo()
    {
        Run("chapter 0");
        Assert.Equal(new[] { "Falling", "Rolling" }, Texts(Theme.lessonsContainer));
        Assert.Equal("Motion of bodies", Label(Theme.lessonsGroupContainer));
        Assert.Equal(new[] { "Speed, time and distance" }, Texts(Theme.chapterInfoContainer));
    }

    [Fact]
    public void LessonShowsOnlyItsCardSelectedItsViewAndFirstAnimation()
    {
        // Choosing lesson 1 and then lesson 0 checks that the earlier selection is undone: card 0
        // shows its selected button and card 1 its select button again.
        Run("chapter 0", "lesson 1", "lesson 0");
        var cards = Theme.lessonsContainer.GetComponentsInChildren<LessonCont>();
        Assert.Equal(new[] { true, false }, cards.Select(c => c.selectedButton.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, cards.Select(c => c.selectButton.gameObject.activeSelf));
        // The view group gets a fixed label, not the lesson's name.
        Assert.Equal("Описание", Label(Theme.lessonViewGroupContainer));
        var view = Theme.lessonViewContainer.GetComponentInChildren<LessonView>();
        Assert.Equal("Falling", view.lessonName.text);
        Assert.Equal("A ball falls to the ground.", view.lessonBody.text);
        Assert.Equal("FallingCard(Clone)", view.lessonImage.transform.GetChild(0).gameObject.name);
        Assert.Equal("Sunrise(Clone)", Assert.Single(Animations.Cast<Transform>()).gameObject.name);
        // There is one number button per animation, labelled from 1, and the one already playing
        // (index 0) cannot be clicked.
        Assert.Equal(new[] { "1", "2" }, Texts(Theme.lessonsNumberContainer));
        Assert.Equal(new[] { false, true }, Clickable(Theme.lessonsNumberContainer));
    }

    [Fact]
    public void NumberButtonLoadsItsAnimationAtNightWithTheDefaultPoseAndLinkedCanvas()
    {
        // Switching to animation 1 replaces Sunrise with Night, which brings the night colour, a
        // light intensity of 0.2, the night background and the default camera pose.
        Run("chapter 0", "lesson 0", "anim 1");
        var animation = Assert.Single(Animations.Cast<Transform>());
        Assert.Equal("Night(Clone)", animation.gameObject.name);
        Assert.Equal(_scene.mainLogic.nightBackgroundColor, MainCamera.backgroundColor);
        Assert.Equal(0.2f, _scene.mainLogic.mainLight.intensity);
        Assert.True(_scene.backgrounds.nightBackground.gameObject.activeSelf);
        Assert.False(_scene.backgrounds.dayBackground.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1, -10), MainCamera.transform.position);
        Assert.Equal(5, MainCamera.orthographicSize);
        var canvas = animation.GetComponent<LessonUILinker>().lessonUI;
        // The lesson canvas takes scale 1.5 and sorting order 2, and its single CanvasScaler gets
        // scale 2 and 64 reference pixels per unit.
        Assert.Equal((1.5f, 2), (canvas.scaleFactor, canvas.sortingOrder));
        var scaler = Assert.Single(canvas.gameObject.GetComponentsInChildren<CanvasScaler>());
        Assert.Equal((2f, 64f), (scaler.scaleFactor, scaler.referencePixelsPerUnit));
        Assert.All(animation.GetComponentsInChildren<PlayableDirector>(), d => Assert.Equal(PlayState.Playing, d.state));
        Assert.Equal(new[] { true, false }, Clickable(Theme.lessonsNumberContainer));
    }

    [Fact]
    public void DayAndTheLessonsRecordedPoseComeBackAfterNight()
    {
        // Going back to animation 0 restores day lighting and the pose stored with that animation:
        // position (2, 3, -8) and size 3.
        Run("chapter 0", "lesson 0", "anim 1", "anim 0");
        Assert.Equal(_scene.mainLogic.dayBackgroundColor, MainCamera.backgroundColor);
        Assert.Equal(1, _scene.mainLogic.mainLight.intensity);
        Assert.True(_scene.backgrounds.dayBackground.gameObject.activeSelf);
        Assert.False(_scene.backgrounds.nightBackground.gameObject.activeSelf);
        Assert.Equal(new Vector3(2, 3, -8), MainCamera.transform.position);
        Assert.Equal(new Quaternion(0, 0.38f, 0, 0.92f), MainCamera.transform.rotation);
        Assert.Equal(3, MainCamera.orthographicSize);
    }

    [Fact]
    public void LessonCanvasWithoutScalerGetsTheMainOne()
    {
        // Lesson 1's animation canvas has no scaler of its own, so it gets one with the main
        // values, while its own scale factor stays 1.5.
        Run("chapter 0", "lesson 1");
        var canvas = Animations.GetChild(0).GetComponent<LessonUILinker>().lessonUI;
        var scaler = canvas.GetComponent<CanvasScaler>();
        Assert.Equal((2f, 64f), (scaler.scaleFactor, scaler.referencePixelsPerUnit));
        Assert.Equal(1.5f, canvas.scaleFactor);
    }

    [Fact]
    public void CurrentAnimationIsNotLoadedAgain()
    {
        // The first animation is kept so that both the command and the direct call can be checked
        // to leave that same instance in place instead of a new clone.
        Run("chapter 0", "lesson 0");
        var animation = Animations.GetChild(0);
        Run("anim 0");
        Theme.LoadLessonAnimation(0);
        Assert.Same(animation, Assert.Single(Animations.Cast<Transform>()));
    }

    [Fact]
    public void ChapterChangeStopsTheTimelines()
    {
        Run("chapter 0", "lesson 0");
        // The directors are gathered before the chapter reloads, because their animation is
        // removed afterwards; both must be left paused.
        var directors = Animations.GetComponentsInChildren<PlayableDirector>();
        Run("chapter 0");
        Assert.Equal(2, directors.Length);
        Assert.All(directors, d => Assert.Equal(PlayState.Paused, d.state));
        Assert.Equal(0, Animations.childCount);
        Assert.Equal(0, Theme.lessonsNumberContainer.childCount);
    }

    [Fact]
    public void SubLabelButtonsMinimizeAndMaximizeTheirGroup()
    {
        var label = Theme.chaptersGroupContainer.GetComponentInChildren<GroupMinimizeCont>();
        // Hiding turns the target off and swaps which of the two label buttons shows; showing
        // reverses both.
        Run("hide chapters");
        Assert.False(Theme.chaptersGroupHideTarget.gameObject.activeSelf);
        Assert.Equal((false, true), (label.minimizeButton.activeSelf, label.maximizeButton.activeSelf));
        Run("show chapters");
        Assert.True(Theme.chaptersGroupHideTarget.gameObject.activeSelf);
        Assert.Equal((true, false), (label.minimizeButton.activeSelf, label.maximizeButton.activeSelf));
    }

    [Fact]
    public void FlickeringLightsFollowTheControllerAndSteadyOnesStay()
    {
        // After two frames the flickering lamps read (on, off); one frame later they read (off,
        // on), with their off objects opposite, while the third lamp stays on throughout.
        Run("chapter 0", "lesson 0", "frames 2");
        var lamps = Animations.GetComponentsInChildren<LightCont>();
        Assert.Equal(new[] { true, false, true }, lamps.Select(l => l.lightObject.activeSelf));
        Run("frames 1");
        Assert.Equal(new[] { false, true, true }, lamps.Select(l => l.lightObject.activeSelf));
        Assert.Equal(new[] { true, false, false }, lamps.Select(l => l.lightOffObject.activeSelf));
    }

    [Fact]
    public void LessonCameraPoseIsRecordedAppliedAndCleared()
    {
        // The pose is recorded at (7, 7, 7); applying it moves the camera back and resets size 1
        // to the stored 3, and after clearing, a loaded lesson falls back to the default pose.
        var pose = FirstAnimationPose;
        pose.lessonCamera.transform.position = new Vector3(7, 7, 7);
        pose.GetLessonCameraData();
        pose.lessonCamera.transform.position = new Vector3(0, 0, 0);
        pose.lessonCamera.orthographicSize = 1;
        pose.SetLessonCameraData();
        Assert.Equal(new Vector3(7, 7, 7), pose.lessonCamera.transform.position);
        Assert.Equal(3, pose.lessonCamera.orthographicSize);
        pose.FakeClearLessonCameraData();
        Run("chapter 0", "lesson 0");
        Assert.Equal(new Vector3(0, 1, -10), MainCamera.transform.position); //Default pose
    }
}
