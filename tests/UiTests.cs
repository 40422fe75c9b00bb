/*
 * Tests UI components one by one. Each test adds its components under the inactive Root and wires
 * their private serialized fields with Set. It then activates Root, so the components start up
 * only after their references are in place. Pointer and click handlers are invoked directly rather
 * than through an event system. Frame-driven behaviour is stepped with Host.Frame and
 * Host.RunUntil. Destroyed components are checked with Assert.False, which relies on Unity's
 * overloaded bool conversion for destroyed objects.
 */
using System.Collections.Generic;
using System.Linq;
using ALVERIX.UI;
using ALVERIX.Utils;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static AppScene;

public class UiTests : SceneTest
{
    [Fact]
    public void DraggableFollowsThePointerAndSnapsBack()
    {
        // The canvas scale factor of 2 halves the drag delta: (4, 6) in screen pixels moves the
        // item by (2, 3), from (10, 10) to (12, 13).
        var canvas = Add<Canvas>();
        canvas.scaleFactor = 2;
        var item = AppScene.Add<Image>(canvas.transform, "Item");
        item.rectTransform.anchoredPosition = new Vector2(10, 10);
        var draggable = item.gameObject.AddComponent<Draggable>();
        Root.SetActive(true);

        draggable.OnBeginDrag(new PointerEventData());
        draggable.OnDrag(new PointerEventData { delta = new Vector2(4, 6) });
        Assert.Equal(new Vector2(12, 13), item.rectTransform.anchoredPosition);
        // Raycasting is off while dragging and comes back on release, when the item also returns
        // to its starting position.
        Assert.False(item.raycastTarget);
        draggable.OnEndDrag(new PointerEventData());
        Assert.Equal(new Vector2(10, 10), item.rectTransform.anchoredPosition);
        Assert.True(item.raycastTarget);
    }

    /// <summary>
    /// SearchKey is the text the list search matches against.
    /// </summary>
    public class Item : ListViewItem
    {
        public string Key;

        public override string SearchKey => Key;
    }

    public class Items : ListView<Item>
    {
        public Item Add(string key)
        {
            // Creates the item from the list's prefab and then sets its search key.
            var item = CreateItem(true);
            item.Key = key;
            return item;
        }
    }

    [Fact]
    public void ListViewBuildsSearchesAndClears()
    {
        // The prefab needs a Toggle child, and the separator template sits beside it under Root.
        var prefab = Add<Item>();
        Set(prefab, "_toggle", AppScene.Add<Toggle>(prefab.transform, "Toggle"));
        var separator = new GameObject("Separator", typeof(RectTransform));
        separator.transform.SetParent(prefab.transform.parent);
        var search = Add<ListViewSearch>();
        var input = Add<TMP_InputField>();
        var sort = Add<Button>();
        var layout = Add<VerticalLayoutGroup>();
        Set(search, "_inputField", input);
        Set(search, "_sortButton", sort);
        Set(search, "_contentLayout", layout);
        var list = Add<Items>();
        Set(list, "_toggleGroup", Add<ToggleGroup>());
        Set(list, "_listItemPrefab", prefab);
        Set(list, "_search", search);
        Set(list, "_separatorTemplate", separator);
        Root.SetActive(true);

        var items = new[] { list.Add("Apple"), list.Add("Banana"), list.Add("Cherry") };
        // Each item gets its own cloned toggle as a child. The toggles are not interactable until
        // IsToggleEnabled(true). The shared toggle group then keeps only one on, so turning on
        // Banana turns Apple off.
        Assert.NotSame(items[0].Toggle, items[1].Toggle);
        Assert.Same(items[0].transform, items[0].Toggle.transform.parent);
        Assert.All(items, item => Assert.False(item.Toggle.interactable));
        list.IsToggleEnabled(true);
        items[0].Toggle.isOn = true;
        items[1].Toggle.isOn = true;
        Assert.False(items[0].Toggle.isOn);
        Assert.True(items[1].Toggle.interactable);

        // Assumes the separator is each item's last child.
        bool SeparatorShown(Item item) => item.transform.GetChild(item.transform.childCount - 1).gameObject.activeSelf;
        // Searching "A" hides Cherry. With Apple and Banana visible, the separator shows on
        // whichever comes first in display order: Apple normally, and Banana once the sort button
        // reverses the layout.
        input.text = "A";
        Assert.False(items[2].gameObject.activeSelf);
        Assert.True(SeparatorShown(items[0]));
        Assert.False(SeparatorShown(items[1]));
        sort.onClick.Invoke();
        Assert.True(layout.reverseArrangement);
        Assert.False(SeparatorShown(items[0]));
        Assert.True(SeparatorShown(items[1]));

        // ClearAll destroys the items and empties the list. It also clears the search text and
        // resets the reversed arrangement.
        list.ClearAll();
        Assert.Empty(list.Items);
        Assert.All(items, item => Assert.False(item));
        Assert.Equal("", input.text);
        Assert.False(layout.reverseArrangement);
    }

