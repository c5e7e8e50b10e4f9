using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Input callbacks on UI objects. Types: "" a tap, "ButtononClick" the object's Button.onClick,
/// "onPress" every frame while held, "onUp" the release, "onDrag", "onEndDrag". An object keeps one
/// callback a type: registering a type again replaces it (panels rerunning Start from OnEnable
/// don't get their taps twice).
/// </summary>
public static class NewEventInterface
{
    public static void AddOnEvent(Transform tr, Action<Transform> cb, string type = "")
    {
        if (type == "ButtononClick")
        {
            Button btn = tr.GetComponent<Button>();
            if (btn == null)
                btn = tr.gameObject.AddComponent<Button>();
            btn.onClick.AddListener(() => cb(tr));
            return;
        }
        Listener l = tr.GetComponent<Listener>();
        if (l == null)
            l = tr.gameObject.AddComponent<Listener>();
        l.calls[type] = cb;
    }

    // A tap calls cb(tr, args).
    public static void AddOnEvent(Transform tr, Action<Transform, object[]> cb, params object[] args)
    {
        AddOnEvent(tr, t => cb(t, args));
    }

    /// <summary>Receives the pointer events of its object.</summary>
    public class Listener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
    {
        internal Dictionary<string, Action<Transform>> calls = new Dictionary<string, Action<Transform>>();
        bool held;

        void call(string type)
        {
            Action<Transform> cb;
            if (calls.TryGetValue(type, out cb))
                cb(transform);
        }

        public void OnPointerClick(PointerEventData e) { call(""); }
        public void OnPointerDown(PointerEventData e) { held = true; }
        public void OnPointerUp(PointerEventData e) { held = false; call("onUp"); }
        public void OnDrag(PointerEventData e) { call("onDrag"); }
        public void OnEndDrag(PointerEventData e) { call("onEndDrag"); }

        void Update()
        {
            if (held)
                call("onPress");
        }

        void OnDisable()
        {
            held = false;
        }
    }
}
