/*
 * Shows a titled message with buttons built at run time. display removes the previous buttons and
 * callbacks, sets the text and shows the panel. addButton then appends a Text object and its
 * callback at matching positions, so it must be called after display. buttonClicked looks up the
 * callback by that position, hides the popup and runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with buttons. A button click hides the popup, then runs that button's callback.
/// </summary>
public class PopupController : MonoBehaviour {
    public GameObject container;
    public Text titleLabel;
    public Text textLabel;
    private List<Text> buttons = new List<Text>();
    /// <summary>
    /// This runs parallel to buttons, so entry i is the action for button i, and a null entry makes
    /// that button only close the popup.
    /// </summary>
    private List<Action> callbacks = new List<Action>();

    static PopupController _instance;
    public static PopupController instance { get { if (_instance == null) _instance = GameObject.FindObjectOfType<PopupController>(); return _instance; } }
    public static bool isOpen { get { return instance.container.activeSelf; } }

    public static void display(string title, string text) {
        foreach (Text button in instance.buttons) {
            button.gameObject.SetActive(false);
            // Each button is deactivated before Destroy because Destroy completes only at the end
            // of the frame, and deactivating makes it disappear at once.
            Destroy(button.gameObject);
        }
        instance.buttons.Clear();
        instance.callbacks.Clear();
        instance.titleLabel.text = title;
        instance.textLabel.text = text;
        instance.container.SetActive(true);
    }

    public static void addButton(string label, Action callback, PopupButtonColor color) {
        Text button = new GameObject("PopupButton" + instance.buttons.Count).AddComponent<Text>();
        button.transform.SetParent(instance.container.transform, false);
        button.text = label;
        button.color = color == PopupButtonColor.YELLOW ? Color.yellow : Color.gray;
        instance.buttons.Add(button);
        instance.callbacks.Add(callback);
    }

    public void buttonClicked(int index) {
        Action callback = callbacks[index];
        hide();
        // Hiding first lets the callback open a new popup without that popup being closed right
        // after.
        if (callback != null) callback();
    }

    public static void hide() {
        instance.container.SetActive(false);
    }
}