    [Fact]
    public void ModalViewManagerShowsCopiesUntilTheLastCloses()
    {
        var manager = Add<ModalViewManager>();
        var fader = Add<Image>();
        Set(manager, "_fader", fader);
        // The prefab's children are title, message, image, confirm button with its label, and
        // cancel button, in that order.
        Set(manager, "_modalViewPrefab", BuildModalViewPrefab(Root.transform));
        Root.SetActive(true);

        // Each Show makes a new copy parented under the fader. Its image child is active only when
        // the data carries an image.
        var first = manager.Show(new ModalViewData { Title = "T", Message = "M", ConfirmText = "OK" });
        var second = manager.Show(new ModalViewData { Image = new Sprite() });
        string Text(Transform label) => label.GetComponent<TextMeshProUGUI>().text;
        Assert.Equal("T", Text(first.transform.GetChild(0)));
        Assert.Equal("M", Text(first.transform.GetChild(1)));
        Assert.Equal("OK", Text(first.transform.GetChild(3).GetChild(0)));
        Assert.Same(fader.transform, first.transform.parent);
        Assert.False(first.transform.GetChild(2).gameObject.activeSelf);
        Assert.True(second.transform.GetChild(2).gameObject.activeSelf);

        var canceled = 0;
        first.Canceled += () => canceled++;
        // The cancel button raises Canceled once and destroys that copy. The manager stays active
        // while the second copy remains, and closing the last copy deactivates it.
        first.transform.GetChild(4).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, canceled);
        Assert.False(first);
        Assert.True(manager.gameObject.activeSelf);
        second.transform.GetChild(3).GetComponent<Button>().onClick.Invoke();
        Assert.False(second);
        Assert.False(manager.gameObject.activeSelf);
    }

    [Fact]
    public void PressableShrinksWhilePressed()
    {
        var button = Add<Pressable>();
        Root.SetActive(true);

        button.OnPointerDown(new PointerEventData());
        // Pressed, the button shrinks to 0.9 scale (compared to three decimals) and returns to one
        // on release. A non-interactable button ignores presses.
        Assert.Equal(0.9f, button.transform.localScale.x, 3);
        button.OnPointerUp(new PointerEventData());
        Assert.Equal(Vector3.one, button.transform.localScale);
        button.interactable = false;
        button.OnPointerDown(new PointerEventData());
        Assert.Equal(Vector3.one, button.transform.localScale);
    }

    /// <summary>
    /// Counts OnBackClicked calls so the test can check that the back button reaches them.
    /// </summary>
    public class BackScreen : ALVERIX.UI.Screens.Screen
    {
        public int Backs;

        protected override void OnBackClicked() => Backs++;
    }

    /// <summary>
    /// Closes the generic view over int so it can be added as a component.
    /// </summary>
    public class NumberView : SelectableView<int> { }

    [Fact]
    public void ScreenAndSelectableViewAnswerTheirButtons()
    {
        var screen = Add<BackScreen>();
        var back = Add<Button>();
        Set(screen, "BackButton", back);
        var view = Add<NumberView>();
        var select = Add<Button>();
        Set(view, "Button", select);
        Root.SetActive(true);

        back.onClick.Invoke();
        Assert.Equal(1, screen.Backs);
        var selected = new List<int>();
        // The select button raises Selected with the view's current Data, here 7.
        view.Data = 7;
        view.Selected += selected.Add;
        select.onClick.Invoke();
        Assert.Equal(new[] { 7 }, selected);
    }

    [Fact]
    public void TagManagerAddsClicksAndRemovesTags()
    {
        // Registers the localized text that the key "greeting" resolves to.
        Localization.Texts["greeting"] = "Привіт";
        // The tag prefab's children are the plain label, the localized label and the button, in
        // that order.
        var prefab = Add<Tag>();
        Set(prefab, "_label", AppScene.Add<TextMeshProUGUI>(prefab.transform, "Label"));
        var localized = AppScene.Add<TextMeshProUGUI>(prefab.transform, "Localized").gameObject.AddComponent<LocalizedTextMeshProUGUI>();
        Set(prefab, "_localizedLabel", localized);
        Set(prefab, "_button", AppScene.Add<Button>(prefab.transform, "Button"));
        var manager = Add<TagManager>();
        Set(manager, "_tagsContainer", manager.transform);
        Set(manager, "_tagPrefab", prefab);
        Root.SetActive(true);

        // The repeated id "plain" adds no fourth tag, and the first tag keeps "> Text". Localized
        // tags write into child 1 with any prefix placed before the localized text.
        manager.AddTag("plain", "Text", prefix: "> ");
        manager.AddTag("local", "greeting", true);
        manager.AddTag("both", "greeting", true, "# ");
        manager.AddTag("plain", "Again");
        string Label(Tag tag, int child) => tag.transform.GetChild(child).GetComponent<TextMeshProUGUI>().text;
        var tags = manager.Tags.ToList();
        Assert.Equal(3, tags.Count);
        Assert.Equal("> Text", Label(tags[0], 0));
        Assert.Equal("Привіт", Label(tags[1], 1));
        Assert.Equal("# Привіт", Label(tags[2], 1));

        var clicked = new List<string>();
        manager.TagClicked += clicked.Add;
        // Clicking a tag's button raises TagClicked with that tag's id.
        tags[1].Button.onClick.Invoke();
        Assert.Equal(new[] { "local" }, clicked);
        // RemoveTag destroys the tag with that id, and ClearAll destroys the rest.
        manager.RemoveTag("plain");
        Assert.False(tags[0]);
        manager.ClearAll();
        Assert.Empty(manager.Tags);
        Assert.False(tags[2]);
    }

    public class ViewA : View
    {
        /// <summary>
        /// Filled by the container passed to ViewManager, which binds the string "hi".
        /// </summary>
        [Inject] public string Greeting;
    }

    public class ViewB : View { }

    [Fact]
    public void ViewManagerShowsOneViewAtATime()
    {
        var container = new DiContainer();
        container.Bind<string>().FromInstance("hi");
        var prefabs = new View[] { Add<ViewA>(), Add<ViewB>() };
        var manager = new ViewManager(prefabs, Root.GetComponent<RectTransform>(), container);
        // Select makes an inactive copy of the matching prefab and injects it. The copy, not the
        // prefab, is what Views lists.
        var a = manager.Select<ViewA>();
        var b = manager.Select<ViewB>();
        Assert.Equal("hi", a.Greeting);
        Assert.DoesNotContain(prefabs[0], manager.Views);
        Assert.False(a.gameObject.activeSelf);

        var events = new List<string>();
        a.OnShow += () => events.Add("show a");
        a.OnHide += () => events.Add("hide a");
        b.OnShow += () => events.Add("show b");
        // Showing the active view again raises nothing. Switching hides the old view before
        // showing the new one.
        manager.Show<ViewA>();
        manager.Show<ViewA>();
        manager.Show<ViewB>();
        Assert.Equal(new[] { "show a", "hide a", "show b" }, events);
        Assert.True(b.gameObject.activeSelf);
        manager.HideActiveView();
        Assert.False(b.gameObject.activeSelf);
    }

    [Fact]
    public void ImageUtilsSetPivotAndAlpha()
    {
        var image = Add<Image>();
        // With no sprite the pivot stays centred.
        image.SetNativePivot();
        Assert.Equal(new Vector2(0.5f, 0.5f), image.rectTransform.pivot);
        // The sprite's pivot is in pixels: (32, 0) on a 64×64 rect gives the normalized pivot
        // (0.5, 0).
        image.sprite = new Sprite { rect = new Rect(0, 0, 64, 64), pivot = new Vector2(32, 0) };
        image.SetNativePivot();
        Assert.Equal(new Vector2(0.5f, 0), image.rectTransform.pivot);
        // SetAlpha keeps the default white and changes only alpha.
        image.SetAlpha(0.25f);
        Assert.Equal(new Color(1, 1, 1, 0.25f), image.color);
    }

    [Fact]
    public void FrameThrottlerSlowsRenderingWhileIdle()
    {
        var throttler = new FrameThrottler(Add<Image>());
        Root.SetActive(true);
        throttler.Initialize();
        void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Host.Frame(1);
            }
        }

        // Three idle frames leave rendering at full rate, and the fourth sets the frame interval
        // to 20. A touch resets it to 0.
        Frames(3);
        Assert.Equal(0, OnDemandRendering.renderFrameInterval);
        Frames(1);
        Assert.Equal(20, OnDemandRendering.renderFrameInterval);
        Input.touchCount = 1;
        Frames(1);
        Input.touchCount = 0;
        Assert.Equal(0, OnDemandRendering.renderFrameInterval);
        Frames(4);
        // Four idle frames after the touch would throttle again. Disabling resets the interval to
        // 0 at once and keeps it there, and re-enabling throttles again after four idle frames.
        throttler.Enabled = false;
        Assert.Equal(0, OnDemandRendering.renderFrameInterval);
        Frames(5);
        Assert.Equal(0, OnDemandRendering.renderFrameInterval);
        throttler.Enabled = true;
        Frames(4);
        Assert.Equal(20, OnDemandRendering.renderFrameInterval);
        // Loading another scene resets the interval to 0.
        SceneManager.LoadScene("next");
        Assert.Equal(0, OnDemandRendering.renderFrameInterval);
    }

    [Fact]
    public void NotificationDialogCallsBackWhenClosed()
    {
        var dialog = BuildDialog(Root.transform);
        Root.SetActive(true);

        var closed = 0;
        dialog.Show("Title", "Message", () => closed++);
        // The modal sits three levels below the dialog. Its message is child 1 and its confirm
        // button child 3, and the callback runs only when that button is clicked.
        var modal = dialog.transform.GetChild(0).GetChild(0).GetChild(0);
        Assert.Equal("Message", modal.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(0, closed);
        modal.GetChild(3).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, closed);
    }

    [Fact]
    public void FadeLoaderViewShowsAfterItsDelayFadingIn()
    {
        var loader = BuildLoader(Root.transform);
        var background = loader.GetComponent<Image>();
        Root.SetActive(true);

        // One frame after ShowAsync(true, 100) the loader is still inactive.
        var show = loader.ShowAsync(true, 100).GetAwaiter();
        Host.Frame();
        Assert.False(loader.gameObject.activeSelf);
        var alphas = new List<float>();
        // Samples the background alpha each frame until the show completes. An in-between value
        // proves it fades in rather than jumping, and it ends fully opaque.
        Host.RunUntil(() =>
        {
            alphas.Add(background.color.a);
            return show.IsCompleted;
        });
        Assert.Contains(alphas, alpha => alpha > 0 && alpha < 1);
        Assert.Equal(1, background.color.a);
        loader.Message = "Wait";
        Assert.Equal("Wait", loader.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Run(loader.HideAsync());
        Assert.False(loader.gameObject.activeSelf);
    }
}
