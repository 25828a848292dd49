/*
 * Covers two static engine services. DataManager should save game values to user storage, reload
 * them, and parse an INI file. EventsService should match event names without regard to case and
 * refuse duplicate definitions or hooks on undefined events. The constructor disposes Io, empties
 * both MemoryIo maps and selects MemoryIo, so every test starts with no assets and no saved data.
 */
using System;
using System.Text;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;
using Xunit;

namespace Tests.Engine
{
    public class EngineRuleTests : IDisposable
    {
        public EngineRuleTests()
        {
            Io.Dispose();
            MemoryIo.Assets.Clear();
            MemoryIo.Storage.Clear();
            SystemTypes.IO = typeof(MemoryIo);
        }

        public void Dispose()
        {
            Io.Dispose();
        }

        [Fact]
        public void SavedValuesReadBackAndIniValuesAreParsed()
        {
            // The INI text includes a line with no '=' and one with two. The asserts show that
            // Volume becomes the float 0.5, Title stays a string, and "a" is not stored.
            MemoryIo.Assets["Engine.ini"] = Encoding.UTF8.GetBytes("Volume=0.5\nTitle=Fruit\nno equals sign\na=b=c\n");
            DataManager.StaticInit();
            DataManager.SetGameValue("Credit", 1234L);
            DataManager.SetGameValue("Turbo", true);
            DataManager.SetGameValue("Name", "Apple");
            DataManager.SetPALValue("Session", 7);
            // Setting game values is what writes "EngineData", so the bytes can be taken straight
            // from storage.
            byte[] saved = MemoryIo.Storage["EngineData"];

            DataManager.Clear();
            // The saved bytes are put back after Clear, so the reload reads exactly what the
            // setters wrote.
            MemoryIo.Storage["EngineData"] = saved;
            DataManager.LoadFromUserStorage();
            DataManager.LoadFromIni();

            Assert.Equal(1234L, DataManager.GetGameValue("Credit"));
            Assert.Equal(true, DataManager.GetGameValue("Turbo"));
            Assert.Equal("Apple", DataManager.GetGameValue("Name"));
            // PAL values live only in memory, so they are not saved.
            Assert.Null(DataManager.GetPALValue("Session"));
            Assert.Equal(0.5f, DataManager.GetINIValue("Volume"));
            Assert.Equal("Fruit", DataManager.GetINIValue("Title"));
            Assert.Null(DataManager.GetINIValue("a"));
        }

        [Fact]
        public void EventsAreDefinedOnceByNameInAnyCaseAndMustBeDefinedToHook()
        {
            // Names differ only in case across these calls, so both the lookup and the duplicate
            // check must ignore case.
            var handle = new EventHandle("Test-Rule-Event");
            EventsService.DefineEvent(handle);
            try
            {
                Assert.True(EventsService.IsEventRegistered(new EventHandle("test-rule-EVENT")));
                Assert.Throws<ArgumentException>(() => EventsService.DefineEvent(new EventHandle("TEST-RULE-EVENT")));
                Assert.Throws<ArgumentException>(() => EventsService.HookEvent(new EventHandle("Test-Rule-Other"), data => { }));
            }
            finally
            {
                // Undefining in finally keeps the static registry clean even if an assert fails.
                // Otherwise a later definition of the same name would throw.
                EventsService.UnDefineEvent(handle);
            }
            Assert.False(EventsService.IsEventRegistered(handle));
        }
    }
}
