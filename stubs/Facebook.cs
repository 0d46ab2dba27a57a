// Plain stand-in for Facebook's SDK (Facebook.Unity), a service this machine cannot reach: Init
// calls back on a later frame, as the real one answers later; the other calls each write a line to
// standard output.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            new GameObject("[FB]", typeof(Answer)).GetComponent<Answer>().callback = onInitComplete;
        }

        public static void ActivateApp() => Console.WriteLine("FB.ActivateApp");

        public static void LogAppEvent(string logEvent, float valueToSum)
            => Console.WriteLine($"FB.LogAppEvent {logEvent} = {valueToSum}");

        class Answer : MonoBehaviour
        {
            internal Action callback;

            void Start()
            {
                callback();
                Destroy(gameObject);
            }
        }
    }
}
