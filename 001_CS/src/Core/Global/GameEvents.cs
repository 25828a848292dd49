/*
 * Holds two static event handles that code triggers through EventsService; GameModel raises
 * OnStakeChange on every stake assignment.
 */
using Kraken.Core.Events;

namespace CS.Core.Global
{
    public static class GameEvents
    {
        public static readonly EventHandle OnFruitChange = new EventHandle("Game-OnFruitChange");
        public static readonly EventHandle OnStakeChange = new EventHandle("Game-OnStakeChange");
    }
}
