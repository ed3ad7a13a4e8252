// Stand-in for the NGUI plug-in: buttons, click messages, slider, popup list and event delegates.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback callback)
    {
        _callback = callback;
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray()) del._callback();
    }
}

public class UIImageButton : MonoBehaviour
{
    public bool isEnabled = true;

    /// <summary>A disabled button (its collider off in NGUI) lets no click through to its object.</summary>
    internal static bool Clickable(GameObject go)
    {
        UIImageButton button = go.GetComponent<UIImageButton>();
        return button == null || button.isEnabled;
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    private void OnClick()
    {
        if (!enabled || !UIImageButton.Clickable(gameObject) || string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    private void OnClick()
    {
        if (enabled && UIImageButton.Clickable(gameObject)) NGUITools.PlaySound(audioClip, volume);
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float _value = 1f;

    /// <summary>Setting a new value notifies onChange with current set to this slider.</summary>
    public float value
    {
        get { return _value; }
        set
        {
            float v = value < 0f ? 0f : value > 1f ? 1f : value;
            if (v == _value) return;
            _value = v;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string _value;

    /// <summary>Selecting a new item notifies onChange with current set to this list.</summary>
    public string value
    {
        get { return _value; }
        set
        {
            if (_value == value) return;
            _value = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    /// <summary>A tap on one of the open list's items.</summary>
    private void OnItemClick(string item)
    {
        value = item;
    }
}

/// <summary>Put beside a UIPopupList of language names: a selection becomes Localization's language.</summary>
public class LanguageSelection : MonoBehaviour
{
    private void Awake()
    {
        EventDelegate.Add(GetComponent<UIPopupList>().onChange, () => Localization.instance.currentLanguage = UIPopupList.current.value);
    }
}
