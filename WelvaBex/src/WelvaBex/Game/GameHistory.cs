/*
 * Holds only a string id for a game history entry.
 */
using UnityEngine;
namespace WelvaBex.Game
{
    public sealed class GameHistory
    {
        public string Id { get; set; }
    }
}
