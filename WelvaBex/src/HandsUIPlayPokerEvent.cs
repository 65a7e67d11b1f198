/*
 * Serializable UnityEvent that passes a Poker to its listeners.
 */
using System;
using UnityEngine.Events;
using WelvaBex.UI.Pokers;

[Serializable]
public class HandsUIPlayPokerEvent : UnityEvent<Poker> {

}
