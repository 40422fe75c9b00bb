// The host's part of the scene: the objects and serialized fields that the Unity editor would give.
using System;
using System.Reflection;
using ALVERIX.UI;
using MelvoRio.CantWaitToLearn;
using MelvoRio.CantWaitToLearn.App;
using Syvovo.ScreenTransition;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AppScene
{
    public SceneContext Context;
    public AppStartup Startup;
    public FadeLoaderView Loader;
    public LoaderLabel LoaderLabel;
    public NotificationDialog Dialog;
    public Image Fader;

    /// <summary>Builds the app's scene against a server at serverUrl and runs its context.</summary>
    public static AppScene Build(string serverUrl)
    {
        var scene = new AppScene();
        var root = new GameObject("Scene");
        root.SetActive(false);
        var canvas = Add<Canvas>(root.transform, "Canvas");

        scene.Loader = BuildLoader(canvas.transform);
        scene.LoaderLabel = scene.Loader.transform.GetChild(0).GetComponent<LoaderLabel>();
        scene.Dialog = BuildDialog(canvas.transform);
        scene.Fader = scene.Dialog.transform.GetChild(0).GetChild(0).GetComponent<Image>();

        Add<UniWebViewAuthenticationFlowGoogle>(root.transform, "GoogleSignIn");
        var installer = Add<AppInstaller>(root.transform, "App");
        Set(installer, "_contentUrl", serverUrl + "content");
        Set(installer, "_apiUrl", serverUrl + "api");
        scene.Startup = installer.gameObject.AddComponent<AppStartup>();
        scene.Context = installer.gameObject.AddComponent<SceneContext>();
        scene.Context.Installers.Add(installer);

        root.SetActive(true);
        scene.Context.Run();
        return scene;
    }

    /// <summary>The global loader, hidden, with a label and a background.</summary>
    public static FadeLoaderView BuildLoader(Transform parent)
    {
        var loader = Add<FadeLoaderView>(parent, "GlobalLoader");
        Set(loader, "_label", Add<LoaderLabel>(loader.transform, "Label"));
        Set(loader, "_background", loader.gameObject.AddComponent<Image>());
        loader.gameObject.SetActive(false);
        return loader;
    }

    /// <summary>The notification dialog; its child 0 is the modal layer, whose child 0 is the fader.</summary>
    public static NotificationDialog BuildDialog(Transform parent)
    {
        var dialog = Add<NotificationDialog>(parent, "NotificationDialog");
        var modals = Add<ModalViewManager>(dialog.transform, "Modals");
        Set(modals, "_fader", Add<Image>(modals.transform, "Fader"));
        Set(modals, "_modalViewPrefab", BuildModalViewPrefab(parent));
        Set(dialog, "_modalViewManager", modals);
        modals.gameObject.SetActive(false);
        return dialog;
    }

    /// <summary>A dialog prefab, kept under an inactive holder as an asset is kept out of the scene.
    /// Its children: 0 title, 1 message, 2 image, 3 confirm button (its label as child), 4 cancel button.</summary>
    public static ModalView BuildModalViewPrefab(Transform parent)
    {
        var holder = new GameObject("Prefabs", typeof(RectTransform));
        holder.transform.SetParent(parent);
        holder.SetActive(false);
        var view = Add<ModalView>(holder.transform, "ModalView");
        Set(view, "_title", Add<TextMeshProUGUI>(view.transform, "Title"));
        Set(view, "_message", Add<TextMeshProUGUI>(view.transform, "Message"));
        Set(view, "_image", Add<Image>(view.transform, "Image"));
        var confirmButton = Add<Button>(view.transform, "Confirm");
        Set(view, "_confirmButton", confirmButton);
        Set(view, "_confirm", Add<TextMeshProUGUI>(confirmButton.transform, "Label"));
        Set(view, "_cancelButton", Add<Button>(view.transform, "Cancel"));
        return view;
    }

    /// <summary>A new UI object with component T under parent.</summary>
    public static T Add<T>(Transform parent, string name) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    /// <summary>Sets a serialized field, as the editor does.</summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (var type = target.GetType(); info == null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        info.SetValue(target, value);
    }
}

/// <summary>The loader's label; the host hears each new message.</summary>
public class LoaderLabel : TextMeshProUGUI
{
    public Action<string> Changed;

    public override string text
    {
        get => base.text;
        set
        {
            if (value != base.text)
            {
                base.text = value;
                Changed?.Invoke(value);
            }
        }
    }
}
