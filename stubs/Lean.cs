// Stand-in for the Lean plug-ins: Lean.Localization (current language and phrases the host
// registers with AddPhrase) and Lean.Touch (swipes the host raises with LeanTouch.Swipe).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanTranslation
    {
        public string Text;
    }

    public static class LeanLocalization
    {
        static readonly Dictionary<string, LeanTranslation> phrases = new Dictionary<string, LeanTranslation>();

        /// <summary>
        /// Setting the language here only stores it and phrases keep their text, while Lean
        /// Localization refreshes its translations.
        /// </summary>
        public static string CurrentLanguage { get; set; }

        public static void AddPhrase(string name, string text) { phrases[name] = new LeanTranslation { Text = text }; }

        public static LeanTranslation GetTranslation(string name)
        {
            LeanTranslation t;
            return phrases.TryGetValue(name, out t) ? t : null;
        }
    }
}

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 SwipeDelta;
    }

    public static class LeanTouch
    {
        static LeanTouch() { Host.Resetting += () => OnFingerSwipe = null; }

        public static event Action<LeanFinger> OnFingerSwipe;

        public static void Swipe(Vector2 delta)
        {
            if (OnFingerSwipe != null) OnFingerSwipe(new LeanFinger { SwipeDelta = delta });
        }
    }
}
