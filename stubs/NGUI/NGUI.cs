// Stand-in for the NGUI widget set and the game's Button (not rebuilt), with only the members the
// project's code calls. Nothing is drawn: widgets keep their text, colour, sprite and values. A
// click is SendMessage("OnClick") on the widget's GameObject.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public Color color = Color.white;

    public Pivot pivot = Pivot.Center;

    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;

    public int fontSize = 20;
}

public class UIAtlas : Object
{
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;

    public UIAtlas atlas;
}

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;

    /// <summary>The corners of a 400 x 400 clip area around the panel's position.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector3 p = transform.position;
            return new Vector3[] { p + new Vector3(-200, -200), p + new Vector3(-200, 200), p + new Vector3(200, 200), p + new Vector3(200, -200) };
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public OnReposition onReposition;

    public void Reposition()
    {
        if (onReposition != null)
        {
            onReposition();
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del.callback();
        }
    }
}

public class UIWidgetContainer : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    protected virtual void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}

/// <summary>The game's button: a label, a background and a click delegate that runs while it is enabled.</summary>
public class Button : UIWidgetContainer
{
    public bool isEnabled = true;

    /// <summary>The first label on the button or below it.</summary>
    public UILabel label { get { return GetComponentInChildren<UILabel>(); } }

    /// <summary>The first sprite on the button or below it.</summary>
    public UISprite background { get { return GetComponentInChildren<UISprite>(); } }

    protected override void OnClick()
    {
        if (isEnabled)
        {
            base.OnClick();
        }
    }
}

/// <summary>NGUI's button, made from the game's.</summary>
public class UIButton : Button
{
}

/// <summary>A check box. Toggles of one group other than 0 are radio buttons: one on at a time.</summary>
public class UIToggle : UIWidgetContainer
{
    public delegate void OnStateChange(bool state);

    private static readonly List<UIToggle> all = new List<UIToggle>();

    public static UIToggle current;

    public int group;

    public bool startsActive;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public OnStateChange onStateChange;

    private bool state;

    private void Awake()
    {
        all.Add(this);
    }

    public bool value
    {
        get { return state; }
        set
        {
            if (state == value)
            {
                return;
            }
            state = value;
            if (value && group != 0)
            {
                all.RemoveAll(t => !t);
                foreach (UIToggle other in all.ToArray())
                {
                    if (other != this && other.group == group)
                    {
                        other.value = false;
                    }
                }
            }
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            if (onStateChange != null)
            {
                onStateChange(value);
            }
            current = previous;
        }
    }

    protected override void OnClick()
    {
        if (group == 0 || !value)
        {
            value = !value;
        }
        base.OnClick();
    }
}

/// <summary>Keeps the activate objects shown while the toggle on this GameObject is on, and hidden while it is off.</summary>
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();

    private void Start()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, () => Toggle(UIToggle.current.value));
        Toggle(toggle.value);
    }

    private void Toggle(bool state)
    {
        foreach (GameObject go in activate)
        {
            go.SetActive(state);
        }
    }
}

public static class NGUITools
{
    public static GameObject FindChild(GameObject go, string path)
    {
        Transform child = go.transform.Find(path);
        return child == null ? null : child.gameObject;
    }

    public static T FindInChild<T>(GameObject go, string path) where T : Component
    {
        GameObject child = FindChild(go, path);
        return child == null ? null : child.GetComponent<T>();
    }

    public static T FindInChild<T>(this Component comp, string path) where T : Component
    {
        return FindInChild<T>(comp.gameObject, path);
    }

    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static void SetActive(this Component comp, bool state)
    {
        comp.gameObject.SetActive(state);
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    /// <summary>A copy of the prefab as the last child of the parent, at its origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    public static void SetButtonEnabled(Button button, bool state)
    {
        button.isEnabled = state;
        button.label.color = state ? Color.white : Color.gray;
    }
}
