/*
 * Tests small utility types without any scene: the type-keyed service locator, JSON and colour
 * parsing, string and URL helpers, the singleton base, the state manager and the reactive change
 * observers. Each test builds its own objects. The one static exception is the Settings singleton
 * instance, which persists between tests.
 */
using System;
using System.Collections.Generic;
using ALVERIX.Services;
using ALVERIX.Utils;
using MelvoRio.CantWaitToLearn.Utils;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Xunit;

public class UtilsTests
{
    private class Service : IDisposable
    {
        public int Disposals;

        public void Dispose() => Disposals++;
    }

    [Fact]
    public void ServiceLocatorKeysByTypeAndDisposes()
    {
        var locator = new ServiceLocator();
        var service = new Service();
        // The same instance is registered under two keys. A taken key or an instance of the wrong
        // type throws ArgumentException, and null throws ArgumentNullException.
        locator.Register<IDisposable>(service);
        locator.Register(typeof(Service), service);

        Assert.Same(service, locator.Get<IDisposable>());
        Assert.Same(service, locator.Get(typeof(Service)));
        Assert.False(locator.IsRegistered<object>());
        Assert.Throws<ArgumentException>(() => locator.Register<IDisposable>(new Service()));
        Assert.Throws<ArgumentException>(() => locator.Register(typeof(string), service));
        Assert.Throws<ArgumentNullException>(() => locator.Register<Service>(null));

        // Unregister returns true only while the key exists, and Get on a missing key throws
        // KeyNotFoundException.
        Assert.True(locator.Unregister<IDisposable>());
        Assert.False(locator.Unregister<IDisposable>());
        Assert.Throws<KeyNotFoundException>(() => locator.Get<IDisposable>());

        // By now only the Service key remains, so Dispose disposes the instance once and clears
        // the registration.
        locator.Dispose();
        Assert.Equal(1, service.Disposals);
        Assert.False(locator.IsRegistered(typeof(Service)));
    }

    [Fact]
    public void TryFromJsonReadsOrFails()
    {
        Assert.True("{\"a\":2}".TryFromJson(out Dictionary<string, int> result));
        Assert.Equal(2, result["a"]);
        // Empty and malformed JSON both return false and leave the result null.
        Assert.False("".TryFromJson(out result));
        Assert.False("{oops".TryFromJson(out result));
        Assert.Null(result);
    }

    [Fact]
    public void SmallHelpers()
    {
        Assert.Equal("b", new object[] { 1, "b", "c" }.FirstOfType<string>());
        // 3145728 bytes is 3 × 1048576, so megabytes here are binary: 3.
        Assert.Equal(3f, 3145728L.BytesToMegabytes());
        Assert.True(StringUtils.IsEqualsIgnoreCase("Grade", "gRADE"));
        Assert.False(StringUtils.IsEqualsIgnoreCase(null, "a"));
        // Joins parts with single slashes, trimming those at the joins; with no parts it returns
        // the empty string.
        Assert.Equal("a/b/c", UrlUtils.UrlCombine("a/", "/b", "c"));
        Assert.Equal("", UrlUtils.UrlCombine());
    }

    private class Settings : Singleton<Settings>
    {
        /// <summary>
        /// The private constructor still lets the base class create the one instance.
        /// </summary>
        private Settings() { }
    }

    [Fact]
    public void SingletonMakesOneInstance()
    {
        Assert.NotNull(Settings.Instance);
        Assert.Same(Settings.Instance, Settings.Instance);
    }

    private class Machine : StateManager<Machine> { }

    private class Step : State<Machine>
    {
        public readonly List<string> Log;
        private readonly string _name;

        public Step(string name, List<string> log) { _name = name; Log = log; }

        public override void Set() => Log.Add("set " + _name);

        public override void Unset() => Log.Add("unset " + _name);
    }

    [Fact]
    public void StateManagerUnsetsTheOldStateFirst()
    {
        var log = new List<string>();
        var machine = new Machine();
        var second = new Step("b", log);
        machine.SetState(new Step("a", log));
        machine.SetState(second);

        // The old state is unset before the new one is set, and the new state's Context is the
        // machine.
        Assert.Equal(new[] { "set a", "unset a", "set b" }, log);
        Assert.Same(second, machine.CurrentState);
        Assert.Same(machine, second.Context);
    }

    private class Theme
    {
        [JsonConverter(typeof(StringColorConverter))] public Color Background;
    }

    [Fact]
    public void StringColorConverterReadsHtmlColours()
    {
        var theme = JsonConvert.DeserializeObject<Theme>("{\"Background\":\"#FF000080\"}");
        // "#FF000080" reads as RGBA, so alpha is 0x80, that is 128/255. An empty string gives
        // white, and a too-short "#12" gives something other than white.
        Assert.Equal(new Color(1, 0, 0, 128 / 255f), theme.Background);
        Assert.Equal(Color.white, JsonConvert.DeserializeObject<Theme>("{\"Background\":\"\"}").Background);
        Assert.NotEqual(Color.white, JsonConvert.DeserializeObject<Theme>("{\"Background\":\"#12\"}").Background);
    }

    [Fact]
    public void ObserveAnyChangeSeesEveryChange()
    {
        var changes = 0;
        var property = new ReactiveProperty<int>(1);
        // Subscribing emits the current value, so the first change brings the count to 2.
        property.ObserveAnyChange().Subscribe(_ => changes++);
        property.Value = 2;
        Assert.Equal(2, changes);

        var collection = new ReactiveCollection<string>();
        // Add, replace and remove each emit once, adding three to reach 5. The empty collection
        // emits nothing on subscribe.
        collection.ObserveAnyChange().Subscribe(_ => changes++);
        collection.Add("a");
        collection[0] = "b";
        collection.Remove("b");
        Assert.Equal(5, changes);

        var dictionary = new ReactiveDictionary<string, int>();
        dictionary.ObserveAnyChange().Subscribe(_ => changes++);
        // Add, replace and remove of the key emit once each: 5 plus 3 gives 8.
        dictionary["a"] = 1;
        dictionary["a"] = 2;
        dictionary.Remove("a");
        Assert.Equal(8, changes);
    }
}
