/*
 * Sets up the platform abstraction layer for the game. SetPal first registers ten engine-level
 * events for credit and winnings changes, blocking, game start and end, and focus. It then builds
 * the PAL object from the type held in SystemTypes.Pal and keeps it in ActivePal.
 */
using System;
using Kraken.Core.Platform.Pals;
using Kraken.Core.Events;

namespace Kraken.Core.Platform
{
    public static class PalGateway
    {
        public static BasePal ActivePal { get; private set; }

        /// <summary>
        /// Sets the PAL for the current game
        /// </summary>
        public static void SetPal()
        {
            EventsService.DefineEvent(Defined.Pal.OnCreditChange, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnWinningsChange, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnPreBlock, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnPostUnblock, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnStartGameBegin, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnStartGameEnd, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnEndGameBegin, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnEndGameEnd, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnGainFocus, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Pal.OnLostFocus, EventsService.EventType.ENGINE);
            // The events are defined first, so they already exist when the PAL's constructor runs;
            // the created type must derive from BasePal or the cast throws.
            ActivePal = (BasePal)Activator.CreateInstance(SystemTypes.Pal);
        }
    }
}
