// Stand-in for PaperPlaneTools' native dialogs (not its code): Show prints the dialog, which stays open
// until the host presses one of its buttons by label; that runs the button's action.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PaperPlaneTools
{
    public class Alert
    {
        public enum ButtonType { Positive, Negative, Neutral }

        static readonly List<Alert> open = new List<Alert>();
        readonly string title, message;
        readonly List<(string label, Action action)> buttons = new List<(string, Action)>();

        public Alert(string title, string message)
        {
            this.title = title;
            this.message = message;
        }

        public Alert SetPositiveButton(string label, Action action = null) => AddButton(label, action);
        public Alert SetNegativeButton(string label, Action action = null) => AddButton(label, action);
        public Alert SetNeutralButton(string label, Action action = null) => AddButton(label, action);
        public Alert SetOptions(IEnumerable<object> options) => this;

        Alert AddButton(string label, Action action)
        {
            buttons.Add((label, action));
            return this;
        }

        public void Show()
        {
            open.Add(this);
            Debug.Log("[Dialog] " + title + "\n" + message.Trim() + "\n[" + string.Join("] [", buttons.Select(b => b.label)) + "]");
        }

        /// <summary>Host side: the open dialogs' titles.</summary>
        public static IEnumerable<string> OpenTitles => open.Select(a => a.title);

        /// <summary>Host side: presses the button of the last open dialog; false when there is no such button.</summary>
        public static bool Press(string label)
        {
            var alert = open.LastOrDefault();
            var button = alert?.buttons.FirstOrDefault(b => b.label == label);
            if (button?.label == null) return false;
            open.Remove(alert);
            button.Value.action?.Invoke();
            return true;
        }

        internal static void CloseAll() => open.Clear();
    }

    public class AlertAndroidOptions
    {
        public bool Cancelable;
    }

    public class AlertIOSOptions
    {
        public Alert.ButtonType PreferableButton;
    }

    public class RateBox
    {
        public static RateBox Instance { get; } = new RateBox();

        public void Show() => Debug.Log("[Dialog] Rate Eye Defender?");
    }
}
