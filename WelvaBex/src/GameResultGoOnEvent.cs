/*
 * Declares two parameterless serializable UnityEvent types so they can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
    public class GameResultGoOnEvent : UnityEvent {
    }

    [System.Serializable]
    public class GameCameraEvent : UnityEvent {
    }
