// The host's input and output: typed lines press a named button (or call the handler that the
// scene would have wired to it) or type into a named field of the open scene, and what is shown
// is the open scene with the labels of its UI.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Driver
{
    /// <summary>Loads the bootstrap scene, as the player does at launch, and runs until it is done.</summary>
    public static void Start()
    {
        Scenes.Register();
        EngineHost.LoadFirstScene(Scenes.Bootstrap);
        for (int i = 0; i < 6000 && !EngineHost.QuitRequested && !(BootstrapSceneController.Instance.Finished && Idle()); i++) EngineHost.Frame();
        Settle();
    }

    static bool Idle() { return SceneManager.sceneCount == 2 && SceneManager.GetSceneAt(1).isLoaded; }

    /// <summary>Runs two seconds of frames, so what a line set off can finish.</summary>
    public static void Settle() { EngineHost.Run(120); }

    /// <summary>Carries out one typed line: "press Name" (by object name or shown label), "hold Name" (a long press), "type Name text", "slide Name value", "open SceneName", "wait seconds" or "quit".</summary>
    public static string Do(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, 3);
        string verb = words[0].ToLowerInvariant(), name = words.Length > 1 ? words[1] : "";
        // A button's label may hold spaces: the rest of the line names it.
        if (verb == "press" || verb == "hold") name = line.Trim().Substring(words[0].Length).Trim();
        if (verb == "quit") { Application.Quit(); return "quit"; }
        if (verb == "press" && !Press(name)) return "no button or handler named " + name;
        if (verb == "hold" && !Hold(name)) return "nothing to hold named " + name;
        if (verb == "type")
        {
            var field = Find<InputField>(name);
            if (field == null) return "no field named " + name;
            field.Type(words.Length > 2 ? words[2] : "");
        }
        if (verb == "slide" && !Slide(name, words.Length > 2 ? float.Parse(words[2]) : 0)) return "no slider named " + name;
        // A button that the scene wired to the scene manager.
        if (verb == "open") WELRITECSceneManager.Instance.SwitchScene(name);
        if (verb == "wait") EngineHost.Run((int)(float.Parse(name) * 60));
        Settle();
        return Show();
    }

    /// <summary>The active object of that name, or with "Name#2" the second of them.</summary>
    static T Find<T>(string name) where T : Component
    {
        string bare = Nth(name, out int skip);
        return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.name == bare && c.gameObject.activeInHierarchy).Skip(skip).FirstOrDefault();
    }

    /// <summary>The name without its "#n", and how many of that name come before the n-th.</summary>
    static string Nth(string name, out int skip)
    {
        var parts = name.Split('#');
        skip = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        return parts[0];
    }

    /// <summary>Presses a pointer on the named object and lets go after the given seconds.</summary>
    static bool Hold(string name, float seconds = 1.5f)
    {
        var target = Find<Transform>(name);
        if (target == null || target.GetComponent<IPointerDownHandler>() == null) return false;
        foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData(null));
        EngineHost.Run((int)(seconds * 60));
        foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData(null));
        return true;
    }

    /// <summary>
    /// Moves a slider; the change goes to the OnValueChanged handler of the object holding it, as
    /// the scene wires it.
    /// </summary>
    static bool Slide(string name, float value)
    {
        // A slider by its object's name, or else by the title shown beside it.
        var slider = Find<Slider>(name) ?? UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.transform.parent != null && s.transform.parent.GetComponentsInChildren<Text>().Any(t => t.text == name));
        if (slider == null) return false;
        slider.value = value;
        for (var t = slider.transform; t != null; t = t.parent)
        {
            var holder = t.GetComponents<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod("OnValueChanged", Type.EmptyTypes) != null);
            if (holder != null) { holder.GetType().GetMethod("OnValueChanged", Type.EmptyTypes).Invoke(holder, null); break; }
        }
        return true;
    }

    static bool Press(string name)
    {
        // A button by its object's name, or else by the label that it shows.
        var button = Find<Button>(name) ?? UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.GetComponentsInChildren<Text>().Any(t => t.text == name));
        if (button != null) { button.OnPointerClick(null); return true; }
        if (Hold(name, 0)) return true;
        // A handler that the scene file would have wired to a button; a button may call an
        // object that is hidden, so active objects come first and then the rest of the open scenes.
        // With "Handler#3", the third object that has it.
        string handler = Nth(name, out int skip);
        var open = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects());
        foreach (var b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Concat(open.SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true))))
        {
            var method = b.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method == null || skip-- > 0) continue;
            // As the engine does with an event handler, a fault is logged and play goes on.
            try { method.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
        return false;
    }

    /// <summary>The open scene and the labels of the active UI.</summary>
    public static string Show()
    {
        var text = new StringBuilder("scene: " + SceneManager.GetActiveScene().name);
        foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            text.Append("\n  " + label.gameObject.name + ": " + label.text);
        return text.ToString();
    }
}
